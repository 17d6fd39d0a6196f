using System;
using System.Collections.Generic;
using bms.Common.Model;
using SOLDERA.NormalizeBI.Model;

namespace SOLDERA.NormalizeBI.Setup.BLL
{
    public static partial class NormalizeBIBLL
    {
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
