/*
 * Collects the account that runs the service and, under directory authentication, the management
 * group that account must belong to. One shared instance binds to the wizard object. ReadProperty
 * decides which parts are visible and loads the account's groups; leaving the user box loads them
 * again. The test button starts a background worker whose progress reports drive the check on the
 * UI thread: report 0 locks the page, report 1 runs TestValidate, and the worker polls the shared
 * Validating flag until that check clears it, then report 100 unlocks the page. SetProperty links
 * the memory step as next.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using bms.Common;
using bms.Common.Util;
using System.ComponentModel;
using System.Threading;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
	/// <summary>
	/// Interaction logic for Service.xaml
	/// </summary>
	public partial class Service : UserControl, MyControls
	{
		#region Properties

		private static Service _instance = null;

		public static Service GetService()
		{
            if (_instance == null)
				_instance = new Service();
			return _instance;
		}

		BackgroundWorker _backworker = null;
		private Service()
		{
			// The DataContext is set before InitializeComponent, so bindings created while the
			// markup loads already resolve against the wizard.
			this.DataContext = NormalizeBIWizard.GetInstance();
			InitializeComponent();

			_backworker = new BackgroundWorker();
			_backworker.WorkerReportsProgress = true;
			_backworker.WorkerSupportsCancellation = true;
			_backworker.DoWork += new DoWorkEventHandler(_backworker_DoWork);
			_backworker.ProgressChanged += new ProgressChangedEventHandler(_backworker_ProgressChanged);
			_backworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_backworker_RunWorkerCompleted);

			SubTitle.Text = string.Format(Common.GetValueFromXAML("IISWebsiteDecription"),"SOLDERA User Console");

            Title = Resource.Service_Service_Specify__0__Local_User_Account;
        }

		#endregion

		#region MyControls Members

		private UserControl nextStep = null;
		public UserControl NextStep
		{
			get { return nextStep; }
            set { nextStep = value; }
		}

		private UserControl preStep = null;
		public UserControl PreStep
		{
			get { return preStep; }
            set { preStep = value; }
		}

		private string title = null;
		public string Title
		{
			get { return title; }
            set { title = value; }
		}

        public void SetValidateApi()
        {
            // With no candidate group, the page validator becomes one that always fails with the
            // same message, so the step cannot pass until groups are found.
            if (!IsUserGroupsEmpty())
            {
                ValidateClass.vd = ValidateClass.ValidateServiceIIS;
            }
            else
            {
                ValidateClass.vd = delegate
                {
                    const string errMsg = "Specific user account has no candidate group for the Management Group.";

                    NormalizeBIWizard.GetInstance().ValidateMessage = errMsg;
                    return false;
                };
            }
        }

		public void ReadProperty()
		{
            try
            {
                var normalizeBIWizard = NormalizeBIWizard.GetInstance();

                SOLDERALog.SOLDERALogger.SETUP.Info("The authentication of User Console is:" + normalizeBIWizard.UserAuthentication);

                // Under the built-in application authentication no group is chosen, so the list
                // and its label are hidden.
                if (normalizeBIWizard.MyLDAP.currentLDAP.UserAuthentication == bms.Common.Model.ApplicationAuth.SOLDERA)
                {
                    AdminGroupsList.Visibility = Visibility.Hidden;
                    lblUserRole.Visibility = Visibility.Hidden;
                }
                else
                {
                    AdminGroupsList.Visibility = Visibility.Visible;
                    lblUserRole.Visibility = Visibility.Visible;

                    if (NormalizeBIWizard.GetInstance().MyLDAP.AuthoritiesList != null)
                    {
                        GetGroups4User();
                    }
                }

                if (NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.ContainAnalyzeLicense)
                {
                    gbService.Visibility = System.Windows.Visibility.Visible;
                    tbSpecifyLDAP.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // Without the Analyze license there is nothing to test, so Validating is
                    // cleared and Next is enabled directly.
                    gbService.Visibility = System.Windows.Visibility.Hidden;
                    tbSpecifyLDAP.Visibility = System.Windows.Visibility.Hidden;
                    NormalizeBIWizard.GetInstance().Validating = false;
                    NormalizeBIWizard.GetInstance().NextEnable = true;
                }
            }
            catch (Exception e)
            {
               SOLDERALog.SOLDERALogger.SETUP.Error(e);
            }
        }

        public bool SetProperty()
		{
			MemoryConfig.GetInstance().PreStep = this;
			NextStep = MemoryConfig.GetInstance();

            NormalizeBIWizard.GetInstance().SetAccountDN();
            NormalizeBIWizard.GetInstance().ServiceUserName = NormalizeBIWizard.GetInstance().ServiceUserName;

			return true;
		}

		#endregion

        #region functions
		private void btnTest_Click(object sender, RoutedEventArgs e)
		{
			NormalizeBIWizard.GetInstance().ValidateMessage = "";
			// The test starts only when the page's inputs pass NextValidate; otherwise a
			// not-finished message is shown and no worker runs.
			if (NextValidate.IsValid(this))
			{
				_backworker.RunWorkerAsync();

			}
			else
			{
				NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("sometextisnotfinished");
			}
		}

		/// <summary>
		/// Runs after the worker ends. A blank ValidateMessage means TestValidate recorded no
		/// error, so success is shown and Next is enabled. A failure message stays visible, and
		/// Next stays disabled as TestValidate left it.
		/// </summary>
		private void _backworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			EnableUI();
			if (string.IsNullOrWhiteSpace(NormalizeBIWizard.GetInstance().ValidateMessage))
			{
				NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("testsuccessful");
				NormalizeBIWizard.GetInstance().Validating = false;
				NormalizeBIWizard.GetInstance().NextEnable = true;
			}
		}

		private void _backworker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// ProgressChanged is raised on the thread that started the worker, which here is the
			// button click's UI thread, so these updates run there. The values 0, 1 and 100 mark
			// start, check and end.
			if (e.ProgressPercentage == 0)
			{
				NormalizeBIWizard.GetInstance().ValidateMessage = "";
				NormalizeBIWizard.GetInstance().Validating = true;
				NormalizeBIWizard.GetInstance().NextEnable = false;
				DisableUI();
			}
			if (e.ProgressPercentage == 1)
			{
				TestValidate();
				NormalizeBIWizard.GetInstance().ShowBusy = false;
			}
			if (e.ProgressPercentage == 100)
			{
				EnableUI();
			}
		}

		private void _backworker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Report 0 sets Validating to true on the UI thread. The loop below keeps the worker
			// alive, checking every 500 ms, until TestValidate sets the flag back to false; only
			// then does it report 100.
			_backworker.ReportProgress(0);
			System.Threading.Thread.Sleep(500);
			_backworker.ReportProgress(1);

			while (NormalizeBIWizard.GetInstance().Validating)
			{
				Thread.Sleep(500);
			}
			_backworker.ReportProgress(100);

		}

		private void DisableUI()
		{
			this.IsEnabled = false;
		}

		private void EnableUI()
		{
			this.IsEnabled = true;
		}

		private void TestValidate()
		{
			var normalizeBIWizard = NormalizeBIWizard.GetInstance();
			try
			{
                // When groups are missing, IsUserGroupsEmpty has already stored its message in
                // ValidateMessage, so the service check is skipped and the completion handler sees
                // a failure.
                if (!IsUserGroupsEmpty())
                {
                    ValidateClass.ValidateService();
                }
			}
			catch (System.Exception e)
			{
				SOLDERALog.SOLDERALogger.SETUP.Error("Fault occurs when verifying Management Account: ", e);

				normalizeBIWizard.ValidateMessage = e.Message;
			}
			finally
			{
				// Next stays disabled here whatever the outcome; the completion handler enables it
				// only when no message was recorded.
				normalizeBIWizard.Validating = false;
				normalizeBIWizard.NextEnable = false;
			}
		}

        private bool IsUserGroupsEmpty()
        {
            var normalizeBIWizard = NormalizeBIWizard.GetInstance();

            // All three conditions must hold: the Analyze license is present, the authentication
            // is not the built-in one, and the group list is null or empty. Besides returning
            // true, the method logs the error and stores it in ValidateMessage.
            if (normalizeBIWizard.CurrentNormalizeConfig.NBI.ContainAnalyzeLicense 
                && (normalizeBIWizard.MyLDAP.currentLDAP.UserAuthentication != bms.Common.Model.ApplicationAuth.SOLDERA)
                && (normalizeBIWizard.AdminGroups == null || normalizeBIWizard.AdminGroups.Count == 0))
            {
                string errMsg = "Specific user account has no candidate group for the Management Group.";
                SOLDERALog.SOLDERALogger.SETUP.Error(errMsg);
                normalizeBIWizard.ValidateMessage = errMsg;

                return true;
            }
            
            return false;
        }

        private void GetGroups4User()
        {
            var normalizeBIWizard = NormalizeBIWizard.GetInstance();

            try
            {
                normalizeBIWizard.ValidateMessage = "";


                // On these early returns AdminGroups keeps its old value. ValidateMessage is
                // already cleared, and the finally block still binds the list to AdminGroups.
                if (normalizeBIWizard.MyLDAP.currentLDAP.UserAuthentication == bms.Common.Model.ApplicationAuth.SOLDERA
                    || normalizeBIWizard.MyLDAP.currentLDAP.UserAuthentication == bms.Common.Model.ApplicationAuth.NONE
                    || !normalizeBIWizard.CurrentNormalizeConfig.NBI.ContainAnalyzeLicense)
                {
                    return;
                }

                normalizeBIWizard.AdminGroups = new List<string>();
                
                // The lookup runs only when ServiceUserName is non-blank, but it passes the name
                // stored under NBI.NBIApplication. With a blank name the list stays empty.
                if (!string.IsNullOrWhiteSpace(normalizeBIWizard.ServiceUserName))
                    normalizeBIWizard.AdminGroups = LDAPADUtil.GetLDAPGroup(normalizeBIWizard.MyLDAP.currentLDAP, normalizeBIWizard.CurrentNormalizeConfig.NBI.NBIApplication.ServiceUserName);
                
                if (normalizeBIWizard.AdminGroups != null && normalizeBIWizard.AdminGroups.Count > 0)
                {
                    // A chosen role is kept only while it is still one of the groups. For example,
                    // with groups A and B and role C, the role becomes A.
                    if (string.IsNullOrWhiteSpace(normalizeBIWizard.ServiceUserRole) || !normalizeBIWizard.AdminGroups.Contains(normalizeBIWizard.ServiceUserRole))
                    {
                        normalizeBIWizard.ServiceUserRole = normalizeBIWizard.AdminGroups[0];
                    }
                }
            }
            catch (Exception ex)
            {
                SOLDERALog.SOLDERALogger.SETUP.Error("Fault occurs when get user's groups: ", ex);

                // A failed lookup leaves an empty list, which IsUserGroupsEmpty then treats as
                // missing groups.
                normalizeBIWizard.AdminGroups = new List<string>();
            }
            finally
            {
                AdminGroupsList.ItemsSource = normalizeBIWizard.AdminGroups;
            }
        }
        #endregion

        private void TxtServiceUser_OnLostFocus(object sender, RoutedEventArgs e)
        {
            GetGroups4User();
        }
    }

}
