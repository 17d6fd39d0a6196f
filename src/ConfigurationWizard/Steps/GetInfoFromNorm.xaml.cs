/*
 * A wizard step that collects the Normalize web server connection settings, with its XAML bound to
 * the wizard's shared NormalizeWebAccount object. The control is a lazily created singleton, so
 * the same instance and its step links are reused whenever the wizard returns to it. Loaded and
 * ReadProperty set the protocol combo box from IsHttps, and changing the selection writes IsHttps
 * back and may adjust the port. SetProperty is the commit point. It saves the server info, ends
 * the process for SQL Server Express, chooses the next step and links it back here, and records
 * the protocol. For upgrade installs it also reads the configuration file stored in the publish
 * database to restore license and service-account settings and to check the earlier version.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Xml;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using SOLDERA.NormalizeBI.Setup.BLL;
using SOLDERA.NormalizeBI.Model;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;
using bms.Common.Model;
using bms.Common.Util;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
    /// <summary>
    /// GetInfoFromNorm.xaml 的交互逻辑
    /// </summary>
    public partial class GetInfoFromNorm : UserControl, MyControls
    {
        /// <summary>
        /// Set on the first GetInstance call and returned by every later call, so field values
        /// survive moving back and forth between steps.
        /// </summary>
        private static GetInfoFromNorm _instance = null;
        private UserControl nextStep;
        private UserControl preStep;
        private string title;

        /// <summary>
        /// DataContext is assigned before InitializeComponent so the XAML bindings resolve against
        /// the account object. If either call throws, the error is logged and shown, and the Title
        /// is still set.
        /// </summary>
        private GetInfoFromNorm()
        {
            try
            {
                this.DataContext = NormalizeBIWizard.GetInstance().NormalizeWebAccount;
                InitializeComponent();
            }
            catch (Exception ex)
            {
                SOLDERALog.SOLDERALogger.SETUP.Debug("UI: License", ex);
                MessageBox.Show(this.GetType() + ": " + ex.Message);
            }
            this.Title = Resource.GetInfoFromNorm_GetInfoFromNorm_Get_Security_Information;
        }


        /// <summary>
        /// 禁用UI
        /// </summary>
        private void DisableUI()
        {
            this.IsEnabled = false;
        }

        /// <summary>
        /// 使用UI
        /// </summary>
        private void EnableUI()
        {
            this.IsEnabled = true;
        }

        /// <summary>
        /// Creates the control on first use only. No lock guards the check, so the first call is
        /// expected on the UI thread.
        /// </summary>
        public static GetInfoFromNorm GetInstance()
        {
            if (_instance == null)
                _instance = new GetInfoFromNorm();
            return _instance;
        }

        /// <summary>
        /// Assigned by SetProperty to either the License or the Service step, depending on the
        /// license flag of the current configuration.
        /// </summary>
        public UserControl NextStep
        {
            get { return nextStep; }
            set { nextStep = value; }
        }
        public UserControl PreStep
        {
            get { return preStep; }
            set { preStep = value; }
        }
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Points the shared ValidateClass.vd delegate at ValidateNormService, so the wizard's
        /// validation hook checks this step.
        /// </summary>
        public void SetValidateApi()
        {
            ValidateClass.vd = new MyDelegate(ValidateClass.ValidateNormService);
        }
        /// <summary>
        /// Index 1 is the HTTPS item and index 0 the HTTP item. This mapping must match the item
        /// order in the XAML and the mapping in UserControl_Loaded.
        /// </summary>
        public void ReadProperty()
        {
            if (NormalizeBIWizard.GetInstance().NormalizeWebAccount.IsHttps)
            {
                this.ComboBoxHttp.SelectedIndex = 1;
            }
            else
            {
                this.ComboBoxHttp.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns false to keep the wizard on this step. The steps run in a fixed order: save
        /// server info, database type check, choose next step, record protocol, then the upgrade
        /// checks.
        /// </summary>
        public bool SetProperty()
        {
            try
            {
                // Any failure here shows the exception text in a dialog and returns before a next
                // step is chosen.
                NormalizeBIWizard.GetInstance().SetNormalizeServerInfo();                
            }
            catch (Exception ex)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error(ex);
                Message msg_ex = new Message(Common.GetWizardTitle(), ex.Message, MessageBoxType.OK);
                msg_ex.ShowDialog();
                return false;
            }

            // Express is rejected by showing the notice and terminating the process with the
            // current exit code, so nothing below runs.
            if (NormalizeBIWizard.GetInstance().DatabaseType == NDBDatabasetype.MSSQLExpress)
            {
                Message msg = new Message(Common.GetWizardTitle(), Resource.GetInfoFromNorm_SetProperty_SOLDERA_User_Console_does_not_officially_support_Microsoft_SQL_Server_Express__The_user_console_may_work_but_any_issues_will_be_out_of_scope_for_SOLDERA_Support_, MessageBoxType.OK);
                msg.ShowDialog();
                Environment.Exit(Environment.ExitCode);
            }

            // The chosen step gets this control as its PreStep, so going back from it returns
            // here.
            if (NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.ContainAnalyzeLicense)
            {
                NextStep = License.GetLicense();
                License.GetLicense().PreStep = this;
            }
            else
            {
                nextStep = Service.GetService();
                Service.GetService().PreStep = this;
            }
            // The selected item's text is compared case-insensitively. Text that is neither http
            // nor https leaves IsHttps unchanged.
            string websiteType = ((ComboBoxItem)ComboBoxHttp.SelectedItem).Content.ToString().Trim();
            if (websiteType.ToLower().Trim() == "http")
            {
                NormalizeBIWizard.GetInstance().NormalizeWebAccount.IsHttps = false;
            }
            if (websiteType.ToLower().Trim() == "https")
            {
                NormalizeBIWizard.GetInstance().NormalizeWebAccount.IsHttps = true;
            }
            if (NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.InstallWay == InstallWay.Upgrade)
            {
                try
                {
                    // A missing ANALYZE_FILES table stops the step without a dialog. The reason is
                    // left in ValidateMessage for the caller to report.
                    if (!NormalizeBIBLL.IsUpgradeFileTabExist(NormalizeBIWizard.GetInstance().PublishDB.CurrentDB, "ANALYZE_FILES"))
                    {
                        NormalizeBIWizard.GetInstance().ValidateMessage = Resource.Upgrade_Cannot_Load_Config_Table;
                        SOLDERALog.SOLDERALogger.SETUP.Info(Resource.Upgrade_Cannot_Load_Config_Table + " [ANALYZE_FILES].");

                        return false;
                    }
                    else
                    {
                        // License and service-account data are copied before the version is
                        // checked, so they are applied even when the version check then rejects
                        // the upgrade.
                        this.RegisterLicense();

                        this.SetServiceAccount();

                        string preVersion = this.GetOldVersion();
                        // GetOldVersion returns null on any read or parse error, so an unreadable
                        // file and an empty version text both end up here.
                        if (string.IsNullOrWhiteSpace(preVersion))
                        {
                            Message msg = new Message(Common.GetWizardTitle(), Resource.GetInfoFromNorm_SetProperty_Get_old_version_error__Please_check_the_Normalize_server_information_ , MessageBoxType.OK);
                            msg.ShowDialog();
                            
                            return false;
                        }

                        // Only the prefix is checked. For example, "4.3.2" passes, while "5.0.1"
                        // or "4.10" fails and is named in the dialog.
                        if (!preVersion.StartsWith("4.2") && !preVersion.StartsWith("4.3"))
                        {
                            Message msg = new Message(Common.GetWizardTitle(), string.Format(Resource.GetInfoFromNorm_SetProperty__0__is_not_support_to_migrate_to_5_0_, preVersion), MessageBoxType.OK);
                            msg.ShowDialog();
                            
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches any exception from the table check, the license copy or the version
                    // read, and reports it through ValidateMessage instead of a dialog.
                    NormalizeBIWizard.GetInstance().ValidateMessage = Resource.Some_Error_With_Upgrade;
                    SOLDERALog.SOLDERALogger.SETUP.Error(ex);

                    return false;
                }

            }
            NormalizeBIWizard.GetInstance().NormalizeWebAccount.UserName = NormalizeBIWizard.GetInstance().NormalizeWebAccount.UserName;
            return true;
        }

        #region [Get] Old version

        /// <summary>
        /// Read the old version from the configuration file stored in the database
        /// </summary>
        /// <returns>
        /// null -- Some error happen
        /// else -- old version
        /// </returns>
        private string GetOldVersion()
        {
            string preVersion;

            try
            {
                // Takes the stored NBI.Configuration.config content from the publish database and
                // converts it from its binary string form to XML text. The version is read from
                // the path root/NormalizeBI/NormalizeDWDBVersion.
                string fileContent = NormalizeBIBLL.FindUpgradeFiles(NormalizeBIWizard.GetInstance().PublishDB.CurrentDB,
                        false, "NBI.Configuration.config");
                fileContent = NormalizeBIBLL.ConvertBinaryToString(fileContent);
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the stored XML are
                // not fetched while loading.
                doc.XmlResolver = null;
                doc.LoadXml(fileContent);
                XmlElement rootElem = doc.DocumentElement;
                XmlElement nbiElem = rootElem.SelectSingleNode("NormalizeBI") as XmlElement;
                XmlElement dwDBElem = nbiElem.SelectSingleNode("NormalizeDWDBVersion") as XmlElement;

                // A missing NormalizeBI or version element makes the "as" cast yield null, and the
                // resulting exception is logged and turns into a null return.
                preVersion = dwDBElem.InnerText;
                SOLDERALog.SOLDERALogger.SETUP.InfoFormat(Resource.GetInfoFromNorm_ValidateOldVersion_The_old_version_is__0__, preVersion);

                return preVersion;
            }
            catch (Exception ex)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error(Resource.GetInfoFromNorm_ValidateOldVersion_Read_old_version_error_, ex);
            }

            return null;
        }

        /// <summary>
        /// Reads the same stored configuration file and looks under NormalizeBI/NBIApplication for
        /// the service credentials. Errors are only logged, so any value already assigned before a
        /// failure stays set.
        /// </summary>
        private bool SetServiceAccount()
        {
            try
            {
                string fileContent = NormalizeBIBLL.FindUpgradeFiles(NormalizeBIWizard.GetInstance().PublishDB.CurrentDB,
                        false, "NBI.Configuration.config");
                fileContent = NormalizeBIBLL.ConvertBinaryToString(fileContent);
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(fileContent);
                XmlElement rootElem = doc.DocumentElement;
                XmlElement nbiElem = rootElem.SelectSingleNode("NormalizeBI") as XmlElement;
                XmlElement nbiAppElem = nbiElem.SelectSingleNode("NBIApplication") as XmlElement;

                foreach(XmlElement childEle in nbiAppElem.ChildNodes)
                {
                    // Element names are matched ignoring case, and each value passes through
                    // SafeDecode before it is stored on the wizard.
                    if (string.Equals(childEle.Name, "ServicePassword", StringComparison.InvariantCultureIgnoreCase))
                    {
                        NormalizeBIWizard.GetInstance().ServicePassword = EncryptUtil.SafeDecode(CommonUtil.GetObjTranNull<string>(childEle.InnerText));
                    }
                    else if (string.Equals(childEle.Name, "ServiceUserName", StringComparison.InvariantCultureIgnoreCase))
                    {
                        NormalizeBIWizard.GetInstance().ServiceUserName = EncryptUtil.SafeDecode(CommonUtil.GetObjTranNull<string>(childEle.InnerText));
                    }
                }
            }
            catch (Exception ex)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error(Resource.GetInfoFromNorm_SetServiceAccount_Get_old_service_account_error_, ex);
            }
            return true;
        }

        #endregion [Get] Old version

        private bool RegisterLicense()
        {
            try
            {
                NormalizeBIWizard.GetInstance().CopyRegisterLicense();
                // LicenseState is overwritten only if both the copy and the status lookup succeed.
                NormalizeBIWizard.GetInstance().LicenseState = NormalizeBIBLL.GetPentahoLicense().Status;
            }
            catch (Exception ex)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error("UI: License", ex);

            }

            // This is true only for an Active status. If an exception was thrown, LicenseState keeps
            // its earlier value.
            return NormalizeBIWizard.GetInstance().LicenseState == LicenseStatus.Active;
        }
        /// <summary>
        /// Keeps the port in step with the protocol without overwriting a custom port. Switching to
        /// https changes 80 or any value below 1 to 443, so 0 becomes 443 but 8080 stays 8080.
        /// Switching to http changes 443 or any value below 1 to 80.
        /// </summary>
        private void ComboBoxHttp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string websiteType = ((ComboBoxItem)ComboBoxHttp.SelectedItem).Content.ToString().Trim();
            if (websiteType.ToLower().Trim() == "http")
            {
                NormalizeBIWizard.GetInstance().NormalizeWebAccount.IsHttps = false;
                if (NormalizeBIWizard.GetInstance().NormalizeWebAccount.Port < 1 || NormalizeBIWizard.GetInstance().NormalizeWebAccount.Port == 443)
                {
                    NormalizeBIWizard.GetInstance().NormalizeWebAccount.Port = 80;
                }
            }
            if (websiteType.ToLower().Trim() == "https")
            {
                NormalizeBIWizard.GetInstance().NormalizeWebAccount.IsHttps = true;
                if (NormalizeBIWizard.GetInstance().NormalizeWebAccount.Port < 1 || NormalizeBIWizard.GetInstance().NormalizeWebAccount.Port == 80)
                {
                    NormalizeBIWizard.GetInstance().NormalizeWebAccount.Port = 443;
                }
            }
        }
        /// <summary>
        /// Setting SelectedIndex here can raise SelectionChanged, which may adjust the port before
        /// the user sees the form.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (NormalizeBIWizard.GetInstance().NormalizeWebAccount.IsHttps)
            {
                this.ComboBoxHttp.SelectedIndex = 1;
            }
            else
            {
                this.ComboBoxHttp.SelectedIndex = 0;
            }
            // Fills the two placeholders of the GetInfoFromNormSubTitle resource text with the two
            // product display names.
            this.SubTitle.Text = String.Format(Common.GetValueFromXAML("GetInfoFromNormSubTitle"), "SOLDERA User Console", "SOLDERA Data Platform");
        }
    }
}
