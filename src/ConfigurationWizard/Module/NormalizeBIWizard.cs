/*
 * Holds the configuration wizard's single shared view model: it loads the NBI configuration XML
 * once, exposes its settings as change-notifying properties for WPF binding, validates bound
 * fields through IDataErrorInfo, and writes the result back. GetInstance builds the object lazily.
 * The private constructor loads the file, picks the database type, fills default catalog and user
 * names, probes IIS, and prepares the memory and web-server helpers, ending the process if loading
 * fails. Database settings flow through three lazily created DBConnect wrappers (Publish, NDW_User
 * and NDW_DBA), which the ConnectionType and CompanyName setters rebuild or rename. Before
 * installing, InitialInstall derives the service logon and DW names from the Publish connection
 * and calls SaveXml, which first copies Publish over both DW connections; CompareXMl reports
 * whether anything differs from the XML captured at load.
 */
namespace SOLDERA.NormalizeBI.ConfigurationWizard.Module
{
    using bms.Common;
    using bms.Common.Component;
    using bms.Common.Configuration;
    using bms.Common.Model;
    using bms.Common.Util;
    using SOLDERA.NormalizeBI.ConfigurationWizard.Classes;
    using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;
    using SOLDERA.NormalizeBI.Model;
    using SOLDERA.NormalizeBI.Setup;
    using SOLDERA.NormalizeBI.Setup.BLL;
    using IIS;
    using MarkupConverter;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;

    
    /// <summary>
    /// Implements IDataErrorInfo, so WPF bindings with validation call the string indexer for each
    /// bound property. The indexer also updates NextEnable as a side effect of every check.
    /// </summary>
    public class NormalizeBIWizard : PropertyChangedBase, IDataErrorInfo, INotifyPropertyChanged
    {
        /// <summary>
        /// The constructor creates this last, from the IIS site it chose. IISWebSite reads and
        /// writes through it, so it stays null until the constructor reaches that step.
        /// </summary>
        public WebServer WebServer;
        public NormalizeWebAccount NormalizeWebAccount;
        public MemoryModule Memory_Module;
        /// <summary>
        /// Authentication mode, LDAP settings and group-role maps as loaded, captured in the
        /// constructor before any edits. The last two are serialized to XML strings.
        /// </summary>
        public ApplicationAuth iniUserAuthentication;
        public string iniLDAPRoleList;
        public string iniLDAPConfig = "";
        public ValidationError ValidationError;

        /// <summary>
        /// Source for SetNormalizeServerInfo, which copies its database type, LDAP settings,
        /// Publish connection and role mapping into the configuration.
        /// </summary>
        public SecuritySetting SecuritySetting = new SecuritySetting();

        /// <summary>
        /// Read only by the constructor. When it is set before the first GetInstance call, the
        /// wizard loads this path; otherwise NBIConfigXML.Load chooses the file.
        /// </summary>
        public static string ConfigFile;

        public string VersionInfo = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        private List<string> adminGroups;
        public bool FirstTimeRunning;
        /// <summary>
        /// Field behind State. It is separate from the InstallState property, whose value lives in
        /// the configuration.
        /// </summary>
        private InstallState state = InstallState.Uninitialized;


        public NBIConfig CurrentNormalizeConfig;
        /// <summary>
        /// XML of the configuration taken in the constructor. CompareXMl compares the current XML
        /// against it.
        /// </summary>
        private string originalConfigXml;

        public NBIConfig LastNormalizeConfig = null;

        private List<string> webSiteList = new List<string>();
        bool m_IISExists = false;
        bool _isIISEnabled = false;
        /// <summary>
        /// Message from ValidateClass.ValidateNativeIIS. A non-blank value keeps IIS disabled.
        /// </summary>
        private string validateNativeIISstr = null;
        /// <summary>
        /// Copy of the DW connection that the DWSchemaPath setter takes just before the schema path
        /// changes.
        /// </summary>
        public DBConnectionBase LastDWConnect = null;
        /// <summary>
        /// Assigned from SecuritySetting in SetNormalizeServerInfo.
        /// </summary>
        public NDBDatabasetype DatabaseType { get; set; }
        string error;

        /// <summary>
        /// Cached wrappers for the NDW_User, NDW_DBA and Publish connections. The property getters
        /// create them on demand; the ConnectionType setter and SetNormalizeServerInfo replace
        /// them; the CompanyName setter reads publishDB directly.
        /// </summary>
        private DBConnect DWDB;
        private DBConnect DWDBADB;
        private DBConnect publishDB;

        public MyControls CurrentStep;


        #region Prop
        private string validateMessage = "";
        private bool overrideNDB = false;
        private bool scriptNeedWarning = false;
        private bool needShowLogPath = false;
        private bool showError = false;
        private string helpcontent = null;
        private string subTitle = null;
        private string dataTypeName = null;
        private bool isMappingChanged = false;
        private ListSteps steps;
        private bool needShowDataType = false;
        private bool validating = false;
        #endregion

        #region IDataErrorInfo  Members
        /// <summary>
        /// Object-level IDataErrorInfo error. It is only stored here; the indexer never assigns it.
        /// </summary>
        public string Error
        {
            get { return error; }
            set { error = value; }
        }

        /// <summary>
        /// Returns a localized message, or null when the value is acceptable. An unknown property
        /// name throws ArgumentException, so every property bound with validation must appear in
        /// this switch.
        /// </summary>
        public string this[string property]
        {
            get
            {
                string result = null;
                switch (property)
                {
                    case "WebSiteList":
                        if (WebSiteList == null || WebSiteList.Count < 1)
                        {
                            result = Common.GetValueFromXAML("IISwebsitelistisnull");
                        }
                        break;
                    // Defers to CheckLicensePath, which skips the check for a user-only install.
                    case "LicensePath":
                        result = CheckLicensePath();
                        break;
                    // The service user name and password are required only when the license
                    // includes Analyze.
                    case "ServiceUserName":
                        if (string.IsNullOrWhiteSpace(ServiceUserName) && CurrentNormalizeConfig.NBI.ContainAnalyzeLicense)
                        {
                            result = Common.GetValueFromXAML("NullWarning");
                        }
                        break;
                    case "ServicePassword":
                        if (string.IsNullOrWhiteSpace(ServicePassword) && CurrentNormalizeConfig.NBI.ContainAnalyzeLicense)
                        {
                            result = Common.GetValueFromXAML("uierr_LSccmPluginInfoStep_textBoxPwd_Validating_You_must_enter_password_");
                        }
                        break;
                    // The role and admin groups are required only for LDAP modes other than
                    // LdapWindows and Native. The role additionally requires the Analyze license.
                    // The mode is read from MyLDAP.currentLDAP.
                    case "ServiceUserRole":
                        if (MyLDAP.currentLDAP.UserAuthentication != ApplicationAuth.LdapWindows
                            && MyLDAP.currentLDAP.UserAuthentication != ApplicationAuth.Native
                            && string.IsNullOrWhiteSpace(ServiceUserRole)
                            && CurrentNormalizeConfig.NBI.ContainAnalyzeLicense)
                        {
                            result = Common.GetValueFromXAML("NullWarning");
                        }
                        break;
                    case "AdminGroups":
                        if (MyLDAP.currentLDAP.UserAuthentication != ApplicationAuth.LdapWindows
                            && MyLDAP.currentLDAP.UserAuthentication != ApplicationAuth.Native
                            && (AdminGroups == null || AdminGroups.Count < 1))
                        {
                            result = Resource.NormalizeBIWizard_this_Please_assign_at_least_one_LADP_group_to__Administrator__role_;
                        }
                        break;
                    // The confirmation is checked whatever the license or authentication mode.
                    case "ServicePasswordConfirm":
                        result = CheckPasswordConfirm();
                        break;
                    default:
                        throw new ArgumentException("Unrecognized property: " + property);
                }

                // Next is enabled only when this property has no message and CheckAll also returns
                // blank. Any message for this property disables Next, so the property validated
                // last decides the button state.
                if (string.IsNullOrWhiteSpace(result))
                {
                    if (string.IsNullOrWhiteSpace(CheckAll()))
                        NextEnable = true;
                    else
                    {
                        NextEnable = false;
                    }
                }
                else
                {
                    NextEnable = false;
                }
                return result;
            }
        }

