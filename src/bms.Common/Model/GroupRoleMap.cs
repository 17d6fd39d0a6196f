using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace bms.Common.Model
{
    /// <summary>
    /// A directory group and the application role it is given.
    /// </summary>
    public class GroupRoleMap
    {
        private static readonly IList<string> roleList = new ReadOnlyCollection<string>(new[] { "Admin", "User" });

        /// <summary>
        /// The roles a group can be given.
        /// </summary>
        public static IList<string> RoleList
        {
            get { return roleList; }
        }

        public string GroupName { get; set; }

        public string AuthName { get; set; }
    }
}
