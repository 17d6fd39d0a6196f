using System.Xml.Serialization;
using bms.Common.Configuration;

namespace bms.Common.Model
{
    /// <summary>
    /// A database connection as the configuration stores it.
    /// </summary>
    [XmlInclude(typeof(DBConnectionSQLServer))]
    [XmlInclude(typeof(DBConnectionOracle))]
    public class DBConnectionBase
    {
        public string Name { get; set; }

        public ConnectionType ConnectionType { get; set; }

        public string Host { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Two connections are equal when they are of one type and hold the same values.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null && obj.GetType() == GetType() && SerializeHelper.SerilizeObject(obj) == SerializeHelper.SerilizeObject(this);
        }

        /// <summary>
        /// Built from the type and name only: XmlSerializer hashes every object it writes.
        /// </summary>
        public override int GetHashCode()
        {
            return (GetType().FullName + Name).GetHashCode();
        }
    }

    /// <summary>
    /// A SQL Server connection: SQL login (User, Password) or Windows authentication, as the
    /// current user or as ConnectAsUser.
    /// </summary>
    public class DBConnectionSQLServer : DBConnectionBase
    {
        public DBConnectionSQLServer()
        {
            ConnectionType = ConnectionType.SQLServer;
        }

        public string Catalog { get; set; }

        public bool WindowsAuthentication { get; set; }

        public bool UseCurrentUser { get; set; }

        public string ConnectAsUser { get; set; }

        public string ConnectAsPassword { get; set; }
    }

    /// <summary>
    /// An Oracle connection, to a SID or to a service name.
    /// </summary>
    public class DBConnectionOracle : DBConnectionBase
    {
        public DBConnectionOracle()
        {
            ConnectionType = ConnectionType.Oracle;
            Port = 1521;
        }

        public uint? Port { get; set; }

        public bool IsSID { get; set; }

        public string SID { get; set; }

        public string Service_Name { get; set; }

        public bool IsDBA { get; set; }
    }
}
