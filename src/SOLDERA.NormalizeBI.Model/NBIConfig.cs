using System.Collections.Generic;
using System.Xml.Serialization;
using bms.Common.Model;

namespace SOLDERA.NormalizeBI.Model
{
    /// <summary>
    /// The wizard's configuration file, NBI.Configuration.config.
    /// </summary>
    public class NBIConfig
    {
        public NBIConfig()
        {
            NBI = new NormalizeBIConfig();
        }

        /// <summary>
        /// The file the configuration was loaded from, and is saved back to.
        /// </summary>
        internal string FileName;

        [XmlElement("NormalizeBI")]
        public NormalizeBIConfig NBI { get; set; }
    }

    /// <summary>
    /// The User Console settings: what is installed and how, the databases, the application and
    /// its service, and the memory of the two daemons.
    /// </summary>
    public class NormalizeBIConfig
    {
        private const string PublishName = "Publish";
        private const string NDWUserName = "NDW_User";
        private const string NDWDBAName = "NDW_DBA";

        public NormalizeBIConfig()
        {
            DatabaseType = "";
            NormalizeDW = "";
            DBConnections = new DBConnectionCollection();
            NBIApplication = new NBIApplication();
            Service = new NBIService();
            MemoryEntity = new MemoryEntity();
        }

        public InstallWay InstallWay { get; set; }

        public InstallState UserConsoleInstallState { get; set; }

        public InstallState AnalyzeInstallState { get; set; }

        public bool ContainUserConsole { get; set; }

        public bool ContainAnalyzeLicense { get; set; }

        public bool IsTrialLicense { get; set; }

        public bool IsAnalyzeLoad { get; set; }

        public string LicensePath { get; set; }

        /// <summary>
        /// "SQLServer" or "Oracle".
        /// </summary>
        public string DatabaseType { get; set; }

        /// <summary>
        /// How the warehouse database is obtained: "Create", "Generate" or "Exists".
        /// </summary>
        public string NormalizeDW { get; set; }

        [XmlElement("NormalizeDWDBVersion")]
        public string NormalizeDW_DB_Version { get; set; }

        public ExistingSchemaType UseExistingSchema { get; set; }

        public string DWSchemaPath { get; set; }

        public bool UsingExistingPublishObject { get; set; }

        public string IISWebSite { get; set; }

        public Account4Security Account4Security { get; set; }

        /// <summary>
        /// The Publish, NDW_User and NDW_DBA connections.
        /// </summary>
        public DBConnectionCollection DBConnections { get; set; }

        [XmlIgnore]
        public DBConnectionBase Publish_DBConnection
        {
            get { return DBConnections[PublishName]; }
            set { DBConnections[PublishName] = value; }
        }

        [XmlIgnore]
        public DBConnectionBase NDWUser_DBConnection
        {
            get { return DBConnections[NDWUserName]; }
            set { DBConnections[NDWUserName] = value; }
        }

        [XmlIgnore]
        public DBConnectionBase NDWDBA_DBConnection
        {
            get { return DBConnections[NDWDBAName]; }
            set { DBConnections[NDWDBAName] = value; }
        }

        public RoleMapping RoleMapping { get; set; }

        public NBIApplication NBIApplication { get; set; }

        public NBIService Service { get; set; }

        public MemoryEntity MemoryEntity { get; set; }
    }

    /// <summary>
    /// One named connection of DBConnections.
    /// </summary>
    public class DBConnectionEntry
    {
        [XmlAttribute]
        public string Key { get; set; }

        public DBConnectionBase Connection { get; set; }
    }

    /// <summary>
    /// Connections by name, in an XML-serializable list.
    /// </summary>
    public class DBConnectionCollection : List<DBConnectionEntry>
    {
        /// <summary>
        /// The connection of the name, null when missing; setting a missing name adds it.
        /// </summary>
        public DBConnectionBase this[string key]
        {
            get
            {
                DBConnectionEntry entry = Find(e => e.Key == key);
                return entry == null ? null : entry.Connection;
            }
            set
            {
                DBConnectionEntry entry = Find(e => e.Key == key);
                if (entry == null)
                    Add(new DBConnectionEntry { Key = key, Connection = value });
                else
                    entry.Connection = value;
            }
        }
    }

    /// <summary>
    /// The User Console application: who signs in and how, and the account its service runs as.
    /// </summary>
    public class NBIApplication
    {
        public NBIApplication()
        {
            LDAP = new LDAPConfig();
            ValueDict = new ValueDict();
            GroupRoleMaps = new List<GroupRoleMap>();
        }

        public ApplicationAuth UserAuthentication { get; set; }

        public ApplicationAuth LastAuthenticationMode { get; set; }

        public LDAPConfig LDAP { get; set; }

        public string ServiceUserDomain { get; set; }

        public string ServiceUserName { get; set; }

        public string ServicePassword { get; set; }

        public string ServiceUserRole { get; set; }

        public int RefreshInterval { get; set; }

        public ValueDict ValueDict { get; set; }

        public List<GroupRoleMap> GroupRoleMaps { get; set; }

        public List<GroupRoleMap> LastGroupRoleMapping { get; set; }
    }

    /// <summary>
    /// The daemons that the installer starts, and the account they run as.
    /// </summary>
    public class NBIService
    {
        public NBIService()
        {
            Commands = new List<Command>();
        }

        public string LogonName { get; set; }

        public string LogonPassword { get; set; }

        public List<Command> Commands { get; set; }
    }

    /// <summary>
    /// Memory thresholds of the two daemons, in megabytes (HighPercent is a share of physical
    /// memory).
    /// </summary>
    public class MemoryEntity
    {
        public double HighPercent { get; set; }

        public int EDGE { get; set; }

        public int MinValue { get; set; }

        public int SuggestMinValue { get; set; }

        public int AnalyzeMemory { get; set; }

        public int MinSearchValue { get; set; }

        public int SuggestSearchMinValue { get; set; }
    }

    /// <summary>
    /// The account and address of the Normalize server.
    /// </summary>
    public class Account4Security
    {
        public string Host { get; set; }

        public int Port { get; set; }

        public bool IsHttps { get; set; }

        public string Domain { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }

    /// <summary>
    /// How far the warehouse schema that exists already can be used.
    /// </summary>
    public enum ExistingSchemaType
    {
        EmptyOrNoDataSchema,
        WithDataWithVersion,
        VersionError
    }
}
