using System;
using System.Collections.Generic;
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
        /// <summary>Table whose presence marks a Publish schema.</summary>
        private const string PublishMarkerTable = "PUBLISH_SCHEMA_INFO";

        /// <summary>Table and column of the Publish schema's version (e.g. "5.0.2").</summary>
        private const string PublishVersionTable = "PUBLISH_VERSION";
        private const string PublishVersionColumn = "VERSION_NUMBER";

        /// <summary>Table that marks a warehouse schema and holds its version in its column.</summary>
        private const string DWVersionTable = "NDW_VERSION";
        private const string DWVersionColumn = "VERSION_NUMBER";

        /// <summary>The Publish schema's tables of analyze objects and of inventory data.</summary>
        private const string AnalyzeObjectsTable = "ANALYZE_OBJECTS";
        private const string InventoryTable = "INVENTORY";

        /// <summary>The SQL Server role and the Oracle role of a DBA; the server property of Windows-only logins.</summary>
        private const string SqlServerDBARole = "sysadmin";
        private const string OracleDBARole = "DBA";
        private const string IntegratedSecurityOnlyProperty = "IsIntegratedSecurityOnly";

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
                builder.UserID = oracle.User ?? "";
                builder.Password = oracle.Password ?? "";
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
            // Number 0 of class 20: the client's own network layer failed (Mono reports a closed
            // port or an unknown host so).
            if (sqlError != null)
                return Array.IndexOf(RefusedSqlErrors, sqlError.Number) >= 0 || (sqlError.Number == 0 && sqlError.Class == 20);
            OracleException oracleError = ex as OracleException;
            if (oracleError != null)
                return Array.IndexOf(RefusedOracleErrors, oracleError.Code) >= 0;
            // A Windows account that cannot log on, or a socket that cannot connect.
            return ex is Win32Exception;
        }

        /// <summary>
        /// Opens the database and runs the check on it. A refused login or an unreachable server
        /// while opening gives default(T) (false, null); any other error throws SetupException 500.
        /// </summary>
        private static T Check<T>(DBConnectionBase db, Func<DbConnection, T> check)
        {
            DbConnection connection;
            try
            {
                connection = OpenConnection(db);
            }
            catch (Exception ex)
            {
                if (IsRefusedOrUnreachable(ex))
                {
                    SOLDERALog.SOLDERALogger.SETUP.Info("Database refused or unreachable: " + ex.Message);
                    return default(T);
                }
                throw CheckFailed(ex);
            }
            try
            {
                using (connection)
                {
                    return check(connection);
                }
            }
            catch (Exception ex)
            {
                throw CheckFailed(ex);
            }
        }

        private static SetupException CheckFailed(Exception ex)
        {
            SOLDERALog.SOLDERALogger.SETUP.Error("Database check failed", ex);
            return new SetupException(500, ex.Message, ex);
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

        /// <summary>
        /// The number the query returns; 0 for no row or NULL.
        /// </summary>
        private static long Count(DbConnection connection, string sql, params object[] parameters)
        {
            using (DbCommand command = Command(connection, sql, parameters))
            {
                object value = command.ExecuteScalar();
                return value == null || value is DBNull ? 0 : Convert.ToInt64(value);
            }
        }

        /// <summary>
        /// True when the table exists in the connected catalog (SQL Server) or schema (Oracle).
        /// </summary>
        private static bool TableExists(DbConnection connection, string table)
        {
            string sql = connection is OracleConnection
                ? "SELECT COUNT(*) FROM USER_TABLES WHERE TABLE_NAME = :name"
                : "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @name";
            return Count(connection, sql, "name", table) > 0;
        }

        /// <summary>
        /// True when the table exists and holds rows.
        /// </summary>
        private static bool HasRows(DbConnection connection, string table)
        {
            return TableExists(connection, table) && Count(connection, "SELECT COUNT(*) FROM " + table) > 0;
        }

        /// <summary>
        /// The version stored in the table's column, trimmed; null when the table is missing or empty.
        /// </summary>
        private static string ReadVersion(DbConnection connection, string table, string column)
        {
            if (!TableExists(connection, table))
                return null;
            using (DbCommand command = Command(connection, "SELECT " + column + " FROM " + table))
            {
                object value = command.ExecuteScalar();
                return value == null || value is DBNull ? null : value.ToString().Trim();
            }
        }

        /// <summary>
        /// True when the database opens.
        /// </summary>
        public static bool TestConnection(DBConnectionBase db)
        {
            return Check(db, connection => true);
        }

        /// <summary>
        /// True when the Publish schema's marker table exists in the connected catalog or schema.
        /// </summary>
        public static bool IsNormalizePublishSchema(DBConnectionBase db)
        {
            return Check(db, connection => TableExists(connection, PublishMarkerTable));
        }

        /// <summary>
        /// True when the version stored in the Publish version table starts with the version.
        /// </summary>
        public static bool IsSupportedPublishVersion(DBConnectionBase db, string version)
        {
            return Check(db, connection =>
            {
                string stored = ReadVersion(connection, PublishVersionTable, PublishVersionColumn);
                return stored != null && stored.StartsWith(version, StringComparison.Ordinal);
            });
        }

        /// <summary>
        /// True when the connected Oracle user holds every privilege named (SESSION_PRIVS).
        /// </summary>
        public static bool TestOracleHasPrivilege(DBConnectionBase db, string[] privileges)
        {
            return Check(db, connection =>
            {
                foreach (string privilege in privileges)
                {
                    if (Count(connection, "SELECT COUNT(*) FROM SESSION_PRIVS WHERE PRIVILEGE = :privilege", "privilege", privilege) == 0)
                        return false;
                }
                return true;
            });
        }

        /// <summary>
        /// True when the warehouse schema's version table exists in the connected catalog or schema.
        /// </summary>
        public static bool IsNormalizeDWSchema(DBConnectionBase db)
        {
            return Check(db, connection => TableExists(connection, DWVersionTable));
        }

        /// <summary>
        /// The version stored in the warehouse version table; null when there is none.
        /// </summary>
        public static string GetDWDBVersion(DBConnectionBase db)
        {
            return Check(db, connection => ReadVersion(connection, DWVersionTable, DWVersionColumn));
        }

        /// <summary>
        /// True when the account is a DBA: SQL Server sysadmin, or the Oracle DBA role granted.
        /// </summary>
        public static bool TestIsDBA(DBConnectionBase db)
        {
            return Check(db, connection => connection is OracleConnection
                ? Count(connection, "SELECT COUNT(*) FROM SESSION_ROLES WHERE ROLE = :role", "role", OracleDBARole) > 0
                : Count(connection, "SELECT IS_SRVROLEMEMBER(@role)", "role", SqlServerDBARole) == 1);
        }

        /// <summary>
        /// True when the SQL Server accepts SQL logins (not Windows authentication only).
        /// </summary>
        public static bool IsSupportSQLAuth(DBConnectionSQLServer db)
        {
            return Check(db, connection => Count(connection, "SELECT CONVERT(int, SERVERPROPERTY(@property))", "property", IntegratedSecurityOnlyProperty) == 0);
        }

        /// <summary>
        /// True when the user's login exists on the DBA's server and is mapped in a database other
        /// than the user connection's catalog.
        /// </summary>
        public static bool HasAccountBeUsedByOther(DBConnectionSQLServer dba, DBConnectionSQLServer user)
        {
            return Check(dba, connection =>
            {
                object sid;
                using (DbCommand command = Command(connection, "SELECT sid FROM sys.server_principals WHERE name = @login", "login", user.User))
                {
                    sid = command.ExecuteScalar();
                }
                if (sid == null || sid is DBNull)
                    return false;
                List<string> databases = new List<string>();
                using (DbCommand command = Command(connection, "SELECT name FROM sys.databases WHERE name <> @catalog AND state = 0", "catalog", user.Catalog ?? ""))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        databases.Add(reader.GetString(0));
                }
                foreach (string database in databases)
                {
                    string sql = "SELECT COUNT(*) FROM [" + database.Replace("]", "]]") + "].sys.database_principals WHERE sid = @sid";
                    if (Count(connection, sql, "sid", sid) > 0)
                        return true;
                }
                return false;
            });
        }

        /// <summary>
        /// SQL Server: the catalog exists. Oracle: the user (schema) exists; unquoted Oracle names are upper case.
        /// </summary>
        public static bool SchemaExists(DBConnectionBase db, string schemaOrCatalog)
        {
            return Check(db, connection => connection is OracleConnection
                ? Count(connection, "SELECT COUNT(*) FROM ALL_USERS WHERE USERNAME = UPPER(:name)", "name", schemaOrCatalog) > 0
                : Count(connection, "SELECT COUNT(*) FROM sys.databases WHERE name = @name", "name", schemaOrCatalog) > 0);
        }

        /// <summary>
        /// True when the Publish database holds rows in its analyze objects table.
        /// </summary>
        public static bool IsAvailableAnalyzeObject(DBConnectionBase db)
        {
            return Check(db, connection => HasRows(connection, AnalyzeObjectsTable));
        }

        /// <summary>
        /// True when the Publish database holds rows in its inventory table.
        /// </summary>
        public static bool IsInventoryFound(DBConnectionBase db)
        {
            return Check(db, connection => HasRows(connection, InventoryTable));
        }
        #endregion
    }
}
