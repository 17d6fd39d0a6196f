using System;
using System.Data.Common;
using System.Data.OracleClient;
using System.Text;
using bms.Common.Model;

namespace SOLDERA.NormalizeBI.Setup.BLL
{
    public static partial class NormalizeBIBLL
    {
        #region Upgrade files
        /// <summary>
        /// The Publish database's table of stored files: FILE_NAME (the file's name), IS_FOLDER
        /// (1 for a folder entry, else 0) and FILE_CONTENT (the file's bytes).
        /// </summary>
        private const string UpgradeFilesTable = "ANALYZE_FILES";

        /// <summary>
        /// True when the database's catalog holds the table (for Oracle: among the user's tables).
        /// </summary>
        public static bool IsUpgradeFileTabExist(DBConnectionBase db, string table)
        {
            return Check(db, connection => TableExists(connection, table));
        }

        /// <summary>
        /// The stored content of the named file (or folder entry) as a hexadecimal string of its
        /// bytes; null when there is none.
        /// </summary>
        public static string FindUpgradeFiles(DBConnectionBase db, bool isFolder, string fileName)
        {
            return Check(db, connection =>
            {
                string parameterPrefix = connection is OracleConnection ? ":" : "@";
                string sql = string.Format("SELECT FILE_CONTENT FROM {0} WHERE FILE_NAME = {1}name AND IS_FOLDER = {1}folder", UpgradeFilesTable, parameterPrefix);
                using (DbCommand command = Command(connection, sql, "name", fileName, "folder", isFolder ? 1 : 0))
                {
                    byte[] bytes = command.ExecuteScalar() as byte[];
                    return bytes == null ? null : BitConverter.ToString(bytes).Replace("-", "");
                }
            });
        }

        /// <summary>
        /// The text (UTF-8, byte order mark dropped) of a hexadecimal string of bytes.
        /// </summary>
        public static string ConvertBinaryToString(string content)
        {
            if (content == null)
                return null;
            byte[] bytes = new byte[content.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(content.Substring(2 * i, 2), 16);
            return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        }
        #endregion
    }
}
