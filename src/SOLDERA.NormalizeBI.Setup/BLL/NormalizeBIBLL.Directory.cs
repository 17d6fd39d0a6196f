using System;
using System.Collections.Generic;
using bms.Common.Model;
using SOLDERA.NormalizeBI.Model;

namespace SOLDERA.NormalizeBI.Setup.BLL
{
    public static partial class NormalizeBIBLL
    {
        #region Directory
        public static bool TestLDAPConnection(LDAPConfig ldap)
        {
            throw new NotImplementedException();
        }

        public static string GetUserDn(LDAPConfig ldap, string user)
        {
            throw new NotImplementedException();
        }

        public static string GetGroupDn(LDAPConfig ldap, string group)
        {
            throw new NotImplementedException();
        }

        public static bool ImportCertificate2Local(string file, LDAPConfig ldap)
        {
            throw new NotImplementedException();
        }

        public static bool IsNBIAdminUser(NBIApplication app)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
