using System;
using System.ComponentModel;
using System.Data.Common;
using System.Data.OracleClient;
using System.Data.SqlClient;
using bms.Common.Model;
using bms.Common.Util;

namespace SOLDERA.NormalizeBI.Setup.BLL
{
    public static partial class NormalizeBIBLL
    {
        #region Database
        /// <summary>
        /// SQL Server error numbers of a refused login or an unreachable server.
        /// </summary>
        private static readonly int[] RefusedSqlErrors = { -2, -1, 2, 53, 40, 64, 121, 233, 258, 1225, 4060, 10053, 10054, 10060, 10061, 11001, 11004, 18452, 18456, 18470, 18487, 18488 };

        /// <summary>
        /// Oracle error codes of a refused login or an unreachable server.
        /// </summary>
        private static readonly int[] RefusedOracleErrors = { 1005, 1017, 28000, 28001, 12154, 12170, 12505, 12514, 12535, 12541, 12543, 12545, 12560 };

        /// <summary>
        /// A closed connection of the configured database: SQL Server through SqlClient (SQL login,
        /// or Windows authentication), Oracle through OracleClient (SID or service name).
        /// </summary>
        private static DbConnection CreateConnection(DBConnectionBase db)
        {
            DBConnectionOracle oracle = db as DBConnectionOracle;
            if (oracle != null)
            {
                string target = oracle.IsSID ? "SID=" + oracle.SID : "SERVICE_NAME=" + oracle.Service_Name;
                OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder();
                builder.DataSource = string.Format("(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT={1}))(CONNECT_DATA=({2})))",
                    oracle.Host, oracle.Port ?? 1521, target);
                builder.UserID = oracle.User;
                builder.Password = oracle.Password;
                return new OracleConnection(builder.ConnectionString);
            }

            DBConnectionSQLServer sql = (DBConnectionSQLServer)db;
            SqlConnectionStringBuilder sqlBuilder = new SqlConnectionStringBuilder();
            sqlBuilder.DataSource = sql.Host;
            if (!string.IsNullOrEmpty(sql.Catalog))
                sqlBuilder.InitialCatalog = sql.Catalog;
            sqlBuilder.IntegratedSecurity = sql.WindowsAuthentication;
            if (!sql.WindowsAuthentication)
            {
                sqlBuilder.UserID = sql.User ?? "";
                sqlBuilder.Password = sql.Password ?? "";
            }
            sqlBuilder.ConnectTimeout = 15;
            return new SqlConnection(sqlBuilder.ConnectionString);
        }

        /// <summary>
        /// Opens the connection of the configured database. Windows authentication as another
        /// account (ConnectAsUser) opens it under that account.
        /// </summary>
        private static DbConnection OpenConnection(DBConnectionBase db)
        {
            DbConnection connection = CreateConnection(db);
            try
            {
                DBConnectionSQLServer sql = db as DBConnectionSQLServer;
                if (sql != null && sql.WindowsAuthentication && !sql.UseCurrentUser && !string.IsNullOrEmpty(sql.ConnectAsUser))
                    WindowsUtil.RunAs(sql.ConnectAsUser, sql.ConnectAsPassword, connection.Open);
                else
                    connection.Open();
                return connection;
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// True for an error of a refused login or of a server that cannot be reached.
        /// </summary>
        private static bool IsRefusedOrUnreachable(Exception ex)
        {
            SqlException sqlError = ex as SqlException;
            if (sqlError != null)
                return Array.IndexOf(RefusedSqlErrors, sqlError.Number) >= 0;
            OracleException oracleError = ex as OracleException;
            if (oracleError != null)
                return Array.IndexOf(RefusedOracleErrors, oracleError.Code) >= 0;
            // A Windows account that cannot log on, or a socket that cannot connect.
            return ex is Win32Exception;
        }

        /// <summary>
        /// Runs the check on an open connection of the database. A refused login or an
        /// unreachable server gives false; any other database error throws SetupException 500.
        /// </summary>
        private static bool Check(DBConnectionBase db, Func<DbConnection, bool> check)
        {
            try
            {
                using (DbConnection connection = OpenConnection(db))
                {
                    return check(connection);
                }
            }
            catch (SetupException)
            {
                throw;
            }
            catch (Exception ex)
            {
                if (IsRefusedOrUnreachable(ex))
                {
                    SOLDERALog.SOLDERALogger.SETUP.Info("Database refused or unreachable: " + ex.Message);
                    return false;
                }
                SOLDERALog.SOLDERALogger.SETUP.Error("Database check failed", ex);
                throw new SetupException(500, ex.Message, ex);
            }
        }

        /// <summary>
        /// A command of the connection with its text and its parameters (name, value pairs).
        /// </summary>
        private static DbCommand Command(DbConnection connection, string text, params object[] parameters)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = text;
            for (int i = 0; i + 1 < parameters.Length; i += 2)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = (string)parameters[i];
                parameter.Value = parameters[i + 1] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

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
        #endregion
    }
}
