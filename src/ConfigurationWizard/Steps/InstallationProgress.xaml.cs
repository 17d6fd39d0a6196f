/*
 * Runs the NormalizeBI installation on a background worker and mirrors its progress into the
 * shared wizard state that this page is bound to. ReadProperty builds a fresh installer from the
 * difference between the last and current configuration and subscribes to its events. Excute_Click
 * then calls StartInstall, whose AsyncWorker thread runs the installer's work list. Installer and
 * worker events update Steps entries by index and post result handling to the UI thread through
 * Dispatcher.BeginInvoke. The parts coordinate through flags on the NormalizeBIWizard instance
 * (Installing, InstallerIsCanceled, Validating, NextEnable) and the static hasSaved. ReadProperty
 * must run before StartInstall, because it is what creates the installer the worker thread uses
 * and wires its events.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using bms.Common.Component;
using SOLDERA.NormalizeBI.Setup.BLL.WorkItem;
using SOLDERA.NormalizeBI.Setup.BLL;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;
using SOLDERALog;
using bms.Common.Util;
using bms.Common.Model;
using System.Data.SqlClient;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
    /// <summary>
    /// This class responds for the operation about NormalizeBI installation, such as: install,start,stop.
    /// </summary>
    public partial class InstallationProgress : UserControl, MyControls
    {
        private UserControl nextStep;
        private UserControl preStep;
        private String title;
        /// <summary>
        /// Created anew on each accepted StartInstall call; StopInstall uses it to cancel the run
        /// in progress.
        /// </summary>
        private AsyncWorker Worker;
        /// <summary>
        /// Single shared page instance, created lazily by GetInstallationProgress. Its fields and
        /// flags therefore carry over each time the wizard returns to this step.
        /// </summary>
        private static InstallationProgress _instance = null;
        //Flag for data saving operations
        private static bool hasSaved = false;

        /// <summary>
        /// The private constructor forces all callers through here, so every caller gets the same
        /// control.
        /// </summary>
        public static InstallationProgress GetInstallationProgress()
        {
            if (_instance == null)
                _instance = new InstallationProgress();
            
            return _instance;
        }

        /// <summary>
        /// Carries a success flag through Dispatcher.BeginInvoke from worker-thread events to the
        /// UI-thread handlers.
        /// </summary>
        public delegate void isSucceedDelegate(bool isSuccess);

        private InstallationProgress()
        {
            try
            {
                // DataContext is assigned before InitializeComponent so the XAML bindings resolve
                // against the wizard model as they load.
                DataContext = NormalizeBIWizard.GetInstance();
                    InitializeComponent();
            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Debug("UI: InstallationProgress", ex);
                MessageBox.Show(this.GetType() + ": " + ex.Message);
            }
            // Sits outside the try, so the title is set even when initialisation failed and was
            // reported.
            this.Title = Common.GetValueFromXAML("installation_processTitle"); // "Installation Progress"
        }
        #region ImplementMyControl
        /// <summary>
        /// Gets or sets the next step.
        /// </summary>
        /// <value>The next step.</value>
        public UserControl NextStep
        {
            get
            {
                return this.nextStep;
            }
            set
            {
                this.nextStep = value;
            }
        }

        /// <summary>
        /// Gets or sets the pre step.
        /// </summary>
        /// <value>The pre step.</value>
        public UserControl PreStep
        {
            get
            {
                return this.preStep;
            }
            set
            {
                this.preStep = value;
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public String Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        /// <summary>
        /// Sets the validate API.
        /// </summary>
        public void SetValidateApi()
        {
            // Puts this step's validation routine into the single static slot on ValidateClass,
            // replacing whatever step registered there before.
            ValidateClass.vd = new MyDelegate(ValidateClass.ValidateInstallationProgress);
        }

        /// <summary>
        /// Reads the property.
        /// </summary>
        public void ReadProperty()
        {
            // Clearing the context before reassigning it makes WPF see a change even when
            // GetInstance returns the same object, so the bindings refresh.
            this.DataContext = null;
            this.DataContext = NormalizeBIWizard.GetInstance();

            try
            {
                // The change set between the last saved and current configuration is passed to
                // InstallNormalizeBI, which builds the installer's work from it.
                ChangeMonitor changeLog = ChangeMonitor.CompareNormalizeBI(NormalizeBIWizard.GetInstance().LastNormalizeConfig, NormalizeBIWizard.GetInstance().CurrentNormalizeConfig);
                // Next stays disabled until one of the completion handlers turns it back on.
                NormalizeBIWizard.GetInstance().NextEnable = false;
                // Any installer from an earlier visit has its work list cleared and is disposed
                // before it is replaced.
                if (NormalizeBIWizard.GetInstance().installNormalizeBi != null && NormalizeBIWizard.GetInstance().installNormalizeBi.Installer != null)
                {
                    NormalizeBIWizard.GetInstance().installNormalizeBi.Installer.WorkerList.Clear();
                    NormalizeBIWizard.GetInstance().installNormalizeBi.Installer.Dispose();
                }
                NormalizeBIWizard.GetInstance().installNormalizeBi = new InstallNormalizeBI(NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI, changeLog);
                // The handlers are attached only to the new installer, so each ReadProperty call
                // subscribes this page exactly once to the installer it creates.
                NormalizeBIWizard.GetInstance().installNormalizeBi.Installer.WorkerCompleted += new WorkerMgr.WorkerEventHandler(Installer_WorkerCompleted);
                NormalizeBIWizard.GetInstance().installNormalizeBi.Installer.WorkItemStarted += new WorkerMgr.WorkerEventHandler(Installer_WorkItemStarted);
                NormalizeBIWizard.GetInstance().installNormalizeBi.Installer.WorkItemFinished += new WorkerMgr.WorkerEventHandler(Installer_WorkItemFinished);
                NormalizeBIWizard.GetInstance().installNormalizeBi.Installer.InstallStateChanged += 
                    new InstallState_Changed(Installer_InstallStateChanged);

                // The list view is rebound to Steps, whose entries the work-item handlers address
                // by workItem.Index.
                NormalizeBIWizard.GetInstance().Steps = null;
                lswSteps.ItemsSource = NormalizeBIWizard.GetInstance().Steps;
            }
            catch (Exception ex)
            {
                // A failure is logged and surfaced through ValidateMessage; Next remains disabled
                // because it was cleared before the failing call.
                SOLDERALogger.SETUP.Error(I18N.Resource.InstallationProgress_UserControl_Loaded_Load_Installation_Progress_error_, ex);
                NormalizeBIWizard.GetInstance().ValidateMessage = I18N.Resource.InstallationProgress_UserControl_Loaded_Load_Installation_Progress_error_ + " " + ex.Message;
                return;
            }
        }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <returns></returns>
        public bool SetProperty()
        {
            // Nothing is written back from this page, so leaving it is always allowed.
            return true;
        }
        #endregion
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Handles the Click event of the Excute control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        public void Excute_Click(object sender, RoutedEventArgs e)
        {
            // InitialInstall runs on the wizard first. StartInstall then ignores the request if
            // Installing is already true.
            NormalizeBIWizard.GetInstance().InitialInstall();
            StartInstall();
        }





        #region Install Control: btnInstall

        /// <summary>
        /// The first work item of each run saves InstallState as Installing. hasSaved, which
        /// StartInstall resets, keeps later items from saving again.
        /// </summary>
        private void Installer_WorkItemStarted(object obj, WorkerEventArgs e)
        {
            //recod install state for changing from install_error_fixed to install_uninstalled,then excute install all
            if (!hasSaved)
            {
                NormalizeBIWizard.GetInstance().InstallState = bms.Common.Model.InstallState.Installing;
                NormalizeBIWizard.GetInstance().SaveXml();
                hasSaved = true;
            }

            // A non-null obj must be a WorkItemBase or the cast throws. A null passes the cast and
            // only skips the step update. Steps must hold an entry at every index a work item
            // reports.
            WorkItemBase workItem = (WorkItemBase)obj;
            NormalizeBIWizard.GetInstance().Installing = true;
            if (workItem != null)
            {
                NormalizeBIWizard.GetInstance().Steps[workItem.Index].State = WorkState.Running;
                NormalizeBIWizard.GetInstance().Steps[workItem.Index].RunningMessage = workItem.RunningMessage;           
            }
        }

 

        /// <summary>
        /// Subscribed in ReadProperty but takes no action.
        /// </summary>
        private void Installer_InstallStateChanged(InstallEventArgs e, object obj)
        {
        }

        /// <summary>
        /// A failed work item posts the error dialog and still records its final state and message
        /// on the matching step. Errors while doing so are only logged.
        /// </summary>
        private void Installer_WorkItemFinished(object obj, WorkerEventArgs e)
        {
            try
            {
                if (e != null && e.Exception != null)
                {
                    SOLDERALogger.SETUP.Error("UI: " + e.Exception);
                    // Work items finish on the installer's thread, so the failure dialog is posted
                    // to the UI thread, after InstallMessage is set for it to read.
                    NormalizeBIWizard.GetInstance().InstallMessage = e.Exception.Message;
                    this.Dispatcher.BeginInvoke(new isSucceedDelegate(installer_WorkItemFinishedHandler), false);
                }
                WorkItemBase workItem = (WorkItemBase)obj;
                if (workItem != null)
                {
                    NormalizeBIWizard.GetInstance().Steps[workItem.Index].State = workItem.State;
                    NormalizeBIWizard.GetInstance().Steps[workItem.Index].RunningMessage = workItem.RunningMessage;
                }
            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Error("UI: Installer_WorkItemFinished", ex);
            }
        }

        /// <summary>
        /// Shows a dialog only for a failure result; a true result does nothing.
        /// </summary>
        private void installer_WorkItemFinishedHandler(bool issuccess)
        {
            try
            {
                if (!issuccess)
                {
                    Message dlg = new Message(Common.GetWizardTitle(), NormalizeBIWizard.GetInstance().InstallMessage);
                    dlg.ShowDialog();
                    return;
                }
            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Error("UI: installer_WorkItemFinishedHandler", ex);
            }
        }

        /// <summary>
        /// Installers the worker completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="WorkerEventArgs"/> instance containing the event data.</param>
        private void Installer_WorkerCompleted(object sender, WorkerEventArgs e)
        {
            //In the non-UI thread, so, all of these needs to be a delegate.
            if (e.Exception == null && !e.IsCanceled)
                this.Dispatcher.BeginInvoke(new isSucceedDelegate(installer_WorkFinishedHandler), true);
            else
            {
                if (e != null && e.Exception != null)
                {
                    SOLDERALogger.SETUP.Error("UI: " + e.Exception);
                }
                this.Dispatcher.BeginInvoke(new isSucceedDelegate(installer_WorkFinishedHandler), false);
            }
         

            // Setting InstallerIsCanceled here means a later StopInstall finds the run already
            // marked and returns false.
            NormalizeBIWizard.GetInstance().Installing = false;
            NormalizeBIWizard.GetInstance().InstallerIsCanceled = true;
        }

        /// <summary>
        /// Saves the configuration in both outcomes. On success it hands control to
        /// MainWindow.NextClick; on failure it shows a generic failure message.
        /// </summary>
        private void installer_WorkFinishedHandler(bool issuccess)
        {
            try
            {
                NormalizeBIWizard.GetInstance().SaveXml();
                if (issuccess)
                {
                    {
                        DependencyObject ParentObj = Parent;
                        // Walks up the logical tree until the element whose parent's full type
                        // name is MainWindow. If no such ancestor exists, GetParent eventually
                        // yields null and the GetType call throws, which the catch below logs.
                        while (LogicalTreeHelper.GetParent(ParentObj).GetType().ToString() != "SOLDERA.NormalizeBI.ConfigurationWizard.MainWindow")
                        {
                            ParentObj = LogicalTreeHelper.GetParent(ParentObj);
                        }
                        ((MainWindow)LogicalTreeHelper.GetParent(ParentObj)).NextClick();
                    }
                }
                else
                {
                    Message dlg = new Message(Common.GetWizardTitle(), Common.GetValueFromXAML("installationfailed"));
                    dlg.ShowDialog();
                    return;
                }
            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Error("installer_WorkFinishedHandler", ex);
            }
            finally
            {
                // Next is re-enabled only when the saved InstallState reports
                // Installation_Success. Otherwise it stays disabled after a failed run.
                NormalizeBIWizard.GetInstance().Validating = false;
                if (NormalizeBIWizard.GetInstance().InstallState == InstallState.Installation_Success)
                    NormalizeBIWizard.GetInstance().NextEnable = true;
            }
        }

        /// <summary>
        /// Starts the install.
        /// </summary>
        public void StartInstall()
        {
            //now the worklist is loaded, if everything goes well, we can start the installation process.
            if (!NormalizeBIWizard.GetInstance().Installing)
            {
                //Reset data saving flag
                hasSaved = false;

                // Per-run state is reset and Installing is raised before the thread starts, so a
                // second click during the run takes the else branch.
                NormalizeBIWizard.GetInstance().InstallMessage = "";
                NormalizeBIWizard.GetInstance().InstallerIsCanceled = false;
                NormalizeBIWizard.GetInstance().Installing = true;

                SOLDERALogger.SETUP.Info(I18N.Resource.InstallationProgress_StartInstall_UI__start_install_thread__);

                // The worker wraps WorkerThreadStart. Its events are attached before DoWorker so
                // none are missed.
                Worker = new AsyncWorker(new System.Threading.ParameterizedThreadStart(WorkerThreadStart));

                ////register events
                Worker.WorkFinished += new AsyncWorkerEventHandler(Worker_WorkFinished);
                Worker.WorkPaused += new AsyncWorkerEventHandler(Worker_WorkPaused);
                Worker.WorkStarted += new AsyncWorkerEventHandler(Worker_WorkStarted);

                Worker.DoWorker();
            }
            else
            {
                // A request while a run is in progress is logged and otherwise ignored.
                SOLDERALogger.SETUP.Info(I18N.Resource.InstallationProgress_StartInstall_UI__Another_install_process_is_running_);
            }
        }

        /// <summary>
        /// Stops the install.
        /// </summary>
        /// <returns></returns>
        public bool StopInstall()
        {
            try
            {
                // Returns true only for the first stop request against an existing installer;
                // repeat calls, or a run that already completed, return false.
                if (NormalizeBIWizard.GetInstance().installNormalizeBi != null && NormalizeBIWizard.GetInstance().installNormalizeBi.Installer != null)
                {
                    if (!NormalizeBIWizard.GetInstance().InstallerIsCanceled)
                    {
                        NormalizeBIWizard.GetInstance().InstallerIsCanceled = true;
                        SOLDERALogger.SETUP.Info(I18N.Resource.InstallationProgress_StopInstall_UI__Cancel_install_thread__);
                        // Worker is null if StartInstall never ran; cancellation is then only
                        // recorded in the flag.
                        if (Worker != null)
                            Worker.CancelWorker();
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Info(I18N.Resource.InstallationProgress_StopInstall_Stop_installation_error__, ex);
                return false;
            }
            finally
            {
                // Runs on every path, so Installing is cleared even when nothing was cancelled.
                NormalizeBIWizard.GetInstance().Installing = false;
            }
        }



        /// <summary>
        /// Worker Thread Start
        /// </summary>
        /// <param name="argument"></param>
        private void WorkerThreadStart(object argument)
        {
            // This runs on the worker thread; DoWorkList drives the installer's events from here.
            try
            {
                //Start 
 
                NormalizeBIWizard.GetInstance().installNormalizeBi.Installer.DoWorkList();

            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Error("UI: WorkerThreadStart", ex);
                // An exception from the work list is logged and treated as a stop request, still
                // on the worker thread.
                StopInstall();
            }

        }

        private void Worker_WorkStarted(object sender, AsyncWorkerEventArgs e)
        {
        }

        private void Worker_WorkPaused(object sender, AsyncWorkerEventArgs e)
        {
            SOLDERALogger.SETUP.Info(I18N.Resource.InstallationProgress_Worker_WorkPaused_UI__Thread_paused_);
        }

        /// <summary>
        /// A second completion path, alongside Installer_WorkerCompleted, reporting the
        /// AsyncWorker's own outcome. Validating is cleared here on the worker thread.
        /// </summary>
        private void Worker_WorkFinished(object sender, AsyncWorkerEventArgs e)
        {
            NormalizeBIWizard.GetInstance().Validating = false;

            //In the non-UI thread, so, all of these needs to be a delegate.
            if (e.Exception == null && !e.IsCancelled)
                this.Dispatcher.BeginInvoke(new NormalizeBIWizard.isSucceedDelegate(Worker_WorkFinishedUI), true);
            else
            {
                if (e.Exception != null)
                {
                    SOLDERALogger.SETUP.Error("UI: " + e.Exception);
                }

                this.Dispatcher.BeginInvoke(new NormalizeBIWizard.isSucceedDelegate(Worker_WorkFinishedUI), false);
            }

        }

        /// <summary>
        /// On success the run counts as complete only when every step reached Finished_SUCCESS. For
        /// example, with three steps where the second is Failed, complete becomes false, no dialog
        /// appears, and only the finally block runs. An empty Steps list counts as complete.
        /// </summary>
        private void Worker_WorkFinishedUI(bool issuccess)
        {
            try
            {

                if (issuccess)
                {
                    bool complete = true;
                    foreach (ExcuteStep item in NormalizeBIWizard.GetInstance().Steps)
                    {
                        if (item.State != WorkState.Finished_SUCCESS)
                        {
                            complete = false;
                            break;
                        }
                    }

                    if (complete)
                    {
                        // After a complete run, the next install is recorded as InstallAll and
                        // saved.
                        NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.InstallWay = InstallWay.InstallAll;
                        NormalizeBIWizard.GetInstance().SaveXml();

                        Message successDlg=null;
                        // The localised finish text is used only when a previous configuration
                        // exists and its user console was not already installed successfully.
                        // Otherwise, including when LastNormalizeConfig is null, the fixed English
                        // text is shown.
                        if(NormalizeBIWizard.GetInstance().LastNormalizeConfig!=null
                            && NormalizeBIWizard.GetInstance().LastNormalizeConfig.NBI.UserConsoleInstallState
                                !=bms.Common.Model.InstallState.Installation_Success)
                        {
                            successDlg = new Message(Common.GetWizardTitle(),
                                                       Common.GetValueFromXAML("installationsuccessfinish"));
                        }else
                        {
                            successDlg = new Message(Common.GetWizardTitle(),
                                                       "User Console installation finished successfully.");
                        }
                           
                        successDlg.ShowDialog();
                        try
                        {
                            //open "console launch" browser
                            String installRoot = SOLDERA.NormalizeBI.Setup.BLL.NormalizeBIBLL.GetInstallPath();
                            // A path containing a double quote would end the quoted argument
                            // early, so the redirect page is opened only when no quote is present.
                            if (installRoot == null || installRoot.IndexOf('"') < 0)
                                CommandUtil.ExecuteWMICMDNoWait("explorer.exe \"" + installRoot + "\\SOLDERAUserConsoleRedirect.html\"");
                        }
                        catch (Exception ex)
                        {
                            SOLDERALogger.SETUP.Error(String.Format(I18N.Resource.InstallationProgress_Worker_WorkFinishedUI_Run_Analyze_console_error_, "SOLDERA User Console"), ex);
                        }
                        // The sleep blocks the UI thread for one second, and the application shuts
                        // down whether or not the launch succeeded.
                        System.Threading.Thread.Sleep(1000);
                        Application.Current.Shutdown();
                    }
                }

            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Error("UI: installer_WorkFinishedHandler", ex);
            }
            finally
            {
                NormalizeBIWizard.GetInstance().Validating = false;
                // Unlike installer_WorkFinishedHandler, this enables Next for every outcome,
                // including failure and an incomplete run.
                NormalizeBIWizard.GetInstance().NextEnable = true;
            }
        }

        #endregion
    }
}
