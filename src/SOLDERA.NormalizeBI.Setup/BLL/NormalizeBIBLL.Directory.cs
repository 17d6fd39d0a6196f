using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using bms.Common.Model;
using bms.Common.Util;
using SOLDERA.NormalizeBI.Model;

namespace SOLDERA.NormalizeBI.Setup.BLL
{
    public static partial class NormalizeBIBLL
    {
        #region Directory
        /// <summary>
        /// True when the manager account binds to the directory; false when the directory refuses
        /// the bind or cannot be reached.
        /// </summary>
        public static bool TestLDAPConnection(LDAPConfig ldap)
        {
            try
            {
                using (LDAPADUtil.Connect(ldap))
                {
                    return true;
                }
            }
            catch (LdapException ex)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error("LDAP connection to " + ldap.URL + " failed", ex);
                return false;
            }
        }

        /// <summary>
        /// The DN of the user found by the user search; "" when there is none.
        /// </summary>
        public static string GetUserDn(LDAPConfig ldap, string user)
        {
            return LDAPADUtil.GetUserDn(ldap, user);
        }

        /// <summary>
        /// The DN of the group of that name found by the group search; "" when there is none.
        /// </summary>
        public static string GetGroupDn(LDAPConfig ldap, string group)
        {
            return LDAPADUtil.GetGroupDn(ldap, group);
        }

        /// <summary>
        /// Adds the certificate of the file to the machine's trusted root store; false (logged) when
        /// that fails.
        /// </summary>
        public static bool ImportCertificate2Local(string file, LDAPConfig ldap)
        {
            try
            {
                using (X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine))
                {
                    store.Open(OpenFlags.ReadWrite);
                    store.Add(new X509Certificate2(file));
                }
                return true;
            }
            catch (Exception ex)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error("Failed to import the certificate " + file, ex);
                return false;
            }
        }

        /// <summary>
        /// True when one of the service user's directory groups is mapped to the Admin role (group
        /// names ignore case).
        /// </summary>
        public static bool IsNBIAdminUser(NBIApplication app)
        {
            List<string> groups = LDAPADUtil.GetLDAPGroup(app.LDAP, app.ServiceUserName);
            return app.GroupRoleMaps != null && app.GroupRoleMaps.Any(m => m.AuthName == "Admin" && groups.Contains(m.GroupName, StringComparer.OrdinalIgnoreCase));
        }
        #endregion
    }
}
