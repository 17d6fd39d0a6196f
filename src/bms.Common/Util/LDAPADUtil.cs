using System;
using System.Collections.Generic;
using bms.Common.Model;

namespace bms.Common.Util
{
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
}
