/*
 * Runs a step-by-step configuration wizard inside one window. The static currentstep holds the
 * page being shown, and the NormalizeBIWizard singleton holds the shared state the window binds
 * to: busy flag, Next enabled, validation message, subtitle and current step. Next first checks
 * the page's input synchronously, then calls the step's SetValidateApi and starts ValidateAsync.
 * Its WorkFinished handler queues ValidateFinished on the dispatcher, which commits the page with
 * SetProperty, moves to NextStep and applies per-page rules for the licence, data-type and
 * installation pages. Previous walks back along PreStep without committing, and Cancel either
 * finishes or confirms, offers to save and exits the process.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using SOLDERA.NormalizeBI.ConfigurationWizard.Steps;
using SOLDERA.NormalizeBI.Model;
using SOLDERA.NormalizeBI.Setup.BLL;
using bms.Common.Component;
using SOLDERALog;
using System.Windows.Threading;
namespace SOLDERA.NormalizeBI.ConfigurationWizard
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// The page currently shown. It is static, so every MainWindow instance sees the same step.
        /// Each page implements MyControls and is also a UserControl, which is why the code below
        /// casts it both ways.
        /// </summary>
        public static MyControls currentstep = null;
        public MainWindow()
        {
            try
            {
                InitializeComponent();
                this.Title = string.Format("{0} Configuration Wizard", "SOLDERA User Console");
                // The window's bindings read this singleton, so the properties set on it here and
                // later reach the UI through it.
                this.DataContext = NormalizeBIWizard.GetInstance();
                NormalizeBIWizard.GetInstance().ShowBusy = false;
                // The wizard starts on Welcome, so Previous is collapsed below.
                Welcome welcome = Welcome.GetWelcome();
                currentstep = welcome;
                NormalizeBIWizard.GetInstance().CurrentStep = currentstep;
                ControlsContainer.Child = currentstep as UserControl;
                NormalizeBIWizard.GetInstance().SubTitle = currentstep.Title;
                btnPrevious.Visibility = Visibility.Collapsed;
                // The Execute button calls straight into the InstallationProgress page's handler.
                // ValidateFinished collapses it on each forward move and makes it visible again
                // only when that page becomes current.
                btnExcute.Click += new RoutedEventHandler(InstallationProgress.GetInstallationProgress().Excute_Click);
                rMainTitle.Text = Common.GetWizardTitle();
				// The title from Common has one brand word replaced by another literal before
				// display.
				rMainTitle.Text = rMainTitle.Text.Replace("SOLDERA", "Welrotec");
                // The current configuration is written out and read straight back into
                // LastNormalizeConfig, so that snapshot matches the saved file from the start.
                // Cancel later calls CompareXMl before offering to save.
                NBIConfigXML.SaveXml(NormalizeBIWizard.GetInstance().CurrentNormalizeConfig);
                NormalizeBIWizard.GetInstance().LastNormalizeConfig = NBIConfigXML.Load();
                
            }
            catch (Exception ep)
            {
                // A failure anywhere in setup is logged and shown with the window's type name, and
                // the constructor returns normally with whatever state it reached.
                SOLDERALogger.SETUP.Error("UI: MainWindow: ", ep);
                MessageBox.Show(this.GetType() + ": " + ep.Message);
            }
        }

        #region UI modify
  

        /// <summary>
        /// Dims the window and blocks only the page area while validation runs. The buttons outside
        /// ControlsContainer are not disabled here; Next is held off through NextEnable instead.
        /// </summary>
        public void DisableUI()
        {
            dockPanel1.Opacity = .8;
            NormalizeBIWizard.GetInstance().ShowBusy = true;
            ControlsContainer.IsEnabled = false;
        }

        /// <summary>
        /// Undoes DisableUI and also re-enables the whole window. Next's DataContext is set to the
        /// singleton again so its bindings point at the shared state.
        /// </summary>
        private void EnableUI()
        {
            dockPanel1.Opacity = 1;
            this.IsEnabled = true;
            this.ControlsContainer.IsEnabled = true;

            btnNext.DataContext = NormalizeBIWizard.GetInstance();
        }
        #endregion
        public void NextClick()
        {
            try
            {
                // On the last page, a Next labelled Finish ends the process with exit code 0.
                if (btnNext.Content == Common.GetValueFromXAML("finish"))
                {
                    Environment.Exit(0);
                    return;
                }
                // Validating set, Next disabled and an empty message mark a check in progress. The
                // synchronous failure branch below and validate_WorkFinished both set Validating
                // back to false and NextEnable back to true.
                NormalizeBIWizard.GetInstance().Validating = true;
                NormalizeBIWizard.GetInstance().NextEnable = false;
                NormalizeBIWizard.GetInstance().ValidateMessage = "";
                this.DisableUI();
                // NextValidate checks the page's own input. Only if that passes is the step asked
                // to prepare validation through SetValidateApi, after which ValidateAsync is
                // started and its WorkFinished event hands the outcome to validate_WorkFinished.
                // The page area stays disabled until then.
                if (NextValidate.IsValid(currentstep as UserControl))
                {
                    currentstep.SetValidateApi();
                    ValidateAsync asyn = new ValidateAsync();
                    asyn.WorkFinished += new AsyncWorkerEventHandler(validate_WorkFinished);
                    asyn.Start();
                }
                else
                {
                     
                    // When the binding error text contains the password-confirmation prompt (both
                    // lower-cased, substring match), that exact prompt is shown. Any other failure
                    // gets the generic unfinished-text message.
                    if (NormalizeBIWizard.GetInstance().ValidationError != null && NormalizeBIWizard.GetInstance().ValidationError.ErrorContent.ToString().Trim().ToLower().Contains(Common.GetValueFromXAML("uimsg_LCreateDBSettingSA_textBoxConfirmPwd_Validating_Please_confire_your_password_").ToLower()))
                    {
                        NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("uimsg_LCreateDBSettingSA_textBoxConfirmPwd_Validating_Please_confire_your_password_");
                    }
                    else
                    {
                        NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("sometextisnotfinished");
                    }
                    NormalizeBIWizard.GetInstance().Validating = false;
                    NormalizeBIWizard.GetInstance().NextEnable = true;
                    this.EnableUI();
                }

            }
            catch (Exception ep)
            {
                // Errors here are logged with the start-validate resource text and shown in a
                // message box.
                SOLDERALogger.SETUP.Error(I18N.Resource.MainWindow_NextClick_UI__start_validate__, ep);
                MessageBox.Show(ep.Message);
            }

        }
        #region UI events
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            NextClick();
        }

        /// <summary>
        /// Runs when the asynchronous validation ends. It clears the busy flags, treats an
        /// exception in the event args as failure, and passes the page change to ValidateFinished
        /// through Dispatcher.BeginInvoke, so UI elements are touched on the window's dispatcher
        /// thread.
        /// </summary>
        private void validate_WorkFinished(object sender, AsyncWorkerEventArgs e)
        {
            NormalizeBIWizard.GetInstance().ShowBusy = false;
            NormalizeBIWizard.GetInstance().Validating = false;
            NormalizeBIWizard.GetInstance().NextEnable = true;
            var issuccess = true;
            // Null event args count as success; only a reported exception makes issuccess false.
            if (e != null && e.Exception != null)
            {
                SOLDERALogger.SETUP.Error("UI: " + e.Exception);
                issuccess = false;
            }

            this.Dispatcher.BeginInvoke(new NormalizeBIWizard.isSucceedDelegate(ValidateFinished), new object[] { issuccess });
        }
        #endregion
        private void ValidateFinished(bool issuccess)
        {
            try
            {
                // An exception during validation overrides whatever ValidateResult the async work
                // set and forces the failure path with the Verify_Fault message.
                if (!issuccess)
                {
                    NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("Verify_Fault");
                    NormalizeBIWizard.GetInstance().ValidateResult = false;
                }
                if (NormalizeBIWizard.GetInstance().ValidateResult)
                {
                    NormalizeBIWizard.GetInstance().ValidateMessage = "";
                    // SetProperty commits the page's values. If it returns false, the wizard stays
                    // on this page and the finally block re-enables the UI.
                    if (!currentstep.SetProperty())
                    {
                        NormalizeBIWizard.GetInstance().NextEnable = true;
                        return;
                    }
                    btnExcute.Visibility = Visibility.Collapsed;
                    if (currentstep.NextStep != null)
                    {
                        btnCancel.Content = Common.GetValueFromXAML("Cancel");
                        btnNext.Visibility = Visibility.Visible;

                        // Order matters here: the container shows the next page, then currentstep
                        // is replaced, then the singleton and subtitle follow it, and only then
                        // does ReadProperty load the new page's values.
                        ControlsContainer.Child = currentstep.NextStep;
                        currentstep = currentstep.NextStep as MyControls;
                        NormalizeBIWizard.GetInstance().CurrentStep = currentstep;
                        NormalizeBIWizard.GetInstance().SubTitle = currentstep.Title;
                        currentstep.ReadProperty();
                       // Pages are recognised by their full type name string, so renaming or
                       // moving a step class changes which of these branches apply.
                       if (currentstep.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.License")
                        {
                            int i = 0;
                            // Stops at the first Active status or after three polls that returned. A
                            // poll that throws is logged and is not counted.
                            while (NormalizeBIWizard.GetInstance().LicenseState != LicenseStatus.Active&& i < 3)
                            {
                                try
                                {
                                    // Example: statuses of not Active, not Active, then Active
                                    // stop the loop after the third poll and leave Next enabled.
                                    // Three non-Active results end the loop with i at 3 and
                                    // NextEnable false.
                                    PentahoLicense pl = NormalizeBIBLL.GetPentahoLicense();
                                    NormalizeBIWizard.GetInstance().LicenseState = pl.Status;
                                    i++;
                                    if (NormalizeBIWizard.GetInstance().LicenseState != LicenseStatus.Active)
                                        SOLDERALogger.SETUP.InfoFormat(I18N.Resource.MainWindow_ValidateFinished_No_licenses_are_installed_on_this_system__Try_to_detect_license__0__times, i);
                                }
                                catch (Exception ex)
                                {
                                    SOLDERALogger.SETUP.Error(I18N.Resource.License_UserControl_Loaded_UI__License_page_loaded, ex);
                                }
                            }
                            // Without an Active licence, Next stays disabled and the user cannot leave
                            // the licence page.
                            if (NormalizeBIWizard.GetInstance().LicenseState != LicenseStatus.Active)
                            {
                                SOLDERALogger.SETUP.InfoFormat(I18N.Resource.MainWindow_ValidateFinished_No_licenses_are_installed_on_this_system);
                                NormalizeBIWizard.GetInstance().NextEnable = false;
                            }
                        }
                        // NeedShowDataType is true only on PublishDB, DWCreateWay and DWCreate and
                        // is reset on every other page. btnPrevious_Click applies the same list.
                        if (currentstep.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.PublishDB"
                            || currentstep.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.DWCreateWay"
                            || currentstep.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.DWCreate")
                        {
                            NormalizeBIWizard.GetInstance().NeedShowDataType = true;
                        }
                        else
                        {
                            NormalizeBIWizard.GetInstance().NeedShowDataType = false;
                        }
                        // On the installation page Next is hidden rather than collapsed, so its
                        // layout space is kept, and Execute takes its place.
                        if (currentstep.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.InstallationProgress")
                        {
                            btnExcute.Visibility = Visibility.Visible;
                            btnNext.Visibility = Visibility.Hidden;
                        }
                        btnPrevious.Visibility = Visibility.Visible;
                        // SetupSuccessful is matched by instance, not by type name. On it Cancel
                        // becomes Finish, which btnCancel_Click handles, Next is hidden and
                        // Previous is collapsed.
                        if (currentstep == SetupSuccessful.GetSetupSuccessful())
                        {
                            btnCancel.Content = Common.GetValueFromXAML("finish");
                            btnNext.Visibility = Visibility.Hidden;
                            btnPrevious.Visibility = Visibility.Collapsed;
                        }

                    }
                    else
                    {
                        // A page with no NextStep leaves the wizard where it is and only writes a
                        // debug entry.
                        SOLDERALogger.SETUP.Debug(string.Format(I18N.Resource.MainWindow_ValidateFinished__0__does_not_have_next_step_, currentstep.GetType()));
                    }
                    NormalizeBIWizard.GetInstance().ShowBusy = false;
                }
            }
            catch (Exception ep)
            {
                SOLDERALogger.SETUP.Error(I18N.Resource.MainWindow_ValidateFinished_UI__ValidateFinished__, ep);
            }
            finally
            {
                // Runs on every path, including a refused SetProperty and a caught exception, so
                // the window is re-enabled after each completed validation.
                NormalizeBIWizard.GetInstance().ShowBusy = false;
                this.EnableUI();
            }
        }




        /// <summary>
        /// Handles both Finish and Cancel, told apart by the button's current content.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Finish saves the configuration, tries to open the ConsoleURl value through the
            // shell, waits one second and exits with code 0. A failure to open the address is only
            // logged.
            if (btnCancel.Content == Common.GetValueFromXAML("finish"))
            {
                NormalizeBIWizard.GetInstance().SaveXml();

                try
                {
                    Process.Start(Common.GetValueFromXAML("ConsoleURl"));
                }
                catch (Exception ep)
                {
                    SOLDERALogger.SETUP.Error(string.Format("UI: Run {0}: ", Common.GetValueFromXAML("ConsoleURl")), ep);
                }
                Thread.Sleep(1000);
                System.Environment.Exit(0);
            }
            // Otherwise the user confirms closing. On yes, the installation page is told to stop,
            // and a save prompt appears only if CompareXMl returns true and the install state is
            // not Canceled. The process exits whether or not the user saves.
            Message m = new Message(Common.GetWizardTitle(), Common.GetValueFromXAML("confirmclose"), MessageBoxType.YesNo);
            m.ShowDialog();
            if ((bool)m.DialogResult)
            {
                InstallationProgress.GetInstallationProgress().StopInstall();
                if (NormalizeBIWizard.GetInstance().CompareXMl()&&NormalizeBIWizard.GetInstance().InstallState != bms.Common.Model.InstallState.Canceled)
                {
                    Message mb = new Message(Common.GetWizardTitle(), Common.GetValueFromXAML("confirmsave"), MessageBoxType.YesNo);
                    mb.ShowDialog();
                    if ((bool)mb.DialogResult)
                    {
                        NormalizeBIWizard.GetInstance().SaveXml();
                    }
                } 
                // Exits with the current ExitCode; the Finish paths exit with 0.
                System.Environment.Exit(System.Environment.ExitCode);
            }
        }
        /// <summary>
        /// Moves back along PreStep without calling SetProperty or ReadProperty, so the earlier
        /// page is shown again without being reloaded. It does not rerun the licence check.
        /// </summary>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            btnNext.Content = Common.GetValueFromXAML("Next");
            btnExcute.Visibility = Visibility.Collapsed;
            btnNext.Visibility = Visibility.Visible;
            NormalizeBIWizard.GetInstance().NextEnable = true;
            if (currentstep.PreStep != null)
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = "";
                ControlsContainer.Child = currentstep.PreStep;
                currentstep = currentstep.PreStep as MyControls;
                NormalizeBIWizard.GetInstance().CurrentStep = currentstep;
                NormalizeBIWizard.GetInstance().SubTitle = currentstep.Title;
                if (NextValidate.IsValid(currentstep as UserControl))
                    NormalizeBIWizard.GetInstance().NextEnable = true;
                btnNext.Content = Common.GetValueFromXAML("Next");
                btnNext.Visibility = Visibility.Visible;
                // Previous is collapsed once the page reached has no PreStep.
                if (currentstep.PreStep == null)
                {
                    btnPrevious.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnPrevious.Visibility = Visibility.Visible;
                }
                if (currentstep.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.PublishDB"
                            || currentstep.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.DWCreateWay"
                            || currentstep.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.DWCreate")
                {
                    NormalizeBIWizard.GetInstance().NeedShowDataType = true;
                }
                else
                {
                    NormalizeBIWizard.GetInstance().NeedShowDataType = false;
                }
                
            }
        }
    
    }
}
