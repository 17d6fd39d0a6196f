using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Net;
using System.Text;
using bms.Common.Model;

namespace bms.Common.Util
{
    /// <summary>
    /// Searches of the directory (LDAP or AD), bound as the config's manager account.
    /// </summary>
    public static class LDAPADUtil
    {
        #region Searches
        /// <summary>
        /// The names (GroupRoleAtrribute) of the groups the user belongs to.
        /// </summary>
        public static List<string> GetLDAPGroup(LDAPConfig ldap, string userName)
        {
            return SearchGroups(ldap, GetUserDn(ldap, userName), 0).SelectMany(g => Values(g, ldap.GroupRoleAtrribute)).ToList();
        }

        /// <summary>
        /// Up to max user names (UserAttribute) whose name matches the pattern filter ("*" for all);
        /// x is not used.
        /// </summary>
        public static List<string> GetLDAPUserLimit(LDAPConfig ldap, int max, string filter, int x)
        {
            return Search(ldap, ldap.UserSearchBase, Filter(ldap.UserSearchFilter, ldap.UserAttribute, filter), SearchScope.Subtree, max, ldap.UserAttribute)
                .SelectMany(u => Values(u, ldap.UserAttribute)).Take(max).ToList();
        }

        /// <summary>
        /// Up to max authority names: GroupRolePrefix and the AuthoritiesRoleAtrribute value (in
        /// upper case when GroupIsConvertToUpper) of the authorities matching the pattern filter
        /// (all for an empty one).
        /// </summary>
        public static List<string> GetLDAPAuthorities(LDAPConfig ldap, int max, string filter)
        {
            string pattern = string.IsNullOrEmpty(filter) ? "*" : filter;
            return Search(ldap, ldap.AuthoritiesSearchBase, Filter(ldap.AuthoritiesSearchFilter, ldap.AuthoritiesRoleAtrribute, pattern), SearchScope.Subtree, max, ldap.AuthoritiesRoleAtrribute)
                .SelectMany(a => Values(a, ldap.AuthoritiesRoleAtrribute))
                .Select(a => ldap.GroupRolePrefix + (ldap.GroupIsConvertToUpper ? a.ToUpperInvariant() : a)).Take(max).ToList();
        }

        /// <summary>
        /// The DN of the first group of the user (given by DN), its name through groupName; "" when
        /// the user is in no group. s is not used.
        /// </summary>
        public static string GetLDAPGroupDNByUserDN(LDAPConfig ldap, string s, string userDN, ref string groupName)
        {
            SearchResultEntry group = SearchGroups(ldap, userDN, 1).FirstOrDefault();
            if (group == null)
                return "";
            groupName = Values(group, ldap.GroupRoleAtrribute).FirstOrDefault();
            return group.DistinguishedName;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// The DN of the user found by the user search; "" when there is none.
        /// </summary>
        internal static string GetUserDn(LDAPConfig ldap, string userName)
        {
            SearchResultEntry user = Search(ldap, ldap.UserSearchBase, Filter(ldap.UserSearchFilter, ldap.UserAttribute, Escape(userName)), SearchScope.Subtree, 1, ldap.UserAttribute).FirstOrDefault();
            return user == null ? "" : user.DistinguishedName;
        }

        /// <summary>
        /// The DN of the group named group (GroupRoleAtrribute) under the group search base; "" when
        /// there is none. The group filter joins in unless it takes a member DN ("{0}").
        /// </summary>
        internal static string GetGroupDn(LDAPConfig ldap, string group)
        {
            string filter = ldap.GroupSearchFilter != null && ldap.GroupSearchFilter.Contains("{0}") ? null : ldap.GroupSearchFilter;
            SearchResultEntry entry = Search(ldap, ldap.GroupSearchBase, Filter(filter, ldap.GroupRoleAtrribute, Escape(group)), GroupScope(ldap), 1, ldap.GroupRoleAtrribute).FirstOrDefault();
            return entry == null ? "" : entry.DistinguishedName;
        }

        /// <summary>
        /// A connection to the config's URL (SSL when IsSSL), bound as ManagerDN with Password.
        /// </summary>
        internal static LdapConnection Connect(LDAPConfig ldap)
        {
            Uri url = new Uri(ldap.URL);
            int port = url.Port > 0 ? url.Port : (ldap.IsSSL ? 636 : 389);
            LdapConnection connection = new LdapConnection(new LdapDirectoryIdentifier(url.Host, port), new NetworkCredential(ldap.ManagerDN, ldap.Password), AuthType.Basic);
            try
            {
                connection.SessionOptions.ProtocolVersion = 3;
                connection.SessionOptions.SecureSocketLayer = ldap.IsSSL;
                connection.Bind();
                return connection;
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The groups whose members include the DN (at most max, 0 for all).
        /// </summary>
        private static List<SearchResultEntry> SearchGroups(LDAPConfig ldap, string memberDN, int max)
        {
            return Search(ldap, ldap.GroupSearchBase, Filter(ldap.GroupSearchFilter, "member", Escape(memberDN)), GroupScope(ldap), max, ldap.GroupRoleAtrribute);
        }

        private static SearchScope GroupScope(LDAPConfig ldap)
        {
            return ldap.GroupIsSubtree ? SearchScope.Subtree : SearchScope.OneLevel;
        }

        /// <summary>
        /// Up to max entries (0 for all) under the base (BaseDN when empty); a search that hits the
        /// size limit keeps what it found.
        /// </summary>
        private static List<SearchResultEntry> Search(LDAPConfig ldap, string searchBase, string filter, SearchScope scope, int max, string attribute)
        {
            using (LdapConnection connection = Connect(ldap))
            {
                SearchRequest request = new SearchRequest(string.IsNullOrWhiteSpace(searchBase) ? ldap.BaseDN : searchBase, filter, scope, attribute);
                request.SizeLimit = max;
                SearchResponse response;
                try
                {
                    response = (SearchResponse)connection.SendRequest(request);
                }
                catch (DirectoryOperationException ex) when (ex.Response is SearchResponse && ex.Response.ResultCode == ResultCode.SizeLimitExceeded)
                {
                    response = (SearchResponse)ex.Response;
                }
                return response.Entries.Cast<SearchResultEntry>().ToList();
            }
        }

        private static IEnumerable<string> Values(SearchResultEntry entry, string attribute)
        {
            DirectoryAttribute values = entry.Attributes[attribute];
            return values == null ? Enumerable.Empty<string>() : values.GetValues(typeof(string)).Cast<string>();
        }

        /// <summary>
        /// The filter with "{0}" replaced by the value, or, without "{0}", joined with
        /// (attribute=value).
        /// </summary>
        private static string Filter(string filter, string attribute, string value)
        {
            filter = (filter ?? "").Trim();
            if (filter.Contains("{0}"))
                return filter.Replace("{0}", value);
            string clause = "(" + attribute + "=" + value + ")";
            return filter.Length == 0 ? clause : "(&" + filter + clause + ")";
        }

        /// <summary>
        /// The value escaped for a filter (RFC 4515).
        /// </summary>
        private static string Escape(string value)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value ?? "")
            {
                if (c == '\\' || c == '*' || c == '(' || c == ')' || c == '\0')
                    escaped.AppendFormat("\\{0:x2}", (int)c);
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }
        #endregion
    }
}
