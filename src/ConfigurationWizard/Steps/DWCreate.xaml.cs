/*
 * Provides the wizard step for the data-warehouse database connection, shared as one instance
 * handed out by GetDWCreate. On each load it places a SQL Server or Oracle connection control in
 * bdDWContainer, binds the form to the wizard's NormalizeDWDB settings and sets a subtitle for the
 * chosen database way. SetProperty commits the step: it links PublishDB as the next step, copies
 * Windows credentials into the service logon fields, and asks for the override and script
 * confirmations. The save-scripts button only records a path for the schema script, and unloading
 * stores the current connection in LastDWConnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;   
using System.Windows;
using System.Windows.Controls;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using Microsoft.Win32;
using System.IO;
using bms.Common.Configuration;
using bms.Common.Model;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
    public partial class DWCreate : UserControl, MyControls
    {
		private static DWCreate _instance = null;

		/// <summary>
		/// On reuse, the connection control built by the previous Loaded is detached here, and
		/// Loaded builds a new one.
		/// </summary>
		public static DWCreate GetDWCreate()
		{
			if (_instance == null)
				_instance = new DWCreate();
			else
			{
				if (_instance.bdDWContainer != null)
					_instance.bdDWContainer.Child = null;
			}
			return _instance;
		}
        private UserControl nextStep;
        private UserControl preStep;
        private string title;

		public DWCreate()
		{
			this.InitializeComponent();
			// Fills the {0} placeholder of the localized title with the product name.
			this.Title = string.Format(Common.GetValueFromXAML("DWDBTitle"), "SOLDERA User Console");
		}


        public UserControl NextStep
        {
            get
            {
                return nextStep;
            }
            set
            {
                nextStep = value;
            }
        }

        public UserControl PreStep
        {
            get
            {
                return preStep;
            }
            set
            {
                preStep = value;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

		public void SetValidateApi()
        {
          
            // ValidateClass.vd is static, so whichever step called SetValidateApi last decides
            // which check the delegate runs.
            ValidateClass.vd = new MyDelegate(ValidateClass.ValidateBDWDB);
        }
        public void ReadProperty()
        {
            // Clearing DataContext first makes bindings re-read even when the same NormalizeDWDB
            // object is assigned again.
            this.DataContext = null;
            this.DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDB;

        }
        public bool SetProperty()
        {
            // The next-step links are set before any prompt, so they stay changed even when this
            // method later returns false.
            nextStep = PublishDB.GetPublishDB();
            PublishDB.GetPublishDB().PreStep = this;
            NormalizeBIWizard wizard = NormalizeBIWizard.GetInstance();
			SOLDERALog.SOLDERALogger.SETUP.Debug(string.Format(I18N.Resource.Authentication_SetProperty_Create_DW_Database_Way__0_, wizard.DWDatabaseWay));
            try
            {
                if (wizard.NormalizeDWDB.ConnectionType == ConnectionType.SQLServer)
                {
                    if (wizard.NormalizeDWDB.IsWin)
                    {
                        string userW = wizard.NormalizeDWDB.UserW;
                        // Example: "localhost\svc" is cut at the backslash to "\svc" and becomes
                        // ".\svc".
                        if (userW.Trim().ToUpper().StartsWith("LOCALHOST\\"))
                        {
                            userW = userW.Substring(userW.IndexOf("\\"));
                            userW = "." + userW;
                        }


                        wizard.CurrentNormalizeConfig.NBI.Service.LogonName = userW;
                        wizard.CurrentNormalizeConfig.NBI.Service.LogonPassword = wizard.NormalizeDWDB.PasswordW;
                    }
                    else
                    {
                        // SQL Server authentication and non-SQL Server connections leave the
                        // service logon name and password empty.
                        wizard.CurrentNormalizeConfig.NBI.Service.LogonName = "";
                        wizard.CurrentNormalizeConfig.NBI.Service.LogonPassword = "";
                    }
                }
                else
                {
                    wizard.CurrentNormalizeConfig.NBI.Service.LogonName = "";
                    wizard.CurrentNormalizeConfig.NBI.Service.LogonPassword = "";
                }
            }
            catch (Exception ex)
            { }
            if (wizard.OverrideNDB)
            {
                Message overrideMsg = new Message(Common.GetWizardTitle(),
                    Common.GetValueFromXAML("OvriideNDB"),
                    MessageBoxType.YesNo);
                overrideMsg.ShowDialog();
                // Answering No returns false, and the wizard stays on this step.
                if (!overrideMsg.DialogResult.Value) return false;
            }
            if (wizard.ScriptNeedWarning)
            {
                Message warning = new Message(Common.GetWizardTitle(),
                    Common.GetValueFromXAML("scriptsavewarning"),
                    MessageBoxType.YesNo);
                warning.ShowDialog();
                if (!warning.DialogResult.Value) return false;

                // Even after Yes, the step is accepted only when VerifyScriptConnection succeeds.
                if (!ValidateClass.VerifyScriptConnection())
                {
                    return false;
                }

            }
            return true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = null;
            // Picks the control from the wizard-level ConnectionType. Only the SQL Server case
            // sets its DataContext directly; the others take it from this control's DataContext,
            // which is set below.
            switch (NormalizeBIWizard.GetInstance().ConnectionType)
            {

                case ConnectionType.SQLServer:
                    SQLHead head = new SQLHead(this);
                    head.DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDB;
                    this.bdDWContainer.Child = head;
                    break;
                case ConnectionType.Oracle:
                    this.bdDWContainer.Child = new OracleHead(this);
                    break;
                default:
                    this.bdDWContainer.Child = new SQLHead(this);
                    break;

            }
            this.DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDB;
            this.SaveScripts.DataContext = NormalizeBIWizard.GetInstance();
            // A DWDatabaseWay value not listed here leaves SubTitle unchanged.
            switch (NormalizeBIWizard.GetInstance().DWDatabaseWay)
            {
                case DWDBWay.Existing:
                    SubTitle.Text = string.Format(Common.GetValueFromXAML("Connect_to_an_existing_Normalize_database"), "SOLDERA User Console");
                    break;
                case DWDBWay.New:
                    SubTitle.Text = string.Format(Common.GetValueFromXAML("Create_a_new_Normalize_BI_database"), "SOLDERA User Console");
                    break;
                case DWDBWay.GenerateScripte:
                    SubTitle.Text = Common.GetValueFromXAML("Generate_database_scripts");
                    break;
            }

        }

        private void SaveScripts_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // When validation fails, the message shown is the localized confirm-password text
                // if the current validation error contains it (case-insensitive), otherwise a
                // generic "not finished" text.
                if (NextValidate.IsValid(this))
                {
                    SaveScript();
                }
                else
                {
                    if (NormalizeBIWizard.GetInstance().ValidationError != null && NormalizeBIWizard.GetInstance().ValidationError.ErrorContent.ToString().Trim().ToLower().Contains(Common.GetValueFromXAML("uimsg_LCreateDBSettingSA_textBoxConfirmPwd_Validating_Please_confire_your_password_").ToLower()))
                    {
                        NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("uimsg_LCreateDBSettingSA_textBoxConfirmPwd_Validating_Please_confire_your_password_");
                    }
                    else
                    {
                        NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("sometextisnotfinished");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and shown in an OK dialog, so a click never ends in an
                // unhandled exception.
                SOLDERALog.SOLDERALogger.SETUP.Error("UI: ", ex);
                Message msg = new Message(Common.GetWizardTitle(), ex.Message,
                MessageBoxType.OK);

                msg.ShowDialog();
            }
        }

        /// <summary>
        /// Only asks the user for a location and stores it in DWSchemaPath; no file is written
        /// here, and cancelling keeps the old path.
        /// </summary>
        private void SaveScript()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "sql files (*.sql)|*.sql|All files (*.*)|*.* ";
            // FilterIndex is 1-based, so 2 preselects "All files".
            sfd.FilterIndex = 2;
            sfd.RestoreDirectory = true;
            if (!string.IsNullOrWhiteSpace(NormalizeBIWizard.GetInstance().DWSchemaPath))
            {
                try
                {
                    // Starts in the folder of the previously chosen path; a malformed path makes
                    // FileInfo throw, and the catch falls back to the Desktop.
                    FileInfo fi = new FileInfo(NormalizeBIWizard.GetInstance().DWSchemaPath);
                    sfd.InitialDirectory = fi.DirectoryName;
                }
                catch { sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop); }
            }
            else
            {
                sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            sfd.FileName = "NORMALIZE_DW_SCHEMA.SQL";
            if (sfd.ShowDialog().GetValueOrDefault())
            {
                NormalizeBIWizard.GetInstance().DWSchemaPath = sfd.FileName;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Uses CurrentDB's own ConnectionType to choose the target type: SQL Server
            // connections go through DBConnectionSQLServer and every other type through
            // DBConnectionOracle, via a SerializeHelper serialize and deserialize round trip.
            if (NormalizeBIWizard.GetInstance().NormalizeDWDB.CurrentDB.ConnectionType == ConnectionType.SQLServer)
                NormalizeBIWizard.GetInstance().LastDWConnect = SerializeHelper.DeSerilizeObjectByXMLString
                <DBConnectionSQLServer>(
                SerializeHelper.SerilizeObject(NormalizeBIWizard.GetInstance().NormalizeDWDB.CurrentDB));
            else
            {
                NormalizeBIWizard.GetInstance().LastDWConnect = SerializeHelper.DeSerilizeObjectByXMLString
               <DBConnectionOracle>(
               SerializeHelper.SerilizeObject(NormalizeBIWizard.GetInstance().NormalizeDWDB.CurrentDB));
            }
        }
    }
}
