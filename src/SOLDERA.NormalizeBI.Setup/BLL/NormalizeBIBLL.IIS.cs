using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceProcess;
using bms.Common.Model;
using SOLDERA.NormalizeBI.Model;
using IIS;

namespace SOLDERA.NormalizeBI.Setup.BLL
{
    public static partial class NormalizeBIBLL
    {
        #region IIS
        /// <summary>
        /// True when the IIS configuration file can be opened for reading.
        /// </summary>
        public static bool IsNativeIISavailable()
        {
            try
            {
                using (File.OpenRead(IISServer.ConfigFile))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                SOLDERALog.SOLDERALogger.SETUP.Debug("IIS configuration can not be read", ex);
                return false;
            }
        }

        /// <summary>
        /// True when the IIS web service (W3SVC) is installed and running; false when it is missing.
        /// </summary>
        public static bool IISExists()
        {
            try
            {
                using (ServiceController service = new ServiceController("W3SVC"))
                {
                    return service.Status == ServiceControllerStatus.Running;
                }
            }
            catch (Exception ex)
            {
                // A missing service throws InvalidOperationException; Mono has no service manager.
                SOLDERALog.SOLDERALogger.SETUP.Debug("W3SVC can not be read", ex);
                return false;
            }
        }

        /// <summary>
        /// The web sites of this machine's IIS.
        /// </summary>
        public static List<string> GetIISWebsiteList()
        {
            return new IISServer().Sites;
        }
        #endregion
    }
}
