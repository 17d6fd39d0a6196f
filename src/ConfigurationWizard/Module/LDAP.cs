/*
 * A view model that lets a WPF wizard page edit an LDAPConfig and reports whether the page is
 * complete. Most text properties read and write straight through to the wrapped config, trimming
 * input on the way in, and raise change notifications after each write. The IDataErrorInfo indexer
 * checks one field at a time and, on every call, also re-derives the wizard's NextEnable flag from
 * CheckAll, so the Next button tracks the whole form. Tooltip strings are looked up once in the
 * constructor. Authority, user and group lists are held locally, and each list assignment updates
 * a count and a header string.
 */
using bms.Common;
using bms.Common.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Module {
    /// <summary>
    /// Two kinds of state live here: values passed through to currentLDAP, which are the
    /// configuration itself, and fields kept only on this object (tooltips, connection and
    /// certificate-import flags, fetched lists, their counts, headers, success flags and error
    /// messages).
    /// </summary>
    public class LDAP : PropertyChangedBase, IDataErrorInfo {

        // Backing field
        public LDAPConfig currentLDAP;

        // Constructor
        public LDAP(LDAPConfig currentLDAP) {
            // The constructor does no null check; with a null config, the first config-backed
            // getter or setter throws NullReferenceException.
            this.currentLDAP = currentLDAP;

            // Each tooltip is fetched by a resource key spelled like its property, including the
            // "Atrribute" spelling, and goes through the property setter, so a notification fires
            // for each.
            AuthoritiesRoleAtrributeTooltip = Common.GetValueFromXAML("AuthoritiesRoleAtrributeTooltip");
            AuthoritiesSearchBaseTooltip = Common.GetValueFromXAML("AuthoritiesSearchBaseTooltip");
            AuthoritiesSearchFilterTooltip = Common.GetValueFromXAML("AuthoritiesSearchFilterTooltip");
            ManagerDNTooltip = Common.GetValueFromXAML("ManagerDNTooltip");
            URLTooltip = Common.GetValueFromXAML("URLTooltip");
            UserSearchBaseTooltip = Common.GetValueFromXAML("UserSearchBaseTooltip");
            UserSearchFilterTooltip = Common.GetValueFromXAML("UserSearchFilterTooltip");
            UserAtrributeTooltip = Common.GetValueFromXAML("UserAtrributeTooltip");
            GroupRoleAtrributeTooltip = Common.GetValueFromXAML("GroupRoleAtrributeTooltip");
            GroupSearchBaseTooltip = Common.GetValueFromXAML("GroupSearchBaseTooltip");
            GroupSearchFilterTooltip = Common.GetValueFromXAML("GroupSearchFilterTooltip");
        }


        // IDataErrorInfo members

        private string error;
        /// <summary>
        /// The indexer never writes this field, so it holds whatever a caller last assigned, null
        /// by default.
        /// </summary>
        public string Error {
            get {
                return error;
            }
            set {
                error = value;
            }
        }

        /// <summary>
        /// WPF's IDataErrorInfo binding calls this with a property name and treats a null or empty
        /// return as valid. Each listed field gets the NullWarning resource text when it is null,
        /// empty or whitespace, and null otherwise.
        /// </summary>
        public string this[string property] {
            get {
                // Null here means "no error" and stays null unless the matching case finds the
                // field blank.
                string result = null;
                switch (property) {
                    case "URL":
                        if (string.IsNullOrWhiteSpace(URL))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "UserSearchFilter":
                        if (string.IsNullOrWhiteSpace(UserSearchFilter))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "UserSearchBase":
                        if (string.IsNullOrWhiteSpace(UserSearchBase))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "UserAttribute":
                        if (string.IsNullOrWhiteSpace(UserAttribute))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "ManagerDN":
                        if (string.IsNullOrWhiteSpace(ManagerDN))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "Password":
                        if (string.IsNullOrWhiteSpace(Password))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "AuthoritiesSearchFilter":
                        if (string.IsNullOrWhiteSpace(AuthoritiesSearchFilter))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "AuthoritiesRoleAtrribute":
                        if (string.IsNullOrWhiteSpace(AuthoritiesRoleAtrribute))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "GroupSearchFilter":
                        if (string.IsNullOrWhiteSpace(GroupSearchFilter))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "GroupSearchBase":
                        if (string.IsNullOrWhiteSpace(GroupSearchBase))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "GroupRoleAtrribute":
                        if (string.IsNullOrWhiteSpace(GroupRoleAtrribute))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "GroupRolePrefix":
                        if (string.IsNullOrWhiteSpace(GroupRolePrefix))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "GroupUserName":
                        if (string.IsNullOrWhiteSpace(GroupUserName))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "GroupUserDN":
                        if (string.IsNullOrWhiteSpace(GroupUserDN))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "AuthoritiesSearchBase":
                        if (string.IsNullOrWhiteSpace(AuthoritiesSearchBase))
                            result = Common.GetValueFromXAML("NullWarning");
                        break;
                    default:
                        // Any name not listed above throws, including BaseDN, IsSSL and the list
                        // properties, so only the fifteen listed fields may be bound with
                        // data-error validation.
                        throw new ArgumentException("Unrecognized property: " + property);
                }

                // The wizard's NextEnable flag is set on every validation, not only for the field
                // being checked. Example: URL filled, Password blank; validating URL gives a null
                // result, CheckAll returns false, and Next stays disabled. A blank field disables
                // Next without calling CheckAll.
                if (string.IsNullOrWhiteSpace(result)) {
                    if (CheckAll()) NormalizeBIWizard.GetInstance().NextEnable = true;
                    else NormalizeBIWizard.GetInstance().NextEnable = false;
                }
                else {
                    NormalizeBIWizard.GetInstance().NextEnable = false;
                }

                // The same text is returned for every blank field; which field it belongs to comes
                // from the binding that asked.
                return result;
            }
        }


        /// <summary>
        /// True only when all required fields, every one the indexer validates, hold
        /// non-whitespace text.
        /// </summary>
        private bool CheckAll(){
            // The chain stops at the first blank field. BaseDN, the boolean flags, Type and the
            // certificate state are not part of it, so they never block Next.
            return !string.IsNullOrWhiteSpace(URL) 
                && !string.IsNullOrWhiteSpace(UserSearchFilter)
                && !string.IsNullOrWhiteSpace(UserSearchBase)
                && !string.IsNullOrWhiteSpace(UserAttribute)
                && !string.IsNullOrWhiteSpace(ManagerDN)
                && !string.IsNullOrWhiteSpace(Password)
                && !string.IsNullOrWhiteSpace(AuthoritiesSearchFilter)
                && !string.IsNullOrWhiteSpace(AuthoritiesRoleAtrribute)
                && !string.IsNullOrWhiteSpace(GroupSearchFilter)
                && !string.IsNullOrWhiteSpace(GroupSearchBase)
                && !string.IsNullOrWhiteSpace(GroupRoleAtrribute)
                && !string.IsNullOrWhiteSpace(GroupRolePrefix)
                && !string.IsNullOrWhiteSpace(GroupUserName)
                && !string.IsNullOrWhiteSpace(GroupUserDN)
                && !string.IsNullOrWhiteSpace(AuthoritiesSearchBase);
            }





        // Properties
        private bool isConnect;
        /// <summary>
        /// Kept only on this object and never written to currentLDAP, so it is not part of the
        /// saved configuration.
        /// </summary>
        public bool IsConnect {
            get {
                return isConnect;
            }
            set {
                isConnect = value;
                this.NotifyPropertyChanged(p => p.IsConnect);
            }
        }

        /// <summary>
        /// A boolean pass-through with no trimming or validation; the indexer throws if asked about
        /// it.
        /// </summary>
        public bool IsIWA {
            get {
                return currentLDAP.IsIWA;
            }
            set {
                currentLDAP.IsIWA = value;
                this.NotifyPropertyChanged(p => p.IsIWA);
            }
        }

        public string URL {
            get {
                return currentLDAP.URL;
            }
            set {
                // Trim strips leading and trailing whitespace before storing, so "  ldap  " is
                // stored as "ldap", and a whitespace-only entry becomes empty and fails
                // validation. Assigning null throws NullReferenceException from Trim before
                // anything is stored.
                currentLDAP.URL = value.Trim();
                this.NotifyPropertyChanged(p => p.URL);
            }
        }

        public bool IsSSL {
            get {
                return currentLDAP.IsSSL;
            }
            set {
                // Stored as given; nothing in this class ties this flag to the URL text.
                currentLDAP.IsSSL = value;
                this.NotifyPropertyChanged(p => p.IsSSL);
            }
        }

        public LDAPType Type {
            get {
                return currentLDAP.Type;
            }
            set {
                // Written as given. No other property here reacts to a change of type.
                currentLDAP.Type = value;
                this.NotifyPropertyChanged(p => p.Type);
            }
        }

        #region Certificate

        /// <summary>
        /// A local UI flag, starting false and never written to the config.
        /// </summary>
        private bool importingCertificate = false;
        public bool ImportingCertificate {
            get {
                return importingCertificate;
            }
            set {
                importingCertificate = value;
                this.NotifyPropertyChanged(p => p.ImportingCertificate);
            }
        }

        /// <summary>
        /// Nullable, so besides true and false a null value passes through to the config unchanged.
        /// </summary>
        public bool? IsCertificateSucceed {
            get {
                return currentLDAP.IsCertificateSucceed;
            }
            set {
                currentLDAP.IsCertificateSucceed = value;
                this.NotifyPropertyChanged(p => p.IsCertificateSucceed);
            }
        }

        #endregion

        #region External LDAP

        /// <summary>
        /// This and the tooltip fields below are local display strings filled once by the
        /// constructor. Their setters notify, so a later assignment updates the bound tooltip.
        /// </summary>
        private string m_URLTooltip;
        public string URLTooltip {
            get {
                return m_URLTooltip;
            }
            set {
                m_URLTooltip = value;
                this.NotifyPropertyChanged(p => p.URLTooltip);
            }
        }

        private string m_ManagerDNTooltip;
        public string ManagerDNTooltip {
            get {
                return m_ManagerDNTooltip;
            }
            set {
                m_ManagerDNTooltip = value;
                this.NotifyPropertyChanged(p => p.ManagerDNTooltip);
            }
        }

        private string m_UserSearchBaseTooltip;
        public string UserSearchBaseTooltip {
            get {
                return m_UserSearchBaseTooltip;
            }
            set {
                m_UserSearchBaseTooltip = value;
                this.NotifyPropertyChanged(p => p.UserSearchBaseTooltip);
            }
        }

        private string m_UserSearchFilterTooltip;
        public string UserSearchFilterTooltip {
            get {
                return m_UserSearchFilterTooltip;
            }
            set {
                m_UserSearchFilterTooltip = value;
                this.NotifyPropertyChanged(p => p.UserSearchFilterTooltip);
            }
        }

        private string m_UserAtrributeTooltip;
        public string UserAtrributeTooltip {
            get {
                return m_UserAtrributeTooltip;
            }
            set {
                m_UserAtrributeTooltip = value;
                this.NotifyPropertyChanged(p => p.UserAtrributeTooltip);
            }
        }

        private string m_AuthoritiesRoleAtrributeTooltip;
        public string AuthoritiesRoleAtrributeTooltip {
            get {
                return m_AuthoritiesRoleAtrributeTooltip;
            }
            set {
                m_AuthoritiesRoleAtrributeTooltip = value;
                this.NotifyPropertyChanged(p => p.AuthoritiesRoleAtrributeTooltip);
            }
        }

        private string m_AuthoritiesSearchFilterTooltip;
        public string AuthoritiesSearchFilterTooltip {
            get {
                return m_AuthoritiesSearchFilterTooltip;
            }
            set {
                m_AuthoritiesSearchFilterTooltip = value;
                this.NotifyPropertyChanged(p => p.AuthoritiesSearchFilterTooltip);
            }
        }

        private string m_AuthoritiesSearchBaseTooltip;
        public string AuthoritiesSearchBaseTooltip {
            get {
                return m_AuthoritiesSearchBaseTooltip;
            }
            set {
                m_AuthoritiesSearchBaseTooltip = value;
                this.NotifyPropertyChanged(p => p.AuthoritiesSearchBaseTooltip);
            }
        }

        private string m_GroupRoleAtrributeTooltip;
        public string GroupRoleAtrributeTooltip {
            get {
                return m_GroupRoleAtrributeTooltip;
            }
            set {
                m_GroupRoleAtrributeTooltip = value;
                this.NotifyPropertyChanged(p => p.GroupRoleAtrributeTooltip);
            }
        }

        private string m_GroupSearchFilterTooltip;
        public string GroupSearchFilterTooltip {
            get {
                return m_GroupSearchFilterTooltip;
            }
            set {
                m_GroupSearchFilterTooltip = value;
                this.NotifyPropertyChanged(p => p.GroupSearchFilterTooltip);
            }
        }

        private string m_GroupSearchBaseTooltip;
        public string GroupSearchBaseTooltip {
            get {
                return m_GroupSearchBaseTooltip;
            }
            set {
                m_GroupSearchBaseTooltip = value;
                this.NotifyPropertyChanged(p => p.GroupSearchBaseTooltip);
            }
        }
        #endregion
        #region User

        public string UserSearchFilter {
            get {
                return currentLDAP.UserSearchFilter;
            }
            set {
                // Trimmed like URL: surrounding spaces are dropped, and a null assignment throws
                // before the config changes.
                currentLDAP.UserSearchFilter = value.Trim();
                this.NotifyPropertyChanged(p => p.UserSearchFilter);
            }
        }

        public string UserSearchBase {
            get {
                return currentLDAP.UserSearchBase;
            }
            set {
                currentLDAP.UserSearchBase = value.Trim();
                this.NotifyPropertyChanged(p => p.UserSearchBase);
            }
        }

        public string UserAttribute {
            get {
                return currentLDAP.UserAttribute;
            }
            set {
                currentLDAP.UserAttribute = value.Trim();
                this.NotifyPropertyChanged(p => p.UserAttribute);
            }
        }

        public string ManagerDN {
            get {
                return currentLDAP.ManagerDN;
            }
            set {
                currentLDAP.ManagerDN = value.Trim();
                this.NotifyPropertyChanged(p => p.ManagerDN);
            }
        }

        /// <summary>
        /// Trimmed on write but not validated: the indexer rejects this name and CheckAll ignores
        /// it, so an empty value never disables Next.
        /// </summary>
        public string BaseDN {
            get {
                return currentLDAP.BaseDN;
            }
            set {
                currentLDAP.BaseDN = value.Trim();
                this.NotifyPropertyChanged(p => p.BaseDN);
            }
        }

        public string Password {
            get {
                return currentLDAP.Password;
            }
            set {
                // Trimming also applies here, so a password typed as " abc " is stored as "abc",
                // and a password made only of spaces becomes empty and is flagged by the
                // validator.
                currentLDAP.Password = value.Trim();
                this.NotifyPropertyChanged(p => p.Password);
            }
        }

        #endregion

        #region Authorities

        public string AuthoritiesSearchFilter {
            get {
                return currentLDAP.AuthoritiesSearchFilter;
            }
            set {
                // Trimmed before storing; a null assignment throws before the config is touched.
                currentLDAP.AuthoritiesSearchFilter = value.Trim();
                this.NotifyPropertyChanged(p => p.AuthoritiesSearchFilter);
            }
        }

        public string AuthoritiesSearchBase {
            get {
                return currentLDAP.AuthoritiesSearchBase;
            }
            set {
                currentLDAP.AuthoritiesSearchBase = value.Trim();
                this.NotifyPropertyChanged(p => p.AuthoritiesSearchBase);
            }
        }

        public string AuthoritiesRoleAtrribute {
            get {
                return currentLDAP.AuthoritiesRoleAtrribute;
            }
            set {
                currentLDAP.AuthoritiesRoleAtrribute = value.Trim();
                this.NotifyPropertyChanged(p => p.AuthoritiesRoleAtrribute);
            }
        }

        private List<string> authoritiesList;
        /// <summary>
        /// Kept locally, not in the config. Assigning a list sets AuthoritiesCount, which in turn
        /// sets AuthoritiesHeader, before this property's own notification fires. Example: three
        /// items give a count of 3 and the header "Authorities (3)"; null gives 0 and "Authorities
        /// (0)".
        /// </summary>
        public List<string> AuthoritiesList {
            get {
                return authoritiesList;
            }
            set {
                authoritiesList = value;
                // The count is taken once at assignment; adding to or removing from the same list
                // later leaves count and header unchanged until a list is assigned again.
                if (value != null)
                    AuthoritiesCount = value.Count;
                else
                    AuthoritiesCount = 0;
                this.NotifyPropertyChanged(p => p.AuthoritiesList);
            }
        }

        private bool authoritiesSuccess;
        /// <summary>
        /// Independent of AuthoritiesList: assigning the list does not change this flag or the
        /// error message, so each is set on its own.
        /// </summary>
        public bool AuthoritiesGetSuccess {
            get {
                return authoritiesSuccess;
            }
            set {
                authoritiesSuccess = value;
                this.NotifyPropertyChanged(p => p.AuthoritiesGetSuccess);
            }
        }

        private string authoritiesErrorMessage;
        public string AuthoritiesErrorMessage {
            get {
                return authoritiesErrorMessage;
            }
            set {
                authoritiesErrorMessage = value;
                this.NotifyPropertyChanged(p => p.AuthoritiesErrorMessage);
            }
        }

        private int authoritiesCount;
        public int AuthoritiesCount {
            get {
                return authoritiesCount;
            }
            set {
                authoritiesCount = value;
                // The header is rebuilt on every count change, so setting AuthoritiesCount
                // directly also updates it.
                AuthoritiesHeader = "Authorities (" + authoritiesCount + ")";
                this.NotifyPropertyChanged(p => p.AuthoritiesCount);
            }
        }

        private string authoritiesHeader;
        public string AuthoritiesHeader {
            get {
                return authoritiesHeader;
            }
            set {
                authoritiesHeader = value;
                this.NotifyPropertyChanged(p => p.AuthoritiesHeader);
            }
        }

        /// <summary>
        /// Read-only and taken from GroupRoleMap.RoleList on each get; no change notification is
        /// raised for it.
        /// </summary>
        public IList<string> RoleList {
            get {
                return GroupRoleMap.RoleList;
            }
        }
        #endregion
        #region Test

        private List<string> userList;
        /// <summary>
        /// Same pattern as AuthoritiesList: assignment sets UserCount, which sets UserHeader, e.g.
        /// five users give "Users (5)" and null gives "Users (0)". Later changes to the list's
        /// contents are not counted.
        /// </summary>
        public List<string> UserList {
            get {
                return userList;
            }
            set {
                userList = value;
                if (value != null)
                    UserCount = value.Count;
                else
                    UserCount = 0;
                this.NotifyPropertyChanged(p => p.UserList);
            }
        }

        private bool userSuccess;
        /// <summary>
        /// Set separately from UserList; assigning a list leaves this flag and UserErrorMessage
        /// unchanged.
        /// </summary>
        public bool UserGetSuccess {
            get {
                return userSuccess;
            }
            set {
                userSuccess = value;
                this.NotifyPropertyChanged(p => p.UserGetSuccess);
            }
        }

        private string userErrorMessage;
        public string UserErrorMessage {
            get {
                return userErrorMessage;
            }
            set {
                userErrorMessage = value;
                this.NotifyPropertyChanged(p => p.UserErrorMessage);
            }
        }

        private int userCount;
        public int UserCount {
            get {
                return userCount;
            }
            set {
                userCount = value;
                // Setting UserCount directly also rebuilds the header from the new number.
                UserHeader = "Users (" + userCount + ")";
                this.NotifyPropertyChanged(p => p.UserCount);
            }
        }

        private string userHeader;
        public string UserHeader {
            get {
                return userHeader;
            }
            set {
                userHeader = value;
                this.NotifyPropertyChanged(p => p.UserHeader);
            }
        }


        public string GroupSearchFilter {
            get {
                return currentLDAP.GroupSearchFilter;
            }
            set {
                // Unlike its neighbours this value is stored without trimming, so surrounding
                // spaces persist and a null assignment does not throw. The validator still flags a
                // null, empty or whitespace-only filter.
                currentLDAP.GroupSearchFilter = value;
                this.NotifyPropertyChanged(p => p.GroupSearchFilter);
            }
        }

        public string GroupSearchBase {
            get {
                return currentLDAP.GroupSearchBase;
            }
            set {
                // Trimmed before storing; a null assignment throws before the config changes.
                currentLDAP.GroupSearchBase = value.Trim();
                this.NotifyPropertyChanged(p => p.GroupSearchBase);
            }
        }

        public string GroupRoleAtrribute {
            get {
                return currentLDAP.GroupRoleAtrribute;
            }
            set {
                currentLDAP.GroupRoleAtrribute = value.Trim();
                this.NotifyPropertyChanged(p => p.GroupRoleAtrribute);
            }
        }

        public string GroupRolePrefix {
            get {
                return currentLDAP.GroupRolePrefix;
            }
            set {
                // Trimmed, so a prefix entered with a trailing space loses that space. A
                // whitespace-only prefix becomes empty, which the validator flags as missing.
                currentLDAP.GroupRolePrefix = value.Trim();
                this.NotifyPropertyChanged(p => p.GroupRolePrefix);
            }
        }

        public string GroupUserName {
            get {
                return currentLDAP.GroupUserName;
            }
            set {
                // Trimmed and required; CheckAll keeps Next disabled while this is blank.
                currentLDAP.GroupUserName = value.Trim();
                this.NotifyPropertyChanged(p => p.GroupUserName);
            }
        }

        public string GroupUserDN {
            get {
                return currentLDAP.GroupUserDN;
            }
            set {
                currentLDAP.GroupUserDN = value.Trim();
                this.NotifyPropertyChanged(p => p.GroupUserDN);
            }
        }

        private List<string> groupList;
        /// <summary>
        /// Same pattern as the other lists: assignment sets GroupCount and through it GroupHeader
        /// before this property notifies.
        /// </summary>
        public List<string> GroupList {
            get {
                return groupList;
            }
            set {
                groupList = value;
                if (value != null) {
                    // groupList already holds value here, so this reads the count of the list just
                    // assigned.
                    GroupCount = groupList.Count;
                }
                else {
                    GroupCount = 0;
                }
                this.NotifyPropertyChanged(p => p.GroupList);
            }
        }

        private bool groupSuccess;
        /// <summary>
        /// Set separately from GroupList; assigning a list leaves this flag and GroupErrorMessage
        /// unchanged.
        /// </summary>
        public bool GroupGetSuccess {
            get {
                return groupSuccess;
            }
            set {
                groupSuccess = value;
                this.NotifyPropertyChanged(p => p.GroupGetSuccess);
            }
        }

        private string groupErrorMessage;
        public string GroupErrorMessage {
            get {
                return groupErrorMessage;
            }
            set {
                groupErrorMessage = value;
                this.NotifyPropertyChanged(p => p.GroupErrorMessage);
            }
        }

        private int groupCount;
        public int GroupCount {
            get {
                return groupCount;
            }
            set {
                groupCount = value;
                // This header uses the word "Populator" rather than "Groups"; e.g. four entries
                // give "Populator (4)".
                GroupHeader = "Populator (" + groupCount + ")";
                this.NotifyPropertyChanged(p => p.GroupCount);
            }
        }

        private string groupHeader;
        public string GroupHeader {
            get {
                return groupHeader;
            }
            set {
                groupHeader = value;
                this.NotifyPropertyChanged(p => p.GroupHeader);
            }
        }

        /// <summary>
        /// Bound under a shorter name but stored in the config's GroupIsSubtree; not validated and
        /// not part of CheckAll.
        /// </summary>
        public bool IsSubtree {
            get {
                return currentLDAP.GroupIsSubtree;
            }
            set {
                currentLDAP.GroupIsSubtree = value;
                this.NotifyPropertyChanged(p => p.IsSubtree);
            }
        }

        /// <summary>
        /// Likewise stored in GroupIsConvertToUpper and passed through as given, without
        /// validation.
        /// </summary>
        public bool IsConvertToUpper {
            get {
                return currentLDAP.GroupIsConvertToUpper;
            }
            set {
                currentLDAP.GroupIsConvertToUpper = value;
                this.NotifyPropertyChanged(p => p.IsConvertToUpper);
            }
        }
        #endregion

    }
}
