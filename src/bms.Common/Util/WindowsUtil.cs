using System;
using System.Collections.Generic;
using bms.Common.Model;

namespace bms.Common.Util
{
    /// <summary>
    /// Windows accounts.
    /// </summary>
    public static class WindowsUtil
    {
        public static bool TestNTAccount(string user, string password)
        {
            throw new NotImplementedException();
        }

        public static bool IsAdmin(string user, string password)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Searches of the directory (LDAP or AD).
    /// </summary>
    public static class LDAPADUtil
    {
        public static List<string> GetLDAPGroup(LDAPConfig ldap, string userName)
        {
            throw new NotImplementedException();
        }

        public static List<string> GetLDAPUserLimit(LDAPConfig ldap, int max, string filter, int x)
        {
            throw new NotImplementedException();
        }

        public static List<string> GetLDAPAuthorities(LDAPConfig ldap, int max, string filter)
        {
            throw new NotImplementedException();
        }

        public static string GetLDAPGroupDNByUserDN(LDAPConfig ldap, string s, string userDN, ref string groupName)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Memory of the machine and its processes.
    /// </summary>
    public static class MemoryUtil
    {
        public struct MEMORYSTATUS
        {
            public ulong dwTotalPhys;
        }

        public static ulong GetAvailMemory()
        {
            throw new NotImplementedException();
        }

        public static int GetPhisicalMemory()
        {
            throw new NotImplementedException();
        }

        public static MEMORYSTATUS GetMemoryInfo()
        {
            throw new NotImplementedException();
        }

        public static int GetProcessMemory(int processId)
        {
            throw new NotImplementedException();
        }

        public static int GetProcessMemory(string processName)
        {
            throw new NotImplementedException();
        }

        public static string GetCommandLineOfProcess(string processName, ref int processId)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Commands run through WMI.
    /// </summary>
    public static class CommandUtil
    {
        public static void ExecuteWMICMDNoWait(string cmd)
        {
            throw new NotImplementedException();
        }
    }
}
