/*
 * A connection-test panel placed inside a parent wizard step. It picks an inner credential control
 * from the parent's type name and, for other parents, from the wizard's DWDatabaseWay. Clicking
 * Test runs a BackgroundWorker that only sequences the test. Progress 0 clears the message, sets
 * Validating and disables Next and the panel. Progress 1 runs TestValidate on the UI thread, and
 * its finally block clears Validating. DoWork polls Validating until it is false, then reports
 * 100, and the completion handler re-enables the panel. All of this state lives on the
 * NormalizeBIWizard singleton.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using System.ComponentModel;
using System.Threading;
using SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls;
using SOLDERALog;
using SOLDERA.NormalizeBI.Model;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
    /// <summary>
    /// Interaction logic for SQLHead.xaml
    /// </summary>
    public partial class SQLHead : UserControl
    {
        /// <summary>
        /// Created once per panel and reused for every test run.
        /// </summary>
        private BackgroundWorker _backworker = null;
       

        /// <summary>
        /// Compared by its type name to choose between Publish mode and warehouse mode. In Loaded
        /// its DataContext is copied onto this panel.
        /// </summary>
        private MyControls parent;

        public SQLHead(MyControls parent)
        {
            InitializeComponent();
            _backworker = new BackgroundWorker();
            // ProgressChanged is raised on the thread that created the worker, the UI thread here,
            // so every UI change and the validation itself go through ReportProgress.
            _backworker.WorkerReportsProgress = true;
            _backworker.WorkerSupportsCancellation = true;
            _backworker.DoWork += _backworker_DoWork;
            _backworker.ProgressChanged += _backworker_ProgressChanged;
            _backworker.RunWorkerCompleted += _backworker_RunWorkerCompleted;

            this.parent = parent;

            // This matches on the full type-name string only, so any other parent type takes the
            // warehouse branch.
            if (parent.GetType().ToString()== "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.PublishDB")
            {
                DBUserSQL inner = new DBUserSQL();
                inner.DataContext = NormalizeBIWizard.GetInstance().PublishDB;
                // The Publish connection must be a DBConnect for this cast. IsWin decides which
                // radio button, Windows or SQL, is enabled and checked.
                if (((DBConnect)inner.DataContext).IsWin)
                {
                    inner.rbtWA.IsEnabled = true;
                    inner.rbtWA.IsChecked = true;
                }
                else
                {
                    inner.rbtSA.IsEnabled = true;
                    inner.rbtSA.IsChecked = true;
                }

                txtDatabaseName.IsReadOnly = false;
                bdContainer.Child = inner;
            }
            else
            {
                // Each way gets its own inner control and data source. New binds to the whole
                // wizard, while GenerateScripte binds to NormalizeDWDBADB. The default branch
                // leaves btnTest.TabIndex as declared.
                switch (NormalizeBIWizard.GetInstance().DWDatabaseWay)
                {
                    //New
                    case DWDBWay.New:
                        bdContainer.Child = new SQLDWNewUser();
                        ((UserControl)bdContainer.Child).DataContext = NormalizeBIWizard.GetInstance(); 
                        btnTest.TabIndex = 99;
                        break;
                     //Existing   
                    case DWDBWay.Existing:
                        DBUserSQL inner = new DBUserSQL();
                        inner.DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDB;
                        bdContainer.Child = inner;
                        btnTest.TabIndex = 299;
                        break;
                     //generate script
                    case DWDBWay.GenerateScripte:
                        bdContainer.Child = new DBUserConfirmPwdSQL();
                        ((UserControl)bdContainer.Child).DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDBADB;
                        btnTest.TabIndex = 199;
                        break;
                     //none 
                    default :
                        bdContainer.Child = new DBUserConfirmPwdSQL();
                        ((UserControl)bdContainer.Child).DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDB;
                        break;

                }
                  

            
                 
            }





        }

        /// <summary>
        /// An empty message after the run means TestValidate's catch wrote nothing, and no
        /// validator wrote anything either. In that case it is replaced with the success text.
        /// </summary>
        void _backworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            EnableUI();

            if (string.IsNullOrWhiteSpace(NormalizeBIWizard.GetInstance().ValidateMessage))
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("testsuccessful");
            }
             
        }

        void _backworker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // causes a simple ui update, uses e.ProgressPercent.
            if (e.ProgressPercentage == 0)
            {
                // Starting a test clears the previous result and raises Validating, which is the
                // flag that keeps DoWork's loop waiting.
                NormalizeBIWizard.GetInstance().ValidateMessage = "";
                NormalizeBIWizard.GetInstance().Validating = true;
                NormalizeBIWizard.GetInstance().NextEnable = false; 
                 

                DisableUI();
            }
            // TestValidate runs synchronously on the UI thread. By the time it returns, its
            // finally block has set Validating to false, so DoWork's next check ends the loop.
            if (e.ProgressPercentage == 1)
            {
                TestValidate(); 
                    NormalizeBIWizard.GetInstance().ShowBusy = false;
            }
            // The completion handler calls EnableUI again, so the panel ends up enabled even
            // without this report.
            if (e.ProgressPercentage == 100)
            {
                EnableUI();
            }
        }

        /// <summary>
        /// Runs on a background thread and never validates anything itself. It sleeps 500 ms after
        /// the first report, then checks the flag every 500 ms. For example, a test that clears
        /// Validating 1.2 s in is seen at the next check, after which 100 is reported.
        /// </summary>
        void _backworker_DoWork(object sender, DoWorkEventArgs e)
        {
            _backworker.ReportProgress(0);
            Thread.Sleep(500);
            _backworker.ReportProgress(1);
            while (NormalizeBIWizard.GetInstance().Validating)
            {
                Thread.Sleep(500);
            }
 

            _backworker.ReportProgress(100);
        }



        private void DisableUI()
        {
           // Disabling the UserControl also disables the inner credential control and the Test
           // button, so no second run can be started mid-test.
           this.IsEnabled=false; 
        }
        private void EnableUI()
        {
            this.IsEnabled=true;
        }

        private void TestValidate()
        {
        
            // Exceptions are logged at Info level and their message becomes ValidateMessage, which
            // the completion handler then keeps instead of the success text.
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
                // Runs whether the test succeeded or threw. If Validating stayed true here, DoWork
                // would loop forever.
                NormalizeBIWizard.GetInstance().Validating = false;
                NormalizeBIWizard.GetInstance().NextEnable = true; 
            }

       
        }

        /// <summary>
        /// Each load rebinds to the parent's current DataContext and rebuilds the inner control.
        /// The wizard's DWDatabaseWay at that moment therefore replaces the constructor's choice.
        /// Unlike the constructor, this does not set TabIndex or txtDatabaseName.IsReadOnly.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            object parentDataContext = ((UserControl)parent).DataContext;
            this.DataContext =null;
            this.DataContext = parentDataContext;


            if (parent.GetType().ToString() == "SOLDERA.NormalizeBI.ConfigurationWizard.Steps.PublishDB")
            {
                DBUserSQL inner = new DBUserSQL();
                inner.DataContext = NormalizeBIWizard.GetInstance().PublishDB;
                if (((DBConnect)inner.DataContext).IsWin)
                {
                    inner.rbtWA.IsEnabled = true;
                    inner.rbtWA.IsChecked = true;
                }
                else
                {
                    inner.rbtSA.IsEnabled = true;
                    inner.rbtSA.IsChecked = true;
                }
                bdContainer.Child = inner;
            }
            else
            {
                switch (NormalizeBIWizard.GetInstance().DWDatabaseWay)
                {
                    //New
                    case DWDBWay.New:
                        bdContainer.Child = new SQLDWNewUser();
                        ((UserControl)bdContainer.Child).DataContext =NormalizeBIWizard.GetInstance();
                        break;
                     //Existing   
                    case DWDBWay.Existing:
                        DBUserSQL inner = new DBUserSQL();
                        inner.DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDB;
                        bdContainer.Child = inner;
                        break;
                     //generate script
                    case DWDBWay.GenerateScripte:
                        bdContainer.Child = new DBUserConfirmPwdSQL();
                        ((UserControl)bdContainer.Child).DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDBADB;
                        break;
                     //none 
                    default :
                        bdContainer.Child = new DBUserConfirmPwdSQL();
                        ((UserControl)bdContainer.Child).DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDB;
                        break;

                }
            }                                                       
            // The button binds to the wizard itself rather than to the parent's context.
            btnTest.DataContext = NormalizeBIWizard.GetInstance();
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            NormalizeBIWizard.GetInstance().ValidateMessage = "";
            // IsValid is given this panel. When it fails, the worker is not started and an
            // "unfinished" message is shown instead.
            if (NextValidate.IsValid(this))
            {
                _backworker.RunWorkerAsync();
            }
            else
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("sometextisnotfinished");
            }
        }
    }
}