        /// <summary>
        /// A blank confirmation gives the must-enter message. Otherwise, a value that differs from
        /// ServicePassword in any character, case included, gives the confirm message.
        /// </summary>
        private string CheckPasswordConfirm()
        {
            string result = null;
            if (string.IsNullOrWhiteSpace(ServicePasswordConfirm))
                result = Common.GetValueFromXAML("uierr_LSccmPluginInfoStep_textBoxPwd_Validating_You_must_enter_password_");
            else if (ServicePasswordConfirm != ServicePassword)
                result = Common.GetValueFromXAML("uimsg_LCreateDBSettingSA_textBoxConfirmPwd_Validating_Please_confire_your_password_");
            return result;
        }

        /// <summary>
        /// A user-only install needs no license file. The LicensePath setter stores an empty string
        /// for a path that does not exist, so the file-missing message appears only when a stored
        /// file has since been removed.
        /// </summary>
        private string CheckLicensePath()
        {
            if (CurrentNormalizeConfig.NBI.InstallWay == InstallWay.OnlyUser)
                return null;

            string result = null;
            if (string.IsNullOrWhiteSpace(LicensePath))
                result = Common.GetValueFromXAML("NullWarning");
            else if (!File.Exists(LicensePath))
                result = Common.GetValueFromXAML("filedoesnotexist");
            return result;
        }

