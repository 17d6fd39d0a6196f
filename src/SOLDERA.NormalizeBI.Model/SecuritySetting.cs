using System.Xml.Serialization;
using bms.Common.Model;

namespace SOLDERA.NormalizeBI.Model
{
    /// <summary>
    /// The security settings the Normalize server hands out: its database, its directory settings,
    /// its Publish database and its role mapping.
    /// </summary>
    public class SecuritySetting
    {
        public NDBDatabasetype Databasetype { get; set; }

        public LDAPConfig LDAP { get; set; }

        public DBConnectionBase Publish_DBConnection { get; set; }

        public RoleMapping RoleMapping { get; set; }
    }

    /// <summary>
    /// Database edition of the Normalize server.
    /// </summary>
    public enum NDBDatabasetype
    {
        MSSQLServer,
        MSSQLExpress,
        Oracle
    }

    /// <summary>
    /// Accounts (users or groups) and the roles they have.
    /// </summary>
    public class RoleMapping
    {
        [XmlElement("mapping")]
        public RoleMappingMapping[] Items { get; set; }
    }

    public class RoleMappingMapping
    {
        /// <summary>
        /// "Group" or "User".
        /// </summary>
        [XmlAttribute]
        public string type { get; set; }

        [XmlAttribute]
        public string account { get; set; }

        [XmlArrayItem("role")]
        public RoleMappingMappingRolesRole[] roles { get; set; }
    }

    public class RoleMappingMappingRolesRole
    {
        [XmlText]
        public string Value { get; set; }
    }
}
