/*
 * Database connection panel hosted inside another wizard step, which passes itself as parent.
 * Whether that parent is PublishDB is decided by its full type name. That choice selects the user
 * control placed in the border, the settings the SID and service-name radio buttons write to, and
 * the validation the Test button runs. Test uses the same staged BackgroundWorker as the license
 * step: stage 1 calls TestValidate on the UI thread, whose finally block clears Validating so the
 * polling loop ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SOLDERA.NormalizeBI.ConfigurationWizard.Steps;
using System.ComponentModel;
using System.Threading;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using SOLDERA.NormalizeBI.Model;
using SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls;
using SOLDERALog;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
    /// <summary>
    /// OracleHead.xaml 的交互逻辑
    /// </summary>
    public partial class OracleHead : UserControl
    {

        #region global variable
        private MyControls parent;
        private BackgroundWorker _backworker = null;
        #endregion
        /// <summary>
        /// Builds the worker and chooses the embedded user control. A PublishDB parent gets DBUser
        /// with no DataContext set here. Otherwise DWDatabaseWay decides: New gives OracleDWNewUser
        /// bound to the wizard, Existing gives DBUser bound to NormalizeDWDB, and GenerateScripte
        /// or any other value gives DBUserConfirmPwd. The Test TabIndex becomes 99, 299 or 199 for
        /// the three named cases and is left unchanged otherwise.
        /// </summary>
        public OracleHead(MyControls parent)
        {
            this.parent = parent;
            InitializeComponent();
            _backworker = new BackgroundWorker();
            _backworker.WorkerReportsProgress = true;
            _backworker.WorkerSupportsCancellation = true;
            _backworker.DoWork += _backworker_DoWork;
            _backworker.ProgressChanged += _backworker_ProgressChanged;
            _backworker.RunWorkerCompleted += _backworker_RunWorkerCompleted;

            // Compares the full type name as text, so only an object whose type is exactly
            // PublishDB in this namespace takes this branch; a derived type would not.
            if (parent.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.PublishDB")
            {
                bdDBUserControl.Child = new DBUser();
            }
            else
            {
                switch (NormalizeBIWizard.GetInstance().DWDatabaseWay)
                {
                    case DWDBWay.New:
                        bdDBUserControl.Child = new OracleDWNewUser();
                        (bdDBUserControl.Child as OracleDWNewUser).DataContext = NormalizeBIWizard.GetInstance();
                        btnTest.TabIndex = 99;
                        break;
                    case DWDBWay.Existing:
                        bdDBUserControl.Child = new DBUser();
                        (bdDBUserControl.Child as DBUser).DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDB;
                        btnTest.TabIndex = 299;
                        break;
                    case DWDBWay.GenerateScripte:
                        bdDBUserControl.Child = new DBUserConfirmPwd() { };
                        btnTest.TabIndex = 199;
                        break;                            
                    default:
                        bdDBUserControl.Child = new DBUserConfirmPwd() { };
                        break;
                }
            }
        }

        /// <summary>
        /// Runs after the polling loop ends. When neither validation nor an exception left a
        /// message, the success text is shown.
        /// </summary>
        void _backworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            EnableUI();
            if (string.IsNullOrWhiteSpace(NormalizeBIWizard.GetInstance().ValidateMessage))
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("testsuccessful");
            }
        }

        /// <summary>
        /// On the UI thread, stage 0 resets the message, marks validation as running and disables
        /// Next and the control. Stage 1 runs the test and hides the busy indicator, and stage 100
        /// re-enables the control.
        /// </summary>
        void _backworker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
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

        /// <summary>
        /// The loop polls every 500 ms and ends only after TestValidate has cleared Validating.
        /// </summary>
        void _backworker_DoWork(object sender, DoWorkEventArgs e)
        {
            _backworker.ReportProgress(0);
            System.Threading.Thread.Sleep(500);
            _backworker.ReportProgress(1);
            while (NormalizeBIWizard.GetInstance().Validating)
            {
                System.Threading.Thread.Sleep(500);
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


        /// <summary>
        /// Validates either the publish database or the DW database, depending on the parent. An
        /// exception is logged and its text becomes ValidateMessage. In every case, Validating is
        /// cleared and Next is enabled, which lets DoWork leave its loop.
        /// </summary>
        private void TestValidate()
        {
            try
            {
                if (parent.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.PublishDB")
                {
                    ValidateClass.ValidatePublishDB();
                }
                else
                {
                    ValidateClass.ValidateBDWDB();
                }
            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Info("UI: DB Test: ", ex);
                NormalizeBIWizard.GetInstance().ValidateMessage = ex.Message;
            }
            finally
            {
                NormalizeBIWizard.GetInstance().Validating = false;
                NormalizeBIWizard.GetInstance().NextEnable = true;
            }
        }

        #region only to DW

        /// <summary>
        /// A PublishDB parent changes only the publish settings. Otherwise NormalizeDWDB is always
        /// updated, and NormalizeDWDBADB only when a new DW database is being created.
        /// </summary>
        private void rbtSID_Checked(object sender, RoutedEventArgs e)
        {
            if (parent.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.PublishDB")
            {
                NormalizeBIWizard.GetInstance().PublishDB.IsSID = true;
            }
            else
            {
                if (NormalizeBIWizard.GetInstance().DWDatabaseWay == DWDBWay.New)
                    NormalizeBIWizard.GetInstance().NormalizeDWDBADB.IsSID = true;
                NormalizeBIWizard.GetInstance().NormalizeDWDB.IsSID = true;
            }

            SetNextEnable();
        }

        private void rbtServiceName_Checked(object sender, RoutedEventArgs e)
        {
            if (parent.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.PublishDB")
            {
                NormalizeBIWizard.GetInstance().PublishDB.IsSID = false;
            }
            else
            {
                NormalizeBIWizard.GetInstance().NormalizeDWDB.IsSID = false;
                if (NormalizeBIWizard.GetInstance().DWDatabaseWay == DWDBWay.New)
                    NormalizeBIWizard.GetInstance().NormalizeDWDBADB.IsSID = false;
            }
            SetNextEnable();
        }

        /// <summary>
        /// Assigns each User its own value, so the data is unchanged and only whatever the User
        /// setters do runs again. Both radio handlers and both text-change handlers call it.
        /// </summary>
        private void SetNextEnable()
        {
            NormalizeBIWizard.GetInstance().NormalizeDWDBADB.User = NormalizeBIWizard.GetInstance().NormalizeDWDBADB.User;

            NormalizeBIWizard.GetInstance().NormalizeDWDB.User = NormalizeBIWizard.GetInstance().NormalizeDWDB.User;
        }
        #endregion
        /// <summary>
        /// Takes the parent's DataContext. Setting null first makes WPF treat the assignment as a
        /// change even when the object is the same, so the bindings refresh on every load.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            object dataContext = (parent as UserControl).DataContext;

            this.DataContext = null;
            this.DataContext = dataContext;
          
            // Checking a radio button that was unchecked raises its Checked handler, which writes
            // the same IsSID back and calls SetNextEnable.
            if (parent.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.PublishDB")
            {
                if (NormalizeBIWizard.GetInstance().PublishDB.IsSID) rbtSID.IsChecked = true;
                else
                {
                    rbtServiceName.IsChecked = true;
                }
            }
            else
            {
                if (NormalizeBIWizard.GetInstance().NormalizeDWDB.IsSID) rbtSID.IsChecked = true;
                else
                {
                    rbtServiceName.IsChecked = true;
                }
            }
            btnTest.DataContext = NormalizeBIWizard.GetInstance();
            if (NextValidate.IsValid(this)) NormalizeBIWizard.GetInstance().NextEnable = true;
            else
            {
                NormalizeBIWizard.GetInstance().NextEnable = false;
            }
        }

        /// <summary>
        /// Starts the connection test only when the panel passes NextValidate; otherwise it shows
        /// the unfinished-text message. The control stays disabled from stage 0 until completion.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            NormalizeBIWizard.GetInstance().ValidateMessage = "";
            if (NextValidate.IsValid(this))
            {
                _backworker.RunWorkerAsync();
            }
            else
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("sometextisnotfinished");
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetNextEnable();
        }

        private void TextBox_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            SetNextEnable();
        }
    }
}