        private string CheckAll()
        {
            string result = CheckLicensePath();
            if (string.IsNullOrWhiteSpace(result))
                return result;

            if (CurrentNormalizeConfig.NBI.ContainAnalyzeLicense)
            {
                if (string.IsNullOrWhiteSpace(ServiceUserName))
                    result = Common.GetValueFromXAML("NullWarning");
                if (string.IsNullOrWhiteSpace(result))
                    return result;
                if (string.IsNullOrWhiteSpace(ServiceUserRole))
                    result = Common.GetValueFromXAML("NullWarning");
                if (string.IsNullOrWhiteSpace(result))
                    return result;
                if (string.IsNullOrWhiteSpace(ServicePassword))
                    result = Common.GetValueFromXAML("uierr_LSccmPluginInfoStep_textBoxPwd_Validating_You_must_enter_password_");
            }
            if (string.IsNullOrWhiteSpace(result))
                return result;

            result = CheckPasswordConfirm();
            if (string.IsNullOrWhiteSpace(result))
                return result;
            return "";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Built on first read from the NDW_User connection in the configuration, then cached. The
        /// setter replaces the cached wrapper without touching the configuration.
        /// </summary>
        public DBConnect NormalizeDWDB
        {
            get
            {
                if (DWDB == null)
                {
                    DWDB = new DBConnect(CurrentNormalizeConfig.NBI.NDWUser_DBConnection, "NDW_User");
                    DWDB.Name = "NDW_User";
                    DWDB.IsDBAUser = false;
                }
                return DWDB;
            }
            set
            {
                DWDB = value;
            }
        }
        /// <summary>
        /// DBA-flagged wrapper for NDW_DBA, created on first read. It has no setter, so only the
        /// ConnectionType setter replaces it.
        /// </summary>
        public DBConnect NormalizeDWDBADB
        {
            get
            {
                if (DWDBADB == null)
                {
                    DWDBADB = new DBConnect(CurrentNormalizeConfig.NBI.NDWDBA_DBConnection, "NDW_DBA");
                    DWDBADB.Name = "NDW_DBA";
                    DWDBADB.IsDBAUser = true;
                }
                return DWDBADB;
            }
        }

        /// <summary>
        /// Same lazy pattern for Publish. SetNormalizeServerInfo assigns a new wrapper through the
        /// setter.
        /// </summary>
        public DBConnect PublishDB
        {
            get
            {
                if (publishDB == null)
                {
                    publishDB = new DBConnect(CurrentNormalizeConfig.NBI.Publish_DBConnection, "Publish");
                    publishDB.Name = "Publish";
                    publishDB.IsDBAUser = false;
                }
                return publishDB;
            }
            set
            {
                publishDB = value;
            }
        }

        public bms.Common.Model.InstallState State
        {
            get
            {
                return this.state;
            }

            set
            {
                state = value;
            }
        }

        /// <summary>
        /// The constructor fills this from IIS. The indexer reports a null or empty list.
        /// </summary>
        public List<string> WebSiteList
        {
            get
            {
                return this.webSiteList;
            }

            set
            {
                this.webSiteList = value;
                this.NotifyPropertyChanged(p => p.WebSiteList);
            }
        }

        /// <summary>
        /// Set only in the constructor, from IISServer.IsInstalled; there is no setter.
        /// </summary>
        public bool IISExists
        {
            get
            {
                return this.m_IISExists;
            }
        }

        public string ValidateNativeIISstr
        {
            get
            {
                return validateNativeIISstr;
            }

            set
            {
                this.validateNativeIISstr = value;
                this.NotifyPropertyChanged(p => p.ValidateNativeIISstr);
            }
        }

        public bool IsIISEnabled
        {
            get
            {
                return _isIISEnabled;
            }
            set
            {
                _isIISEnabled = value;
                this.NotifyPropertyChanged(p => p.IsIISEnabled);
            }
        }
        #endregion


        /// <summary>
        /// Backed directly by the configuration, so CurrentNormalizeConfig must already be loaded.
        /// </summary>
        public ApplicationAuth UserAuthentication
        {
            get
            {
                return CurrentNormalizeConfig.NBI.NBIApplication.UserAuthentication;
            }
            set
            {
                CurrentNormalizeConfig.NBI.NBIApplication.UserAuthentication = value;
                this.NotifyPropertyChanged(p => p.UserAuthentication);
            }
        }

        /// <summary>
        /// Required DW schema version as stored in the configuration; read-only.
        /// </summary>
        public String Request_DW_DB_Version
        {
            get
            {
                return this.CurrentNormalizeConfig.NBI.NormalizeDW_DB_Version;
            }
        }

        /// <summary>
        /// The type is read from the Publish connection, which therefore decides the type of all
        /// three connections.
        /// </summary>
        public ConnectionType ConnectionType
        {
            get
            {
                return this.CurrentNormalizeConfig.NBI.Publish_DBConnection.ConnectionType;
            }

            // Connections are rebuilt only when the type actually changes. Setting the current
            // type again only refreshes DataTypeName and raises the notification.
            set
            {
                if (this.CurrentNormalizeConfig.NBI.Publish_DBConnection.ConnectionType != value)
                {
                    // SQL Server: new empty Publish and NDW_User connections, CompanyName set to
                    // Analyze, and an NDW_DBA connection whose catalog is Master and whose wrapper
                    // is flagged as DBA.
                    if (value == ConnectionType.SQLServer)
                    {
                        CurrentNormalizeConfig.NBI.Publish_DBConnection = new DBConnectionSQLServer();
                        publishDB = new DBConnect(CurrentNormalizeConfig.NBI.Publish_DBConnection, "Publish");
                        CurrentNormalizeConfig.NBI.NDWUser_DBConnection = new DBConnectionSQLServer();
                        // The DW wrapper is rebuilt only when the new connection's catalog is
                        // blank; otherwise the previous DWDB wrapper stays.
                        if (string.IsNullOrWhiteSpace(((DBConnectionSQLServer)CurrentNormalizeConfig.NBI.NDWUser_DBConnection).Catalog))
                            DWDB = new DBConnect(CurrentNormalizeConfig.NBI.NDWUser_DBConnection, "NDW_User");
                        // Setting CompanyName here also derives the DW catalog and user names, so
                        // it has to run after publishDB and the new DW wrapper exist. Its setter
                        // reads publishDB directly.
                        CompanyName = "Analyze";

                        CurrentNormalizeConfig.NBI.NDWDBA_DBConnection = new DBConnectionSQLServer();
                        ((DBConnectionSQLServer)CurrentNormalizeConfig.NBI.NDWDBA_DBConnection).Catalog = "Master";
                        DWDBADB = new DBConnect(CurrentNormalizeConfig.NBI.NDWDBA_DBConnection, "NDW_DBA");
                        DWDBADB.IsDBAUser = true;
                    }
                    else
                    {
                        // Oracle: fresh Oracle connections for NDW_DBA, Publish and NDW_User, each
                        // wrapped in a new DBConnect. The DBA wrapper takes its port from its new
                        // Oracle connection.
                        CurrentNormalizeConfig.NBI.NDWDBA_DBConnection = new DBConnectionOracle();
                        DWDBADB = new DBConnect(CurrentNormalizeConfig.NBI.NDWDBA_DBConnection, "NDW_DBA");
                        NormalizeDWDBADB.IsDBAUser = true;
                        NormalizeDWDBADB.Port = ((DBConnectionOracle)NormalizeDWDBADB.CurrentDB).Port;

                        CurrentNormalizeConfig.NBI.Publish_DBConnection = new DBConnectionOracle();
                        PublishDB.CurrentDB = CurrentNormalizeConfig.NBI.Publish_DBConnection;
                        PublishDB.IsDBAUser = false;
                        publishDB = new DBConnect(CurrentNormalizeConfig.NBI.Publish_DBConnection, "Publish");


                        CurrentNormalizeConfig.NBI.NDWUser_DBConnection = new DBConnectionOracle();
                        NormalizeDWDB.CurrentDB = CurrentNormalizeConfig.NBI.NDWUser_DBConnection;
                        NormalizeDWDB.IsDBAUser = false;
                        DWDB = new DBConnect(CurrentNormalizeConfig.NBI.NDWUser_DBConnection, "NDW_User");
                    }

                }
                // The display name follows the requested type every time the setter runs, whether
                // or not the connections were rebuilt.
                if (value == ConnectionType.SQLServer)
                {
                    DataTypeName = "MS SQL Server";
                }
                else
                {
                    DataTypeName = "Oracle";
                }
                // The type is written last, after the new connection objects are in place, so the
                // getter reports the requested type.
                CurrentNormalizeConfig.NBI.Publish_DBConnection.ConnectionType = value;
                this.NotifyPropertyChanged(p => p.ConnectionType);
            }
        }

        public string DWSchemaPath
        {
            get
            {
                return this.CurrentNormalizeConfig.NBI.DWSchemaPath;
            }
            set
            {
                try
                {
                    // Before a different path is stored, the current DW connection is copied into
                    // LastDWConnect. The copy is an XML round trip typed by the connection kind.
                    // Any failure is ignored, including a null GetInstance result while the
                    // constructor runs, and the path is stored anyway.
                    if (this.CurrentNormalizeConfig.NBI.DWSchemaPath != value)
                    {
                        if (GetInstance().NormalizeDWDB.CurrentDB.ConnectionType == ConnectionType.SQLServer)
                            GetInstance().LastDWConnect = SerializeHelper.DeSerilizeObjectByXMLString<DBConnectionSQLServer>(SerializeHelper.SerilizeObject(GetInstance().NormalizeDWDB.CurrentDB));
                        else
                        {
                            GetInstance().LastDWConnect = SerializeHelper.DeSerilizeObjectByXMLString<DBConnectionOracle>(SerializeHelper.SerilizeObject(GetInstance().NormalizeDWDB.CurrentDB));
                        }
                    }
                }
                catch
                {
                }

                this.CurrentNormalizeConfig.NBI.DWSchemaPath = value;
                this.NotifyPropertyChanged(p => p.DWSchemaPath);
            }
        }

        public bool UsigExistingPublishObject
        {
            get
            {
                return this.CurrentNormalizeConfig.NBI.UsingExistingPublishObject;
            }
            set
            {
                this.CurrentNormalizeConfig.NBI.UsingExistingPublishObject = value;
                
                this.NotifyPropertyChanged(p => p.UsigExistingPublishObject);
            }
        }
        
   

        /// <summary>
        /// Writes only the configuration; IISWebSite below also updates WebServer.
        /// </summary>
        public string IISWEBSITE
        {
            get
            {
                return this.CurrentNormalizeConfig.NBI.IISWebSite;
            }
            set
            {
                this.CurrentNormalizeConfig.NBI.IISWebSite = value;
                this.NotifyPropertyChanged(p => p.IISWEBSITE);
            }
        }

        private DWDBWay dwDatabaseWay = DWDBWay.New;
        public DWDBWay DWDatabaseWay
        {
            get
            {
                return this.dwDatabaseWay;
            }
            set
            {
                this.dwDatabaseWay = value;
                // The stored NormalizeDW text is not the same as the enum name: New is stored as
                // "Create", Existing as "Exists" and GenerateScripte as "Generate". The
                // constructor reads it back, so change both places together.
                switch (value)
                {
                    case DWDBWay.New:
                        CurrentNormalizeConfig.NBI.NormalizeDW = "Create";
                        break;
                    case DWDBWay.Existing:
                        CurrentNormalizeConfig.NBI.NormalizeDW = "Exists";
                        break;
                    case DWDBWay.GenerateScripte:
                        CurrentNormalizeConfig.NBI.NormalizeDW = "Generate";
                        break;
                }

                this.NotifyPropertyChanged(p => p.DWDatabaseWay);
            }
        }


		#region CommonUI
        public bool NeedShowDataType
        {
            get
            {
                return this.needShowDataType;
            }

            set
            {
                this.needShowDataType = value;
                this.NotifyPropertyChanged(p => p.NeedShowDataType);
            }
        }

        public bool Validating
        {
            get
            {
                return this.validating;
            }

            set
            {
                this.validating = value;
                this.NotifyPropertyChanged(p => p.Validating);
            }
        }
        /// <summary>
        /// Public field. Writing it directly skips the change notification that NextEnable raises.
        /// </summary>
        public bool nextEnable = true;
        public bool NextEnable
        {
            get
            {

                return this.nextEnable;

            }

            set
            {
                nextEnable = value;

                this.NotifyPropertyChanged(p => p.NextEnable);
            }
        }

        public string ValidateMessage
        {
            get
            {

                return this.validateMessage;

            }

            set
            {
                validateMessage = value;
             
                // ShowError follows the text. A blank message, or one containing "success" in any
                // case, hides it: "Validation Successful" gives false and "Connection failed"
                // gives true.
                if (string.IsNullOrWhiteSpace(value) || value.ToLower().IndexOf("success") > -1)
                ShowError = false;
                else
                {
                    ShowError = true;
                }
                this.NotifyPropertyChanged(p => p.ValidateMessage);
            }
        }
        private int refreshing = 0;
        public int Refreshing
        {
            get
            {

                return this.refreshing;

            }

            set
            {
                refreshing = value;
                this.NotifyPropertyChanged(p => p.Refreshing);
            }
        }
        private bool validateresult = false;
        public bool ValidateResult
        {
            get
            {

                return this.validateresult;

            }

            set
            {
                validateresult = value;
                this.NotifyPropertyChanged(p => p.ValidateResult);
            }
        }
        private bool showBusy = false;
        public bool ShowBusy
        {
            get
            {

                return this.showBusy;

            }

            set
            {
                showBusy = value;

                this.NotifyPropertyChanged(p => p.ShowBusy);
            }
        }

 

        public bool OverrideNDB
        {
            get
            {

                return this.overrideNDB;

            }

            set
            {
                overrideNDB = value;

                this.NotifyPropertyChanged(p => p.OverrideNDB);
            }
        }

        public bool ScriptNeedWarning
        {
            get
            {

                return this.scriptNeedWarning;

            }

            set
            {
                scriptNeedWarning = value;

                this.NotifyPropertyChanged(p => p.ScriptNeedWarning);
            }
        }

        public bool NeedShowLogPath
        {
            get
            {

                return this.needShowLogPath;

            }

            set
            {
                needShowLogPath = value;

                this.NotifyPropertyChanged(p => p.NeedShowLogPath);
            }
        }

        public bool ShowError
        {
            get
            {

                return this.showError;

            }

            set
            {
                showError = value;

                this.NotifyPropertyChanged(p => p.ShowError);
            }
        }
        public string HelpContent
        {
            get
            {

                return this.helpcontent;
            }

            set
            {
                // Removes a space right after "p>", then converts the HTML to XAML. The getter
                // therefore returns XAML, not the HTML that was assigned.
                helpcontent = HtmlToXamlConverter.ConvertHtmlToXaml(value.Replace("p> ", "p>"), true);

                this.NotifyPropertyChanged(p => p.HelpContent);
            }
        }

        public string SubTitle
        {
            get
            {

                return this.subTitle;

            }

            set
            {
                subTitle = value;

                this.NotifyPropertyChanged(p => p.SubTitle);
            }
        }

        public string DataTypeName
        {
            get
            {

                return this.dataTypeName;

            }

            set
            {
                dataTypeName = value;

                this.NotifyPropertyChanged(p => p.DataTypeName);
            }
        }

        public bool IsMappingChanged
        {
            get
            {

                return this.isMappingChanged;

            }

            set
            {
                isMappingChanged = value;

                this.NotifyPropertyChanged(p => p.IsMappingChanged);
            }
        }

        /// <summary>
        /// Stored in UserConsoleInstallState. With the Analyze license, the setter also writes the
        /// same value to AnalyzeInstallState; the getter reads only the user-console state.
        /// </summary>
        public InstallState InstallState
        {
            get
            {

                return CurrentNormalizeConfig.NBI.UserConsoleInstallState;
            }

            set
            {
                CurrentNormalizeConfig.NBI.UserConsoleInstallState = value;
                if (CurrentNormalizeConfig.NBI.ContainAnalyzeLicense)
                {
                    CurrentNormalizeConfig.NBI.AnalyzeInstallState = value;
                }
                this.NotifyPropertyChanged(p => p.InstallState);

            }
        }

        public ListSteps Steps
        {
            get
            {

                // Created empty on first read.
                if (steps == null)
                {
                    steps = new ListSteps();
                }
                return steps;
            }

            set
            {
                steps = value;
            }
        }

        #endregion CommonUI


		#region Install

        private bool installing = false;
        public bool Installing
        {
            get
            {

                return this.installing;

            }

            set
            {
                installing = value;
                this.NotifyPropertyChanged(p => p.Installing);
            }
        }

        public SOLDERA.NormalizeBI.Setup.BLL.InstallNormalizeBI installNormalizeBi;

        public bool InstallerIsCanceled;

        private string installMessage = "";
        public string InstallMessage
        {
            get
            {

                return this.installMessage;

            }

            set
            {
                installMessage = value;

                this.NotifyPropertyChanged(p => p.InstallMessage);
            }
        }
        #endregion

        #region Analytics
        public string LicensePath
        {
            get
            {

                return this.CurrentNormalizeConfig.NBI.LicensePath;

            }
            set
            {
                // A path to a file that does not exist is stored as an empty string. That makes
                // RegistEnable false and makes CheckLicensePath report the null warning.
                if (File.Exists(value))
                    CurrentNormalizeConfig.NBI.LicensePath = value;
                else
                {
                    CurrentNormalizeConfig.NBI.LicensePath = "";
                }
                this.NotifyPropertyChanged(p => p.LicensePath);
                this.NotifyPropertyChanged(p => p.RegistEnable);
            }
        }


        /// <summary>
        /// Holds the status and dates behind the bound license properties. RegisterLicense updates
        /// it through their setters.
        /// </summary>
        private PentahoLicense currentLicense = new PentahoLicense();
        public LicenseStatus LicenseState
        {
            get
            {

                return this.currentLicense.Status;

            }

            set
            {
                // Also records the current LicensePath in LastSucceedPath, whatever the new status
                // is. RegistEnable compares against that path.
                currentLicense.Status = value;
                LastSucceedPath = LicensePath;
                this.NotifyPropertyChanged(p => p.LicenseState);
                this.NotifyPropertyChanged(p => p.RegistEnable);
                this.NotifyPropertyChanged(p => p.LicenseStateString);
            }
        }

        /// <summary>
        /// Static, so the value is shared across instances. The constructor sets it when the loaded
        /// license is already Active.
        /// </summary>
        public static string LastSucceedPath = "";
        public string LicenseStateString
        {
            get
            {
                // Any status other than the four listed gives an empty string.
                switch (this.currentLicense.Status)
                {
                    case LicenseStatus.Active:
                        return "Active";
                    case LicenseStatus.NotRegistered:
                        return "Not registered";
                    case LicenseStatus.InvalidLicense:
                        return "Invalid License";
                    case LicenseStatus.Expired:
                        return "Expired";
                }
                return "";
            }
        }


        public string LicenseBeginTime
        {
            get
            {

                return this.currentLicense.Begin;

            }

            set
            {
                currentLicense.Begin = value;

                this.NotifyPropertyChanged(p => p.LicenseBeginTime);
            }
        }

        public string LicenseExpiration
        {
            get
            {

                return this.currentLicense.Expiration;

            }

            set
            {
                currentLicense.Expiration = value;

                this.NotifyPropertyChanged(p => p.LicenseExpiration);
            }
        }

        /// <summary>
        /// False for a blank or missing file. True for any status other than Active. When Active,
        /// true only if the path differs from LastSucceedPath: Active with LastSucceedPath a.lic
        /// and LicensePath b.lic gives true, while the same path for both gives false.
        /// </summary>
        public bool RegistEnable
        {
            get
            {
                if (string.IsNullOrWhiteSpace(LicensePath))
                    return false;
                if (File.Exists(LicensePath))
                {
                    if (LicenseState == LicenseStatus.Active)
                    {
                        if (LastSucceedPath == LicensePath)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                        return true;
                }
                else
                    return false;
            }
            // The assigned value is ignored. Setting it only raises the notification, so bindings
            // read the getter again.
            set
            {                
                this.NotifyPropertyChanged(p => p.RegistEnable);
            }


        }
        #endregion Analytics

        #region Services
        public string ServiceUserName
        {
            get
            { 
                // Returns DOMAIN\name when a domain is stored, otherwise the bare name.
                if (string.IsNullOrWhiteSpace(CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserDomain))
                {
                    return CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserName;
                }
                else
                    return string.Format(@"{0}\{1}", CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserDomain, CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserName);
            }

            set
            {
                // Splits on backslash. "CORP\svc" gives domain CORP and name svc, and "A\B\C"
                // gives domain A and name "B\C". A leading backslash, as in "\svc", leaves the
                // domain empty and keeps the whole input, backslash included, as the name.
                if (value.Contains(@"\"))
                {
                                       
                    string[] strs = value.Split('\\');
                    CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserDomain = strs[0];
                    if (strs[0] == "")
                    {
                        CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserName = value;
                    }
                    else
                    {
                        CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserName = value.Substring(value.IndexOf("\\") + 1);
                    }
                }
                else
                {
                    CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserDomain = "";
                    CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserName = value;
                }

                // With LdapWindows both parts are upper-cased after the split, so "corp\svc" reads
                // back as CORP\SVC.
                if (UserAuthentication == ApplicationAuth.LdapWindows)
                {
                    CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserDomain = CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserDomain.ToUpper();
                    CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserName = CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserName.ToUpper();
                }
                this.NotifyPropertyChanged(p => p.ServiceUserName);
            }

            
        }

        /// <summary>
        /// Keeps WebServer and the configuration in step. It needs WebServer, which the constructor
        /// creates last.
        /// </summary>
        public string IISWebSite
        {
            get
            {

                return WebServer.IISWebSite;
            }

            set
            {
                WebServer.IISWebSite = value;
                CurrentNormalizeConfig.NBI.IISWebSite = value;
                this.NotifyPropertyChanged(p => p.IISWebSite);
            }
        }

        public string ServiceUserRole
        {
            get
            {

                return CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserRole;

            }

            set
            {
                CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserRole = value;
                this.NotifyPropertyChanged(p => p.ServiceUserRole);
            }
        }

        public string ServicePassword
        {
            get
            {
                return CurrentNormalizeConfig.NBI.NBIApplication.ServicePassword;

            }

            set
            {
                CurrentNormalizeConfig.NBI.NBIApplication.ServicePassword = value;
                this.NotifyPropertyChanged(p => p.ServicePassword);
            }
        }

        private string servicePasswordConfirm;
        public string ServicePasswordConfirm
        {
            get
            {

                return this.servicePasswordConfirm;

            }

            set
            {
                servicePasswordConfirm = value;

                this.NotifyPropertyChanged(p => p.ServicePasswordConfirm);
            }
        }



        public List<string> AdminGroups
        {
            get
            {
                // With two or more groups, returns a new sorted list, so changes to it do not
                // reach the stored list. With zero or one group, it returns the stored list
                // itself, which may be null.
                if (adminGroups != null && adminGroups.Count > 1)
                {
                    return adminGroups.OrderBy(p => p).ToList();
                }
                else return adminGroups;
            }
            set
            {
                adminGroups = value;

                this.NotifyPropertyChanged(p => p.AdminGroups);
            }
        }
        #endregion Services

        #region LdapSetting

        private LDAP myLDAP;
        public LDAP MyLDAP
        {
            // Created on first read from the LDAP settings in the configuration.
            // SetNormalizeServerInfo later replaces its currentLDAP, and both the indexer and
            // SetAccountDN branch on that value.
            get
            {
                if (myLDAP==null)
                {                  
                    myLDAP = new LDAP(CurrentNormalizeConfig.NBI.NBIApplication.LDAP);                     
                }
                return myLDAP;
            }
        }



        private ListLDAPRoleItems ldapRoleItems;
        public ListLDAPRoleItems LDAPRoleItems
        {
            get
            {
                // Each read builds a new ListLDAPRoleItems and stores it in the field, so the next
                // read does not return a value assigned through the setter.
                ldapRoleItems = new ListLDAPRoleItems();

                return ldapRoleItems;
            }

            set
            {
                ldapRoleItems = value;
            }
        }

		private IList<GroupRoleMap> groupRoleMaps = new List<GroupRoleMap>();
		public IList<GroupRoleMap> GroupRoleMaps
		{
			get
			{
				return this.groupRoleMaps;
			}

			set
			{
				this.groupRoleMaps = value;
			}
		}

        #endregion

        public List<string> Groups;

        private string companyName = "";
        public string CompanyName
        {
            get
            {
                return this.companyName;
            }

            set
            {
                // Names are derived only for a non-blank value that differs from the current one.
                // A blank or unchanged value is simply stored.
                if (!string.IsNullOrWhiteSpace(value) && companyName != value)
                {
                    int i;
                    // The DW catalog follows the company name only while it is blank or still the
                    // default from the previous name. For example, old company ACME with catalog
                    // ACME_DW and new company BETA gives BETA_DW. If the Publish catalog already
                    // uses BETA_DW, the result is BETA_DW0, then BETA_DW1, and so on.
                    if (NormalizeDWDB.ConnectionType == ConnectionType.SQLServer && (string.IsNullOrWhiteSpace(NormalizeDWDB.Catalog) || NormalizeDWDB.Catalog == companyName + "_DW"))
                    {
                        NormalizeDWDB.Catalog = value + "_DW";
                        i = 0;
                        while (NormalizeDWDB.Catalog == publishDB.Catalog)
                        {
                            NormalizeDWDB.Catalog = value + "_DW" + i.ToString();
                            i++;
                        }
                    }
                    // The DW user follows the same rule and avoids the Publish user with the same
                    // numeric suffix. It applies only for Oracle, or for SQL Server logins that do
                    // not use Windows authentication.
                    if (string.IsNullOrWhiteSpace(NormalizeDWDB.User) || NormalizeDWDB.User == companyName + "_DW")
                    {
                        if (publishDB.ConnectionType == ConnectionType.Oracle || (publishDB.ConnectionType == ConnectionType.SQLServer && !((DBConnectionSQLServer)PublishDB.CurrentDB).WindowsAuthentication))
                        {
                            NormalizeDWDB.User = value + "_DW";
                            i = 0;
                            while (NormalizeDWDB.User == publishDB.User)
                            {
                                NormalizeDWDB.User = value + "_DW" + i.ToString();
                                i++;
                            }
                        }
                    }
                }
                // The stored name changes only after the derivation, because the checks above
                // compare against the previous name.
                this.companyName = value;
                this.NotifyPropertyChanged(p => p.CompanyName);
            }
        }

        public ExistingSchemaType UseExistingSchema
        {
            get
            {
                return this.CurrentNormalizeConfig.NBI.UseExistingSchema;
            }

            set
            {
                this.CurrentNormalizeConfig.NBI.UseExistingSchema = value;
                this.NotifyPropertyChanged(p => p.UseExistingSchema);
            }
        }
		
        #region Common Method

        /// <summary>
        /// Delegates to SerializeHelper and passes any exception on to the caller.
        /// </summary>
        public string SerilizeObject(object obj)
        {
            try
            {
                return SerializeHelper.SerilizeObject(obj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

       
        private void SetServiceLoginAccount()
        {
            try
            {
                // The logon is cleared first. It stays empty unless Publish uses SQL Server with
                // Windows authentication, in which case the connect-as account and password are
                // copied.
                CurrentNormalizeConfig.NBI.Service.LogonName = "";
                CurrentNormalizeConfig.NBI.Service.LogonPassword = "";
                if (PublishDB.ConnectionType == ConnectionType.SQLServer && ((DBConnectionSQLServer)PublishDB.CurrentDB).WindowsAuthentication)
                {
                    string logonName = ((DBConnectionSQLServer)PublishDB.CurrentDB).ConnectAsUser;
                    // A localhost account is rewritten to the dot form, matched
                    // case-insensitively: "localhost\svc" becomes ".\svc".
                    if (!string.IsNullOrWhiteSpace(logonName) && logonName.Trim().ToUpper().StartsWith("LOCALHOST\\"))
                    {
                        logonName = logonName.Substring(logonName.IndexOf("\\"));
                        logonName = "." + logonName;
                    }
                    string logonPassword = ((DBConnectionSQLServer)PublishDB.CurrentDB).ConnectAsPassword;
                    CurrentNormalizeConfig.NBI.Service.LogonName = logonName;
                    CurrentNormalizeConfig.NBI.Service.LogonPassword = logonPassword;


                }
                SOLDERALog.SOLDERALogger.SETUP.InfoFormat("Service login user is {0}", CurrentNormalizeConfig.NBI.Service.LogonName);
            }
            catch (Exception ex)
            {
                // Failures are only logged as warnings, so InitialInstall continues with whatever
                // logon was set before the failure.
                SOLDERALog.SOLDERALogger.SETUP.Warn(ex);
            }
        }
        public delegate void isSucceedDelegate(bool isSuccess);

        private void SetDW()
        {

            try
            {
                if (PublishDB.ConnectionType == ConnectionType.SQLServer)
                {
                    // The company name is the part of the Publish catalog (SQL Server) or user
                    // (Oracle) before the first underscore, for example "acme_PUBLISH" gives
                    // "ACME". With no underscore it is blank, and "Analyze" is used below.
                    CompanyName = PublishDB.Catalog.Substring(0, Math.Max(0, PublishDB.Catalog.IndexOf('_'))).Trim().ToUpper();
                }
                else
                {
                    // Each CompanyName assignment runs the setter's catalog and user derivation. A
                    // blank name skips the derivation, so the Analyze fallback below is what
                    // derives the names in that case.
                    CompanyName = PublishDB.User.Substring(0, Math.Max(0, PublishDB.User.IndexOf('_'))).Trim().ToUpper();
                }
                if (string.IsNullOrWhiteSpace(CompanyName))
                {
                    CompanyName = "Analyze";
                }

                // After the company name, the DW way is set to Existing. Through the setter this
                // also writes "Exists" to NormalizeDW.
                DWDatabaseWay = DWDBWay.Existing;

                SOLDERALog.SOLDERALogger.SETUP.Debug(string.Format(Resource.Authentication_SetProperty_Create_DW_Database_Way__0_, DWDatabaseWay.ToString()));
            }
            catch (Exception ex)
            {
                SOLDERALog.SOLDERALogger.SETUP.Warn(ex);
            }
        }

        /// <summary>
        /// Logon first, then DW names. Neither step throws, because both log and swallow their
        /// errors.
        /// </summary>
        private void SetProperties()
        {
            SetServiceLoginAccount();
            SetDW();
        }

        /// <summary>
        /// Derives settings and saves the configuration. Then it puts the UI into its validating
        /// state with Next disabled, and resets every existing step to InProgress with an empty
        /// message.
        /// </summary>
        public void InitialInstall()
        {
            SetProperties();
            // SaveXml copies the Publish connection over both DW connections before writing, so
            // earlier edits to the DW connections do not survive this save.
            GetInstance().SaveXml();

            Validating = true;
            NextEnable = false;
            if (steps != null && steps.Count > 0)
            {
                foreach (ExcuteStep step in this.Steps)
                {
                    step.RunningMessage = "";
                    step.State = WorkState.InProgress;
                }
            }
            
            // LdapAD keeps a refresh interval of 1 or more and replaces anything below 1 with
            // 3600; every other mode gets 0. This runs after SaveXml, so the file written above
            // still holds the earlier value.
            if(UserAuthentication == bms.Common.Model.ApplicationAuth.LdapAD)
            {
                int minRefreshInterval = 1;
                if(CurrentNormalizeConfig.NBI.NBIApplication.RefreshInterval < minRefreshInterval) CurrentNormalizeConfig.NBI.NBIApplication.RefreshInterval = 3600;
            }
            else
                CurrentNormalizeConfig.NBI.NBIApplication.RefreshInterval = 0;
        }

        #endregion

        /// <summary>
        /// Single instance returned by GetInstance.
        /// </summary>
        private static NormalizeBIWizard _instance = null;
        /// <summary>
        /// Makes NDW_User and NDW_DBA separate copies of Publish. Each is serialized to XML and
        /// read back as the type that matches Publish, both in the named properties and in the
        /// DBConnections entries, and the copies are then renamed. The cached DWDB and DWDBADB
        /// wrappers are not rebuilt here.
        /// </summary>
        private void CopyValue4DW()
        {
            if (CurrentNormalizeConfig.NBI.Publish_DBConnection.ConnectionType == ConnectionType.SQLServer)
            {
                CurrentNormalizeConfig.NBI.NDWUser_DBConnection = SerializeHelper.DeSerilizeObjectByXMLString<DBConnectionSQLServer>(SerializeHelper.SerilizeObject(CurrentNormalizeConfig.NBI.Publish_DBConnection));
                CurrentNormalizeConfig.NBI.DBConnections["NDW_User"] = SerializeHelper.DeSerilizeObjectByXMLString<DBConnectionSQLServer>(SerializeHelper.SerilizeObject(CurrentNormalizeConfig.NBI.DBConnections["Publish"]));

                CurrentNormalizeConfig.NBI.NDWDBA_DBConnection = SerializeHelper.DeSerilizeObjectByXMLString<DBConnectionSQLServer>(SerializeHelper.SerilizeObject(CurrentNormalizeConfig.NBI.Publish_DBConnection));
                CurrentNormalizeConfig.NBI.DBConnections["NDW_DBA"] = SerializeHelper.DeSerilizeObjectByXMLString<DBConnectionSQLServer>(SerializeHelper.SerilizeObject(CurrentNormalizeConfig.NBI.DBConnections["Publish"]));

            }
            else
            {
                CurrentNormalizeConfig.NBI.NDWUser_DBConnection = SerializeHelper.DeSerilizeObjectByXMLString<DBConnectionOracle>(SerializeHelper.SerilizeObject(CurrentNormalizeConfig.NBI.Publish_DBConnection));
                CurrentNormalizeConfig.NBI.DBConnections["NDW_User"] = SerializeHelper.DeSerilizeObjectByXMLString<DBConnectionOracle>(SerializeHelper.SerilizeObject(CurrentNormalizeConfig.NBI.DBConnections["Publish"]));

                CurrentNormalizeConfig.NBI.NDWDBA_DBConnection = SerializeHelper.DeSerilizeObjectByXMLString<DBConnectionOracle>(SerializeHelper.SerilizeObject(CurrentNormalizeConfig.NBI.Publish_DBConnection));
                CurrentNormalizeConfig.NBI.DBConnections["NDW_DBA"] = SerializeHelper.DeSerilizeObjectByXMLString<DBConnectionOracle>(SerializeHelper.SerilizeObject(CurrentNormalizeConfig.NBI.DBConnections["Publish"]));
            }

            CurrentNormalizeConfig.NBI.NDWUser_DBConnection.Name = "NDW_User";
            CurrentNormalizeConfig.NBI.DBConnections["NDW_User"].Name = "NDW_User";
            CurrentNormalizeConfig.NBI.NDWDBA_DBConnection.Name = "NDW_DBA";
            CurrentNormalizeConfig.NBI.DBConnections["NDW_DBA"].Name = "NDW_DBA";
        }


        /// <summary>
        /// Runs only through GetInstance. HasRunning.IsInitializing stays set for the whole body,
        /// so a GetInstance call made meanwhile, for example from the DWSchemaPath setter, returns
        /// null instead of building a second instance.
        /// </summary>
        private NormalizeBIWizard()
        {
            try
            {

                HasRunning.IsInitializing = true;
                SOLDERALog.SOLDERALogger.SETUP.Info(Resource.NormalizeBIWizard_NormalizeBIWizard_start_to_load_config_);

                if (string.IsNullOrWhiteSpace(ConfigFile))
                    CurrentNormalizeConfig = NBIConfigXML.Load();
                else
                {
                    CurrentNormalizeConfig = NBIConfigXML.LoadXml(ConfigFile);
                }

                // A missing Account4Security section is replaced with an empty one before
                // NormalizeWebAccount is built from it.
                if (CurrentNormalizeConfig.NBI.Account4Security == null)
                    CurrentNormalizeConfig.NBI.Account4Security = new SOLDERA.NormalizeBI.Model.Account4Security();


                NormalizeWebAccount = new NormalizeWebAccount(CurrentNormalizeConfig.NBI.Account4Security);







                // The DatabaseType text decides the type: "oracle", in any case and with
                // surrounding spaces, gives Oracle; anything else gives SQL Server. The
                // ConnectionType setter rebuilds the connections only when the loaded Publish
                // connection has the other type.
                if (CurrentNormalizeConfig.NBI.DatabaseType.Trim().ToUpper() == "ORACLE")
                {
                    this.ConnectionType = ConnectionType.Oracle;
                }
                else
                {
                    this.ConnectionType = ConnectionType.SQLServer;
                }


                // An already active license marks its path as registered, so RegistEnable starts
                // out false for that path.
                if (LicenseState == LicenseStatus.Active)
                {
                    LastSucceedPath = LicensePath;

                }
                iniUserAuthentication = CurrentNormalizeConfig.NBI.NBIApplication.UserAuthentication;
                iniLDAPConfig = SerilizeObject(CurrentNormalizeConfig.NBI.NBIApplication.LDAP);
                iniLDAPRoleList = SerilizeObject(CurrentNormalizeConfig.NBI.NBIApplication.GroupRoleMaps);




                // Sets the display name from the Publish type that the setter just wrote.
                if (CurrentNormalizeConfig.NBI.Publish_DBConnection.ConnectionType == ConnectionType.SQLServer)
                {
                    DataTypeName = "MS SQL Server";
                }
                else
                {
                    DataTypeName = "Oracle";
                }

                // Snapshot for CompareXMl. Any change the later steps make to the configuration
                // counts as a difference.
                originalConfigXml = NBIConfigXML.ToXML(CurrentNormalizeConfig);

                // A saved password is copied into the confirmation, so the confirmation check
                // passes without retyping.
                if (!string.IsNullOrWhiteSpace(CurrentNormalizeConfig.NBI.NBIApplication.ServicePassword))
                {
                    ServicePasswordConfirm = ServicePassword;
                }

                // Reads "generate" as GenerateScripte and "exists" as Existing, as the
                // DWDatabaseWay setter writes them.
                switch (CurrentNormalizeConfig.NBI.NormalizeDW.Trim().ToLower())
                {
                    case "create":
                        DWDatabaseWay = DWDBWay.New;
                        break;
                    case "generate":
                        DWDatabaseWay = DWDBWay.GenerateScripte;
                        break;
                    case "exists":
                        DWDatabaseWay = DWDBWay.Existing;
                        break;
                    default:
                        DWDatabaseWay = DWDBWay.New;
                        break;
                }
                // Defaults fill only blank values: DW user SOLDERA_DW, Oracle Publish user
                // SOLDERA_PUBLISH, and SQL Server DW and Publish catalogs SOLDERA_DW and
                // SOLDERA_PUBLISH.
                if (NormalizeDWDB != null && string.IsNullOrWhiteSpace(NormalizeDWDB.CurrentDB.User))
                {
                    NormalizeDWDB.User = "SOLDERA_DW";
                }
                if (ConnectionType == ConnectionType.Oracle)
                {
                    if (PublishDB != null && string.IsNullOrWhiteSpace(((DBConnectionOracle)PublishDB.CurrentDB).User))
                    {
                        PublishDB.User = "SOLDERA_PUBLISH";
                    }
                }
                else
                {
                    if (NormalizeDWDB != null && string.IsNullOrWhiteSpace(((DBConnectionSQLServer)NormalizeDWDB.CurrentDB).Catalog))
                    {
                        NormalizeDWDB.Catalog = "SOLDERA_DW";
                    }
                    if (PublishDB != null && string.IsNullOrWhiteSpace(((DBConnectionSQLServer)PublishDB.CurrentDB).Catalog))
                    {
                        PublishDB.Catalog = "SOLDERA_PUBLISH";
                    }
                }
                try
                {
                    // IIS is disabled when it is not installed or when ValidateNativeIIS returns a
                    // message. Otherwise its sites are listed, and the configured site is kept
                    // only if it is in the list; if not, the first site is chosen.
                    IISServer iis = new IISServer();

                    m_IISExists = iis.IsInstalled;

                    if (!IISExists)
                    {
                        IsIISEnabled = false;
                    }
                    else
                    {
                        ValidateNativeIISstr = ValidateClass.ValidateNativeIIS();
                        if (!string.IsNullOrWhiteSpace(ValidateNativeIISstr))
                        {
                            IsIISEnabled = false;

                        }
                        else
                        {
                            WebSiteList = iis.Sites;
                            if ((!WebSiteList.Contains(IISWEBSITE) || string.IsNullOrWhiteSpace(IISWEBSITE)) && WebSiteList != null && WebSiteList.Count > 0)
                            {
                                IISWEBSITE = WebSiteList[0];
                            }

                            IsIISEnabled = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    SOLDERALog.SOLDERALogger.SETUP.Error("Get iis info error:", ex);

                    // An IIS failure is logged, shown in a message box, and ends the process.
                    if (MessageBox.Show(Resource.NormalizeBIWizard_NormalizeBIWizard_IIS_can_not_be_loaded__please_check_it_and_rerun_Wizard_,
                        Common.GetWizardTitle(), MessageBoxButton.OK) == MessageBoxResult.OK)
                    {

                        Environment.Exit(0);
                    }

                }
                // Memory settings for the service are read, passing whether this is a user-only
                // install.
                Memory_Module = new MemoryModule(CurrentNormalizeConfig.NBI.MemoryEntity, CurrentNormalizeConfig.NBI.ContainAnalyzeLicense);
                Memory_Module.GetMemoryModule(CurrentNormalizeConfig.NBI.Service, CurrentNormalizeConfig.NBI.InstallWay == InstallWay.OnlyUser);

                // Built after the IIS probe, so it gets the site chosen above.
                WebServer = new WebServer(IISWEBSITE);
            }
            catch (Exception ex)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error("UI: NormalizeBIWizard: ", ex);
                // Any other load failure is logged and also ends the process after the message.
                if (MessageBox.Show(Resource.NormalizeBIWizard_NormalizeBIWizard_Read_xml_file_error, Common.GetWizardTitle(),
                       MessageBoxButton.OK) == MessageBoxResult.OK)
                {
                    Environment.Exit(0);
                }

            }
            finally
            {
                // Cleared on every path out of the constructor.
                HasRunning.IsInitializing = false;
            }
        }

        /// <summary>
        /// First writes the memory module back into the Service settings, so they take part in the
        /// comparison. Then returns true when the current XML differs from the snapshot taken at
        /// load.
        /// </summary>
        public bool CompareXMl()
        {
            Memory_Module.SetMemoryModule(GetInstance().CurrentNormalizeConfig.NBI.Service);
            if (originalConfigXml == NBIConfigXML.ToXML(CurrentNormalizeConfig))
                return false;
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Every save overwrites both DW connections with copies of Publish before writing the
        /// file.
        /// </summary>
        public void SaveXml()
        {
            
            CopyValue4DW();
            NBIConfigXML.SaveXml(CurrentNormalizeConfig);
        }


        /// <summary>
        /// Builds the instance on the first call. While the constructor runs it logs and returns
        /// null; after that it returns the same object every time.
        /// </summary>
        public static NormalizeBIWizard GetInstance()
        {
            if (_instance == null)
            {
                if (HasRunning.IsInitializing)
                {
                    SOLDERALog.SOLDERALogger.SETUP.Info (SOLDERA.NormalizeBI.ConfigurationWizard.I18N.Resource.NormalizeBIWizard_GetInstance_UI__has_running_);
                }
                else
                {
                    _instance = new NormalizeBIWizard();
                }
            }
            return _instance;
        }

		/// <summary>
		/// Passes the Publish connection to NormalizeBIBLL.RestoreLicenseFromBak.
		/// </summary>
		public void CopyRegisterLicense()
        {	
            NormalizeBIBLL.RestoreLicenseFromBak(this.PublishDB.CurrentDB);
        }
        /// <summary>
        /// Makes at most three registration attempts for LicensePath, stopping once the queried
        /// status is Active. Each attempt pushes the status and dates to the bound properties.
        /// Returns true only if an attempt saw Active in both the registration result and the
        /// follow-up query; for example, Invalid then Active ends after two attempts and returns
        /// true.
        /// </summary>
        public bool RegisterLicense()
        {
            bool bRet = false;
            try
            {
                int RetryCount = 3;
                int CurrentCount = 0;


                SOLDERALog.SOLDERALogger.SETUP.DebugFormat("NormalizeBIBLL.GetPentahoLicense().Status ={0}", NormalizeBIBLL.GetPentahoLicense().Status);

                LicenseStatus status = LicenseStatus.NotRegistered;

                while (CurrentCount < RetryCount && status != LicenseStatus.Active)
                {


                    CurrentCount++;
                    PentahoLicense license = NormalizeBIBLL.RegisterPentahoLicense(LicensePath);

                    LicenseState = license.Status;
                    LicenseBeginTime = license.Begin;
                    LicenseExpiration = license.Expiration;
                    SOLDERALog.SOLDERALogger.SETUP.DebugFormat("license.Status ={0}", license.Status);


                    if (license.Status == LicenseStatus.Active && NormalizeBIBLL.GetPentahoLicense().Status == LicenseStatus.Active)
                    {
                        SOLDERALog.SOLDERALogger.SETUP.Debug("NormalizeBIBLL.GetPentahoLicense().Status = LicenseStatus.Active");

                        NextEnable = true;
                        bRet = true;
                    }
                    status = NormalizeBIBLL.GetPentahoLicense().Status;
                }
            }
            catch (Exception ex)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error("UI: License", ex);
                // The exception text goes to ValidateMessage, which shows it as an error unless it
                // contains "success".
                ValidateMessage = ex.Message;
            }
            finally
            {
                // Validating ends and Next is enabled whatever the outcome.
                Validating = false;
                NextEnable = true;
            }

            return bRet;
        }


        /// <summary>
        /// For LDAP modes other than LdapWindows, fills ServiceUserRoleDN and ServiceUserNameDN in
        /// NBIApplication.ValueDict, updating existing keys or adding missing ones. The mode is
        /// read from MyLDAP.currentLDAP, not from NBIApplication.
        /// </summary>
        public void SetAccountDN() 
        {
            NBIApplication nbiApplication = CurrentNormalizeConfig.NBI.NBIApplication;
            if (MyLDAP.currentLDAP.UserAuthentication != bms.Common.Model.ApplicationAuth.LdapWindows)
            {
                
                string serviceUserRoleDN = "";
                string serviceUserNameDN = "";
                // With Analyze, the DNs come from the configured role and user. Without it, the
                // service account is taken from Account4Security and the group DN is looked up
                // from the user's DN.
                if (CurrentNormalizeConfig.NBI.ContainAnalyzeLicense)
                {
                    serviceUserRoleDN = NormalizeBIBLL.GetGroupDn(nbiApplication.LDAP, nbiApplication.ServiceUserRole);
                    serviceUserNameDN = NormalizeBIBLL.GetUserDn(nbiApplication.LDAP, nbiApplication.ServiceUserName);
                }
                else
                {
                    nbiApplication.ServiceUserName = CurrentNormalizeConfig.NBI.Account4Security.UserName;
                    nbiApplication.ServicePassword = CurrentNormalizeConfig.NBI.Account4Security.Password;
                    nbiApplication.ServiceUserDomain = CurrentNormalizeConfig.NBI.Account4Security.Domain;
                    serviceUserNameDN = NormalizeBIBLL.GetUserDn(nbiApplication.LDAP, nbiApplication.ServiceUserName);
                    string groupName = "";
                    serviceUserRoleDN = LDAPADUtil.GetLDAPGroupDNByUserDN(nbiApplication.LDAP, "", serviceUserNameDN,ref groupName);
                }
                if (nbiApplication.ValueDict.Contain("ServiceUserRoleDN"))
                {
                     nbiApplication.ValueDict.SetDictVal("ServiceUserRoleDN", serviceUserRoleDN);
                }
                else
                {
                    nbiApplication.ValueDict.Add("ServiceUserRoleDN", serviceUserRoleDN);
                }
                
                  if (nbiApplication.ValueDict.Contain("ServiceUserNameDN"))
                  {
                      nbiApplication.ValueDict.SetDictVal("ServiceUserNameDN", serviceUserNameDN);
                  }
                  else
                  {
                      nbiApplication.ValueDict.Add("ServiceUserNameDN", serviceUserNameDN);
                  }
            }
            else
            {
                // LdapWindows stores no DNs. Without Analyze, it still copies the Account4Security
                // credentials into the service fields.
                if (!GetInstance().CurrentNormalizeConfig.NBI.ContainAnalyzeLicense)
                { 
                    nbiApplication.ServiceUserName = CurrentNormalizeConfig.NBI.Account4Security.UserName;
                    nbiApplication.ServicePassword = CurrentNormalizeConfig.NBI.Account4Security.Password;
                    nbiApplication.ServiceUserDomain = CurrentNormalizeConfig.NBI.Account4Security.Domain;
                }
            }

        }

        /// <summary>
        /// Copies SecuritySetting into the wizard and the configuration, rewrites the Publish host
        /// and rebuilds the group-role maps. For LDAP modes other than LdapWindows it also
        /// registers an SSL certificate and validates LDAP, throwing on failure.
        /// </summary>
        public void SetNormalizeServerInfo()
        {           
            this.DatabaseType = SecuritySetting.Databasetype;
            MyLDAP.currentLDAP = SecuritySetting.LDAP;
            CurrentNormalizeConfig.NBI.NBIApplication.LDAP = SecuritySetting.LDAP;
            // The wrapper and the configuration share SecuritySetting's Publish connection object,
            // so the host rewrite below shows through both.
            PublishDB = new DBConnect(SecuritySetting.Publish_DBConnection, "Publish");
            CurrentNormalizeConfig.NBI.NBIApplication.UserAuthentication = SecuritySetting.LDAP.UserAuthentication;
            CurrentNormalizeConfig.NBI.Publish_DBConnection = SecuritySetting.Publish_DBConnection;
            string dbserverName = CurrentNormalizeConfig.NBI.Publish_DBConnection.Host;
            if (dbserverName.ToLower().Trim() == "localhost" || dbserverName.ToLower().Trim() == "127.0.0.1")
            {
                CurrentNormalizeConfig.NBI.Publish_DBConnection.Host = NormalizeWebAccount.Host;
            }
            if (dbserverName.ToLower().Trim() == ".")
            {
                CurrentNormalizeConfig.NBI.Publish_DBConnection.Host = "localhost";
            }
            if (dbserverName.ToLower().Trim().StartsWith(@".\"))
            {
                CurrentNormalizeConfig.NBI.Publish_DBConnection.Host = string.Format(@"{1}\{0}", dbserverName.Substring(2), "localhost");
            }
            if (dbserverName.ToLower().Trim().StartsWith(@".,"))
            {
                CurrentNormalizeConfig.NBI.Publish_DBConnection.Host = string.Format(@"{1},{0}", dbserverName.Substring(2), "localhost");
            }
            CurrentNormalizeConfig.NBI.RoleMapping = SecuritySetting.RoleMapping;

            // The group-role maps are rebuilt from scratch. Each role of each mapping whose type
            // is group, in any case, becomes one map with the mapping's account as the group name;
            // other mapping types are skipped.
            CurrentNormalizeConfig.NBI.NBIApplication.GroupRoleMaps = new List<GroupRoleMap>();
            if (CurrentNormalizeConfig.NBI.RoleMapping != null && CurrentNormalizeConfig.NBI.RoleMapping.Items != null)
            {
                foreach (RoleMappingMapping rm in CurrentNormalizeConfig.NBI.RoleMapping.Items)
                {
                    if (rm.type.ToUpper().Trim() == "Group".ToUpper()) //group
                    {
                        foreach (RoleMappingMappingRolesRole role in rm.roles)
                        {

                            GroupRoleMap groupRoleMap = new GroupRoleMap();
                            groupRoleMap.GroupName = rm.account;
                            groupRoleMap.AuthName = role.Value;
                            CurrentNormalizeConfig.NBI.NBIApplication.GroupRoleMaps.Add(groupRoleMap);



                        }
                    }
                }
            }
            if (CurrentNormalizeConfig.NBI.NBIApplication.LDAP.UserAuthentication != ApplicationAuth.LdapWindows)
            {
                if (MyLDAP.IsSSL)
                {
                    // RegisterCertificate returns a nullable result. Only an explicit false
                    // throws; a null result lets setup continue to LDAP validation.
                    bool? registerFlag = ValidateClass.RegisterCertificate(MyLDAP.currentLDAP.CertificateContentEncrypted, MyLDAP.currentLDAP.CertificateExtension);
                    if (Equals(registerFlag, false))
                        throw new Exception("Failed to import certificate to local machine trust root store");

                }
                if (!ValidateClass.ValidateLDAP())
                {
                    throw new Exception(Resource.NormalizeBIWizard_SetNormalizeServerInfo_The_LDAP_information_is_not_right_);

                }
            }
        }

            
       
    }
}
