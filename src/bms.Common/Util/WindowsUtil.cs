using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;

namespace bms.Common.Util
{
    /// <summary>
    /// Windows accounts, given as DOMAIN\name ("." or no domain for this machine).
    /// </summary>
    public static class WindowsUtil
    {
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_LOGON_NETWORK = 3;
        private const int LOGON32_LOGON_BATCH = 4;
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out SafeAccessTokenHandle token);

        /// <summary>
        /// True when Windows accepts the account's password.
        /// </summary>
        public static bool TestNTAccount(string user, string password)
        {
            SafeAccessTokenHandle token;
            if (!TryLogon(user, password, LOGON32_LOGON_NETWORK, out token))
                return false;
            token.Dispose();
            return true;
        }

        /// <summary>
        /// True when the account logs on and is a member of BUILTIN\Administrators.
        /// </summary>
        public static bool IsAdmin(string user, string password)
        {
            SafeAccessTokenHandle token;
            // A batch logon gives the full token, which UAC does not filter.
            if (!TryLogon(user, password, LOGON32_LOGON_BATCH, out token))
                return false;
            using (token)
            using (WindowsIdentity identity = new WindowsIdentity(token.DangerousGetHandle()))
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// Runs the action as the account; a refused logon throws Win32Exception.
        /// </summary>
        internal static void RunAs(string user, string password, Action action)
        {
            SafeAccessTokenHandle token;
            if (!TryLogon(user, password, LOGON32_LOGON_INTERACTIVE, out token))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            using (token)
            {
                WindowsIdentity.RunImpersonated(token, action);
            }
        }

        private static bool TryLogon(string user, string password, int logonType, out SafeAccessTokenHandle token)
        {
            string name = user ?? "";
            // LogonUser takes a null domain only with a UPN (name@domain); "." is this machine.
            string domain = name.Contains("@") ? null : ".";
            int slash = name.IndexOf('\\');
            if (slash >= 0)
            {
                domain = name.Substring(0, slash);
                name = name.Substring(slash + 1);
            }
            return LogonUser(name, domain, password, logonType, LOGON32_PROVIDER_DEFAULT, out token);
        }
    }
}
