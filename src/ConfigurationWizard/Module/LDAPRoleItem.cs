/*
 * Presents a GroupRoleMap as a bindable row pairing a group name with an auth name, plus a role
 * list and two index values, and a collection of such rows looked up by each row's own Index. Only
 * AuthName and GroupName are written through to the map; Roles, Index and Authindex live in this
 * object alone.
 */
using bms.Common.Model;
using SOLDERA.NormalizeBI.Setup;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Module
{
    public class LDAPRoleItem : PropertyChangedBase
    {
        /// <summary>
        /// The map that AuthName and GroupName setters write into; the getters read local fields,
        /// so values already in the map are not shown until they are set here.
        /// </summary>
        public GroupRoleMap currentMap;
        private string authName;
        private IList<string> roles;
        private int index;
        private int authindex;
        private string groupName;
        public LDAPRoleItem(GroupRoleMap map)
        {
            this.currentMap = map;
        }
        public string AuthName
        {
            get
            {
                return authName;
            }

            set
            {
                authName = value;
                currentMap.AuthName = value;
                this.NotifyPropertyChanged(p => p.AuthName);
            }
        }
        /// <summary>
        /// Kept only in this object and not copied into currentMap.
        /// </summary>
        public IList<string> Roles
        {
            get
            {
                return roles;
            }

            set
            {
                roles = value;
                this.NotifyPropertyChanged(p => p.Roles);
            }
        }

        public int Index
        {
            set
            {
                index = value;
                this.NotifyPropertyChanged(p => p.Index);
            }
            get
            {
                return index;
            }
        }

        public int Authindex
        {
            set
            {
                authindex = value;
                this.NotifyPropertyChanged(p => p.Authindex);
            }
            get
            {
                return authindex;
            }
        }

        public string GroupName
        {
            get
            {
                return groupName;
            }

            set
            {
                groupName = value;
                currentMap.GroupName = value;
                this.NotifyPropertyChanged(p => p.GroupName);
            }
        }



    }
    [Serializable()]
    [XmlRoot(IsNullable = true)]
    public class ListLDAPRoleItems : System.Collections.ObjectModel.ObservableCollection<LDAPRoleItem>
    {
        public ListLDAPRoleItems() : base() { }

        /// <summary>
        /// Looks up by each item's Index value, not by position, returning the first match in
        /// collection order or null when none has it; e.g. items with Index 5 and 2 make this[2]
        /// return the second item. Through this type it takes the place of positional access.
        /// </summary>
        public LDAPRoleItem this[int Index]
        {
            get
            {
                foreach (LDAPRoleItem _one in this)
                {
                    if (_one.Index == Index)
                        return _one;
                }
                return null;
            }
        }
    }
}
