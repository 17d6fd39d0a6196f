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
    public static partial class NormalizeBIBLL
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


    }
}
