using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using bms.Common.Model;
using Licensing;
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
        /// <summary>
        /// Gets the url with the credentials (the server's own authentication). Returns the
        /// response body, or "Error: " and the message on any failure.
        /// </summary>
        public static string GetNormalizeInfo(string url, string user, string password, string domain, int timeout)
        {
            return GetNormalizeInfo(url, user, password, domain, timeout, null, true);
        }

        /// <summary>
        /// Gets the url with the credentials. When not local, it first logs in through the form of
        /// logUrl and sends the session cookie along. Returns the response body, or "Error: " and
        /// the message on any failure.
        /// </summary>
        public static string GetNormalizeInfo(string url, string user, string password, string domain, int timeout, string logUrl, bool isLocal)
        {
            try
            {
                NetworkCredential credential = new NetworkCredential(user, password, domain);
                CookieContainer cookies = new CookieContainer();
                if (!isLocal)
                {
                    HttpWebRequest login = CreateRequest(logUrl, credential, cookies, timeout);
                    login.Method = "POST";
                    login.ContentType = "application/x-www-form-urlencoded";
                    byte[] form = Encoding.UTF8.GetBytes("UserName=" + Uri.EscapeDataString(user) + "&Password=" + Uri.EscapeDataString(password));
                    login.ContentLength = form.Length;
                    using (Stream body = login.GetRequestStream())
                    {
                        body.Write(form, 0, form.Length);
                    }
                    ReadResponse(login);
                }
                return ReadResponse(CreateRequest(url, credential, cookies, timeout));
            }
            catch (Exception ex)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error("Normalize server request failed: " + url, ex);
                return "Error: " + ex.Message;
            }
        }

        private static HttpWebRequest CreateRequest(string url, NetworkCredential credential, CookieContainer cookies, int timeout)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Credentials = credential;
            request.CookieContainer = cookies;
            request.Timeout = timeout;
            request.ReadWriteTimeout = timeout;
            return request;
        }

        /// <summary>
        /// The body of the response; a status other than success throws WebException.
        /// </summary>
        private static string ReadResponse(HttpWebRequest request)
        {
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
        #endregion

        #region Licence
        /// <summary>
        /// The Analyze licence as the licence manager reports it.
        /// </summary>
        public static PentahoLicense GetPentahoLicense()
        {
            return ToPentahoLicense(AnalyzeLicenseManager.GetLicense());
        }

        /// <summary>
        /// Registers the licence file with the licence manager and returns its answer.
        /// </summary>
        public static PentahoLicense RegisterPentahoLicense(string path)
        {
            SOLDERALog.SOLDERALogger.SETUP.Info("Registering the Analyze licence " + path);
            return ToPentahoLicense(AnalyzeLicenseManager.Register(path));
        }

        /// <summary>
        /// Has the licence manager restore the licence of an earlier install from its backup.
        /// </summary>
        public static void RestoreLicenseFromBak(DBConnectionBase db)
        {
            SOLDERALog.SOLDERALogger.SETUP.Info("Restoring the Analyze licence from its backup");
            AnalyzeLicenseManager.RestoreFromBackup();
        }

        private static PentahoLicense ToPentahoLicense(LicenseInfo info)
        {
            PentahoLicense license = new PentahoLicense { Begin = info.Begin, Expiration = info.Expiration };
            license.Status = info.State == LicenseState.Invalid ? LicenseStatus.InvalidLicense : LicenseStatus.NotRegistered;
            return license;
        }
        #endregion
    }
}
