namespace bms.Common.Model
{
    /// <summary>
    /// Database engine of a connection.
    /// </summary>
    public enum ConnectionType
    {
        SQLServer,
        Oracle
    }

    /// <summary>
    /// Install state of a component, kept in the configuration file.
    /// </summary>
    public enum InstallState
    {
        Uninitialized,
        FreshInstall,
        NoInstall,
        InstallationStarting,
        Installing,
        Installation_Success,
        Installation_Failed,
        Canceled
    }

    /// <summary>
    /// User authentication modes, as the Normalize server and the configuration file name them.
    /// </summary>
    public enum ApplicationAuth
    {
        NONE,
        SOLDERA,
        Native,
        local,
        LDAP,
        ldap,
        LdapAD,
        WA,
        windows,
        LdapWindows,
        database,
        property
    }

    /// <summary>
    /// What the wizard installs or updates.
    /// </summary>
    public enum InstallWay
    {
        InstallAll,
        OnlyUser,
        REMOTE,
        Update,
        Upgrade
    }

    /// <summary>
    /// Kind of directory server.
    /// </summary>
    public enum LDAPType
    {
        LDAP,
        AD
    }
}
