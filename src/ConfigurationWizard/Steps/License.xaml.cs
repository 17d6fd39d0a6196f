/*
 * Wizard step that shows a localized license text and registers a license file the user picks.
 * GetLicense builds one shared instance, and its constructor turns the license HTML into a
 * FlowDocument and wires a BackgroundWorker. Browse stores a .nbilic path in the wizard singleton,
 * and Register starts the worker. On the UI thread the worker clears state, calls RegisterLicense,
 * waits until Validating is cleared, then re-enables the control and shows any ValidateMessage.
 * SetProperty chooses PublishDB or Service as the next step and, on an upgrade where inventory is
 * found, asks whether to load it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;
using System.ComponentModel;
using System.Threading;
using SOLDERA.NormalizeBI.Model;
using SOLDERA.NormalizeBI.Setup.BLL;
using System.IO;
using bms.Common.Model;
using SOLDERALog;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
    /// <summary>
    /// License.xaml 的交互逻辑
    /// </summary>
    public partial class License : UserControl, MyControls
    {
        /// <summary>
        /// Private, so GetLicense is the only way to build the step. Any failure while loading the
        /// license document or wiring the worker is logged and shown in a message box, and the
        /// Title below is set either way.
        /// </summary>
        private License()
        {
            try
            {
                this.DataContext = NormalizeBIWizard.GetInstance();
                InitializeComponent();
                // Fills the localized HTML template with the product name and turns every "p> "
                // into "p>" (so "<p> Text" becomes "<p>Text"). It then converts the result into a
                // XAML FlowDocument string, which is parsed back below.
                var html = MarkupConverter.HtmlToXamlConverter.ConvertHtmlToXaml(string.Format(Common.GetValueFromXAML("licenseContent"), "SOLDERA User Console").Replace("p> ","p>"), true);
                var sr = new System.IO.StringReader(html);
                var xr = System.Xml.XmlReader.Create(sr);
                var fd = (FlowDocument)System.Windows.Markup.XamlReader.Load(xr);
                Content.Document = fd;

                // The worker reports progress 0, 1 and 100 as stages, and the handlers below act
                // only on those exact numbers.
                _backworker = new BackgroundWorker();
                _backworker.WorkerReportsProgress = true;
                _backworker.WorkerSupportsCancellation = true;
                _backworker.DoWork += _backworker_DoWork;
                _backworker.ProgressChanged += _backworker_ProgressChanged;
                _backworker.RunWorkerCompleted += _backworker_RunWorkerCompleted;
            }
            catch (Exception e)
            {
                SOLDERALog.SOLDERALogger.SETUP.Debug("UI: License", e);
                MessageBox.Show(this.GetType() + ": " + e.Message);
            }
            
            Title = String.Format(Common.GetValueFromXAML("LicenseTitle"), "SOLDERA Analyze");
        }


        #region global variable

        /// <summary>
        /// Filled on the first GetLicense call and reused afterwards, so NextStep, PreStep and the
        /// worker keep their values between visits to this step.
        /// </summary>
        private static License _instance = null;
        private BackgroundWorker _backworker = null;
        private UserControl nextStep;
        private UserControl preStep;
        private string title;

        #endregion

        /// <summary>
        /// Runs on the UI thread once DoWork returns. It enables the control again, and if
        /// ValidateMessage holds any text, it shows that text in a modal dialog.
        /// </summary>
        void _backworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            EnableUI();
            if (!string.IsNullOrWhiteSpace(NormalizeBIWizard.GetInstance().ValidateMessage))
            {
                Message messagewindow = new Message(Common.GetWizardTitle(), NormalizeBIWizard.GetInstance().ValidateMessage);
                messagewindow.ShowDialog();
            }

        }

        /// <summary>
        /// Runs on the UI thread that started the worker, so RegisterLicense and every wizard-state
        /// change here happen there, not on the worker thread.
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
                NormalizeBIWizard.GetInstance().RegisterLicense();
                NormalizeBIWizard.GetInstance().ShowBusy = false;
            }
            if (e.ProgressPercentage == 100)
            {
                EnableUI();
            }
        }

        /// <summary>
        /// Runs on a worker thread and only sequences the stages, pausing half a second between
        /// stage 0 and stage 1.
        /// </summary>
        void _backworker_DoWork(object sender, DoWorkEventArgs e)
        {
            _backworker.ReportProgress(0);
            System.Threading.Thread.Sleep(500);
            _backworker.ReportProgress(1);
            // Polls every 500 ms until Validating is false. Nothing in this class clears it, so
            // the worker finishes only once the work started at stage 1 resets it.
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
        /// 返回单例类
        /// </summary>
        public static License GetLicense()
        {
            // The first call builds the control, and each later call returns that same object.
            if (_instance == null)
                _instance = new License();
            return _instance;
        }

        /// <summary>
        /// Set by SetProperty to either PublishDB or Service.
        /// </summary>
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

        /// <summary>
        /// Plain string property. The constructor fills it from the LicenseTitle template even when
        /// loading the document failed.
        /// </summary>
        public string Title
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
        /// Stores ValidateLicense in the static ValidateClass.vd, replacing whatever was assigned
        /// there before.
        /// </summary>
        public void SetValidateApi()
        {
            ValidateClass.vd = ValidateClass.ValidateLicense;
        }

        /// <summary>
        /// Copies the Pentaho license status, start and expiration into the wizard singleton. A
        /// failure is only logged, so the previous values stay.
        /// </summary>
        public void ReadProperty()
        {
            try
            {
                PentahoLicense pentaho = NormalizeBIBLL.GetPentahoLicense();
                NormalizeBIWizard.GetInstance().LicenseState = pentaho.Status;
                NormalizeBIWizard.GetInstance().LicenseBeginTime = pentaho.Begin;
                NormalizeBIWizard.GetInstance().LicenseExpiration = pentaho.Expiration;
            }
            catch (Exception e)
            {
                SOLDERALogger.SETUP.Error(Resource.License_UserControl_Loaded_UI__License_page_loaded, e);
            }
        }

        /// <summary>
        /// Picks the step after this one and returns whether the wizard may move on. It returns
        /// false only when the inventory check throws, and then leaves the error in
        /// ValidateMessage.
        /// </summary>
        public bool SetProperty()
        {
            // Set first as the default; the branch below overwrites it in both cases.
            NextStep = PublishDB.GetPublishDB();
            PublishDB.GetPublishDB().PreStep = this;
            // When the current publish database is not an available analyze object, Service
            // replaces PublishDB as the next step and the existing publish object is marked as not
            // used.
            if (!NormalizeBIBLL.IsAvailableAnalyzeObject(NormalizeBIWizard.GetInstance().PublishDB.CurrentDB))
            {
                // Writes the field directly, which has the same effect as the NextStep setter.
                nextStep = Service.GetService();
                Service.GetService().PreStep = this;
                NormalizeBIWizard.GetInstance().UsigExistingPublishObject = false;
            }
            else
            {
                NextStep = PublishDB.GetPublishDB();
                PublishDB.GetPublishDB().PreStep = this;
            }

            var Instance = NormalizeBIWizard.GetInstance();
            try
            {
                // The user is asked only on an upgrade where inventory is found in the publish
                // database. Yes sets IsAnalyzeLoad to true and No sets it to false; otherwise the
                // flag keeps its prior value.
                if (NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.InstallWay == InstallWay.Upgrade &&
                            NormalizeBIBLL.IsInventoryFound(Instance.PublishDB.CurrentDB))
                {
                    Message messagewindow = new Message(Common.GetWizardTitle(),
                        Resource.Load_Inventory_Query,
                        MessageBoxType.YesNo);
                    messagewindow.ShowDialog();
                    if (messagewindow.DialogResult.Value)
                    {
                        Instance.CurrentNormalizeConfig.NBI.IsAnalyzeLoad = true;
                    }
                    else
                    {
                        Instance.CurrentNormalizeConfig.NBI.IsAnalyzeLoad = false;
                    }
                    SOLDERALogger.SETUP.Info("NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.IsAnalyzeLoad:" + Instance.CurrentNormalizeConfig.NBI.IsAnalyzeLoad.ToString());
                }

            }
            catch (Exception ex)
            {
                Instance.ValidateMessage = Resource.Check_Inventory_Error;
                SOLDERALogger.SETUP.Error(Resource.Check_Inventory_Error, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lets the user pick a license file. A cancelled dialog leaves FileName empty and changes
        /// nothing. A path such as "C:\lic\key.txt" gets the extension error, while any path
        /// containing ".nbilic" is stored as LicensePath.
        /// </summary>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            NormalizeBIWizard.GetInstance().ValidateMessage = "";
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.InitialDirectory = @"c:\";
            fileDialog.RestoreDirectory = true;
            fileDialog.Filter = "nbilic(*.nbilic)|*.nbilic";
            fileDialog.ShowDialog();
            // The substring test decides the branch. The extension check inside always fails here,
            // because a path without ".nbilic" cannot end in that extension.
            if (!string.IsNullOrWhiteSpace(fileDialog.FileName) && !fileDialog.FileName.Contains(".nbilic"))
            {
                FileInfo fi = new FileInfo(fileDialog.FileName);
                if (fi.Extension != ".nbilic")
                {
                    NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("licensefileextension");
                    return;
                }
            }
            else if (!string.IsNullOrWhiteSpace(fileDialog.FileName))
            {
                NormalizeBIWizard.GetInstance().LicensePath = fileDialog.FileName;

            }
        }

        /// <summary>
        /// Clears the message, then starts registration only when NextValidate accepts this control
        /// and a license path is set. An empty path shows an OK dialog, and a failed validation
        /// sets the unfinished-text message.
        /// </summary>
        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            NormalizeBIWizard.GetInstance().ValidateMessage = "";
            if (NextValidate.IsValid(this))
            {
                if (string.IsNullOrWhiteSpace(NormalizeBIWizard.GetInstance().LicensePath))
                {
                    Message messagewindow = new Message(Common.GetWizardTitle(), Common.GetValueFromXAML("Licensepathnullerror"), MessageBoxType.OK);
                    messagewindow.ShowDialog();
                }
                else
                    _backworker.RunWorkerAsync();
            }
            else
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("sometextisnotfinished");
            }
        }

        /// <summary>
        /// Refreshes the license status each time the control loads, the same way ReadProperty
        /// does, and fills the tip label with the product name. A failed read is only logged.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PentahoLicense pentaho = NormalizeBIBLL.GetPentahoLicense();
                NormalizeBIWizard.GetInstance().LicenseState = pentaho.Status;
                NormalizeBIWizard.GetInstance().LicenseBeginTime = pentaho.Begin;
                NormalizeBIWizard.GetInstance().LicenseExpiration = pentaho.Expiration;
            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Error(Resource.License_UserControl_Loaded_UI__License_page_loaded, ex);
            }
            lblTip.Content = String.Format(Common.GetValueFromXAML("registerlicensetip"), "SOLDERA User Console");
        }


    }
}
