using System;
using System.Collections.Generic;
using System.IO;
using bms.Common.Model;
using SOLDERA.NormalizeBI.Model;

namespace SOLDERA.NormalizeBI.Setup.BLL
{
    /// <summary>
    /// The wizard's work against the machine and its servers: the install folders, the Normalize
    /// server, the databases, the directory, IIS and the Analyze licence.
    /// </summary>
    public static class NormalizeBIBLL
    {
        #region Paths
        /// <summary>
        /// The install folder, from the NORMALIZE_BI_HOME machine variable; null when it is unset.
        /// </summary>
        public static string GetInstallPath()
        {
            return Environment.GetEnvironmentVariable("NORMALIZE_BI_HOME", EnvironmentVariableTarget.Machine);
        }

        /// <summary>
        /// The Temp folder of the install folder.
        /// </summary>
        public static string GetTempPath()
        {
            return GetInstallPath() + @"\Temp";
        }
        #endregion

        #region Normalize server
        public static string GetNormalizeInfo(string url, string user, string password, string domain, int timeout)
        {
            throw new NotImplementedException();
        }

        public static string GetNormalizeInfo(string url, string user, string password, string domain, int timeout, string logUrl, bool isLocal)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Licence
        public static PentahoLicense GetPentahoLicense()
        {
            throw new NotImplementedException();
        }

        public static PentahoLicense RegisterPentahoLicense(string path)
        {
            throw new NotImplementedException();
        }

        public static void RestoreLicenseFromBak(DBConnectionBase db)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Database
        public static bool TestConnection(DBConnectionBase db)
        {
            throw new NotImplementedException();
        }

        public static bool IsNormalizePublishSchema(DBConnectionBase db)
        {
            throw new NotImplementedException();
        }

        public static bool IsSupportedPublishVersion(DBConnectionBase db, string version)
        {
            throw new NotImplementedException();
        }

        public static bool TestOracleHasPrivilege(DBConnectionBase db, string[] privileges)
        {
            throw new NotImplementedException();
        }

        public static bool IsNormalizeDWSchema(DBConnectionBase db)
        {
            throw new NotImplementedException();
        }

        public static string GetDWDBVersion(DBConnectionBase db)
        {
            throw new NotImplementedException();
        }

        public static bool TestIsDBA(DBConnectionBase db)
        {
            throw new NotImplementedException();
        }

        public static bool IsSupportSQLAuth(DBConnectionSQLServer db)
        {
            throw new NotImplementedException();
        }

        public static bool HasAccountBeUsedByOther(DBConnectionSQLServer dba, DBConnectionSQLServer user)
        {
            throw new NotImplementedException();
        }

        public static bool SchemaExists(DBConnectionBase db, string schemaOrCatalog)
        {
            throw new NotImplementedException();
        }

        public static bool IsAvailableAnalyzeObject(DBConnectionBase db)
        {
            throw new NotImplementedException();
        }

        public static bool IsInventoryFound(DBConnectionBase db)
        {
            throw new NotImplementedException();
        }

        public static bool IsUpgradeFileTabExist(DBConnectionBase db, string table)
        {
            throw new NotImplementedException();
        }

        public static string FindUpgradeFiles(DBConnectionBase db, bool isFolder, string fileName)
        {
            throw new NotImplementedException();
        }

        public static string ConvertBinaryToString(string content)
        {
            throw new NotImplementedException();
        }
        #endregion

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

        #region IIS
        public static bool IsNativeIISavailable()
        {
            throw new NotImplementedException();
        }

        public static bool IISExists()
        {
            throw new NotImplementedException();
        }

        public static List<string> GetIISWebsiteList()
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
