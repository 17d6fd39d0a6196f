using System;
using System.Collections.Generic;
using bms.Common.Model;
using SOLDERA.NormalizeBI.Model;

namespace SOLDERA.NormalizeBI.Setup.BLL
{
    public static partial class NormalizeBIBLL
    {
        #region Upgrade files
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
    }
}
