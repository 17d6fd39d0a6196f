using System.Collections.Generic;

namespace bms.Common.Model
{
    /// <summary>
    /// The directory (LDAP or AD) settings: the server, the manager account that binds, and the
    /// searches for users, groups and authorities. A "{0}" in a filter takes the user or DN.
    /// </summary>
    public class LDAPConfig
    {
        public ApplicationAuth UserAuthentication { get; set; }

        public LDAPType Type { get; set; }

        public string URL { get; set; }

        public bool IsSSL { get; set; }

        public bool IsIWA { get; set; }

        public string ManagerDN { get; set; }

        public string Password { get; set; }

        public string BaseDN { get; set; }

        public string UserName { get; set; }

        public string UserSearchBase { get; set; }

        public string UserSearchFilter { get; set; }

        public string UserAttribute { get; set; }

        public string GroupSearchBase { get; set; }

        public string GroupSearchFilter { get; set; }

        public string GroupRoleAtrribute { get; set; }

        public string GroupRolePrefix { get; set; }

        public string GroupUserName { get; set; }

        public string GroupUserDN { get; set; }

        public bool GroupIsSubtree { get; set; }

        public bool GroupIsConvertToUpper { get; set; }

        public string AuthoritiesSearchBase { get; set; }

        public string AuthoritiesSearchFilter { get; set; }

        public string AuthoritiesRoleAtrribute { get; set; }

        /// <summary>
        /// The directory's root certificate, as the server sends it.
        /// </summary>
        public string CertificateContentEncrypted { get; set; }

        public string CertificateExtension { get; set; }

        public bool? IsCertificateSucceed { get; set; }

        /// <summary>
        /// Mapping changes since the last save: { old group, new group, role }.
        /// </summary>
        public List<string[]> ChangedGroupRoleMap { get; set; }
    }
}
