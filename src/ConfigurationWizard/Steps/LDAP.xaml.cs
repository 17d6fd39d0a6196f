/*
 * Provides the LDAP step of a configuration wizard as one shared user control bound to the
 * wizard's LDAP model. Connection tests and certificate imports each run on an AsyncWorker. Their
 * started and finished events post UI work back through the Dispatcher. That work updates flags on
 * the wizard singleton (Validating, NextEnable, ImportingCertificate, IsCertificateSucceed,
 * ValidateMessage) and disables or re-enables the control. SetProperty links this step to the
 * Service step, and choosing LDAP or AD in the combo box fills blank search defaults for that
 * type.
 */
using SOLDERALog;
using bms.Common;
using bms.Common.Component;
using bms.Common.Model;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using SOLDERA.NormalizeBI.ConfigurationWizard.Steps;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;
using SOLDERA.NormalizeBI.Setup.BLL;
using Microsoft.Win32;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Threading;
using System.Security.Cryptography.X509Certificates;
using SOLDERA.NormalizeBI.Setup.I18N;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
    /// <summary>
    /// LDAP.xaml 的交互逻辑
    /// </summary>
    public partial class LDAP : UserControl, MyControls
    {
        /// <summary>
        /// Holds the one instance GetLDAP returns; it is created lazily on first call with no
        /// locking.
        /// </summary>
        private static LDAP _instance = null;
        /// <summary>
        /// 获得LDAP的实例
        /// </summary>
        public static LDAP GetLDAP()
        {
            if (_instance == null) _instance = new LDAP();
            return _instance;
        }

        /// <summary>
        /// Worker for certificate imports, kept so a new import can cancel one still running and so
        /// WorkItemFinished can tell whether a finished worker is the current one.
        /// </summary>
        AsyncWorker asyncWorker;
        /// <summary>
        /// Worker for the connection test; replaced on each Test click and disposed in
        /// TestFinished.
        /// </summary>
        AsyncWorker test_asyncWorker;
        private LDAP()
        {
            try
            {
                // DataContext is set before InitializeComponent so the XAML bindings resolve
                // against the wizard's LDAP model from the start; an exception is logged and
                // shown, and construction still goes on to set Title.
                DataContext = NormalizeBIWizard.GetInstance().MyLDAP;
                InitializeComponent();
            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Debug("UI: LDAP", ex);
                MessageBox.Show(this.GetType() + ": " + ex.Message);
            }
            Title = Common.GetValueFromXAML("LdapTitle");
        }

        UserControl nextStep;
        UserControl preStep;
        private string title;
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

        public void SetValidateApi()
        {
            // Points the shared ValidateClass.vd delegate at the LDAP validator, so code calling
            // that delegate checks this step's settings.
            ValidateClass.vd = new MyDelegate(ValidateClass.ValidateLDAP);

        }

        public void ReadProperty()
        {
            // Clearing DataContext first makes WPF re-evaluate every binding even though the same
            // model object is assigned again.
            this.DataContext = null;
            this.DataContext = NormalizeBIWizard.GetInstance().MyLDAP;
            // With SSL on, the stored encrypted certificate content and its extension are
            // registered again, so the saved certificate is in place when the step is shown.
            if (NormalizeBIWizard.GetInstance().MyLDAP.IsSSL)
            {
                ValidateClass.RegisterCertificate(NormalizeBIWizard.GetInstance().MyLDAP.currentLDAP.CertificateContentEncrypted, NormalizeBIWizard.GetInstance().MyLDAP.currentLDAP.CertificateExtension);
            }
        }

        public bool SetProperty()
        {
            // Always returns true; wires Service as the next step and this step as its previous
            // one.
            nextStep = Service.GetService();
            Service.GetService().PreStep = this;

            return true;
        }

        #region UI Disable
        private void DisableUI()
        {
            this.IsEnabled = false;
        }

        private void EnableUI()
        {
            this.IsEnabled = true;
        }

        #endregion

        /// <summary>
        /// Runs on the test worker. IsCertificateSucceed follows the validation result (true or
        /// false) only when SSL is on, and is null without SSL. An exception leaves it unchanged
        /// and puts its message in ValidateMessage instead.
        /// </summary>
        private void TestValidate()
        {
            try
            {
                if (ValidateClass.ValidateLDAP())
                {

                    if (NormalizeBIWizard.GetInstance().MyLDAP.IsSSL)
                        NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = true;
                    else
                        NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = null;
                }
                else
                {
                    if (NormalizeBIWizard.GetInstance().MyLDAP.IsSSL)
                        NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = false;
                    else
                        NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = null;
                }
            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Info("UI: LDAP Test: ",ex);
                NormalizeBIWizard.GetInstance().ValidateMessage = ex.Message;
            }
            finally
            {
                // Runs in every case, so Next and the validating state come back even after an
                // exception; the control itself is re-enabled later in TestFinished.
                NormalizeBIWizard.GetInstance().Validating = false;
                NormalizeBIWizard.GetInstance().NextEnable = true;
            }

        }

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            NormalizeBIWizard.GetInstance().ValidateMessage = "";
            // Only a form that passes NextValidate starts a test; otherwise a localized message is
            // shown and no worker is created.
            if (NextValidate.IsValid(this))
            {

                // A fresh worker per click; its handlers post their UI work back through the
                // Dispatcher.
                test_asyncWorker = new AsyncWorker();
                test_asyncWorker.WorkStarted += new AsyncWorkerEventHandler(test_asyncWorker_WorkStarted);
                test_asyncWorker.WorkFinished += new AsyncWorkerEventHandler(test_asyncWorker_WorkFinished);
                ParameterizedThreadStart start = new ParameterizedThreadStart(TestWorkerThreadStart);
                test_asyncWorker.DoWorker(start);

            }
            else
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = Common.GetValueFromXAML("sometextisnotfinished");
            }
        }



        private void TestWorkerThreadStart(object argument)
        {
            TestValidate();
        }

        private void test_asyncWorker_WorkFinished(object sender, AsyncWorkerEventArgs e)
        {

            // isSucced stays true unless the event args carry an exception or a cancellation; that
            // outcome is logged here and passed to TestFinished.
            bool isSucced = true;
            if (e != null && e.Exception != null)
            {
                isSucced = false;
                SOLDERALogger.SETUP.Error(Resource.LDAP_test_asyncWorker_WorkFinished_UI__Test_Ldap_thread_error_, e.Exception);
            }
            else if (e != null && e.IsCancelled)
            {
                isSucced = false;
                SOLDERALogger.SETUP.Error(Resource.LDAP_test_asyncWorker_WorkStarted_UI__Test_Ldap_thread_is_canceled_);
            }

            // BeginInvoke queues TestFinished on the UI thread, which owns the control and the
            // dialog it opens.
            this.Dispatcher.BeginInvoke(new WorkFinishDelegate(TestFinished), isSucced);


        }
        private void TestFinished(bool isSucced)
        {
            EnableUI();

            // The LDAPMessage dialog opens modally only when the model reports a connection;
            // otherwise the result shows only through ValidateMessage and IsCertificateSucceed.
            if (NormalizeBIWizard.GetInstance().MyLDAP.IsConnect)
            {

                LDAPMessage ldapM = new LDAPMessage();

                ldapM.ShowDialog();
            }
            // Reached after the dialog closes, since ShowDialog blocks until then.
            test_asyncWorker.Dispose();
        }



        private void test_asyncWorker_WorkStarted(object sender, AsyncWorkerEventArgs e)
        {
            // Same checks as the finished handler; they only decide the value passed to
            // TestStarted, which does not read it.
            bool isSucced = true;
            if (e != null && e.Exception != null)
            {
                isSucced = false;
                SOLDERALogger.SETUP.Error(Resource.LDAP_test_asyncWorker_WorkFinished_UI__Test_Ldap_thread_error_, e.Exception);
            }
            else if (e != null && e.IsCancelled)
            {
                isSucced = false;
                SOLDERALogger.SETUP.Error(Resource.LDAP_test_asyncWorker_WorkStarted_UI__Test_Ldap_thread_is_canceled_);
            }

            this.Dispatcher.BeginInvoke(new WorkFinishDelegate(TestStarted), isSucced);

        }

        private void TestStarted(bool isSucced)
        {
            // Clears the old message, marks the wizard as validating and blocks Next before
            // disabling the control; TestValidate's finally block resets the last two flags.
            NormalizeBIWizard.GetInstance().ValidateMessage = "";
            NormalizeBIWizard.GetInstance().Validating = true;
            NormalizeBIWizard.GetInstance().NextEnable = false;
            DisableUI();

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Index 0 means LDAP and 1 any other type, matching the combo box item order; a
            // changed selection raises ComboBox_SelectionChanged.
            if (NormalizeBIWizard.GetInstance().MyLDAP.Type == LDAPType.LDAP)
            {
                cmbType.SelectedIndex = 0;
            }
            else
            {
                cmbType.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// The file picked most recently in btnBrowser_Click, read by the import worker.
        /// </summary>
        public FileInfo certificateFile;
        public delegate void WorkFinishDelegate(bool isSuccess);
        private void btnBrowser_Click(object sender, RoutedEventArgs e)
        {
            // Resets import state before the dialog opens, so even a cancelled dialog leaves no
            // earlier certificate result shown.
            NormalizeBIWizard.GetInstance().MyLDAP.ImportingCertificate = false;
            NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = null;
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.InitialDirectory = "c:\\";
            fileDialog.RestoreDirectory = true;
            fileDialog.Filter = "Certificate files(*.crt;*.cer;*.pem)|*.crt;*.cer;*.pem|All files(*.*)|*.*";
            fileDialog.ShowDialog();
            // Cancelling the dialog leaves FileName empty, so no import starts.
            if (!string.IsNullOrWhiteSpace(fileDialog.FileName))
            {
                certificateFile = new FileInfo(fileDialog.FileName);
                // A running import is cancelled before a new worker replaces it; that worker's
                // finished callback then only disposes it.
                if (asyncWorker != null && asyncWorker.IsAlive)
                {
                    asyncWorker.CancelWorker();
                }
                asyncWorker = new AsyncWorker();
                asyncWorker.WorkStarted += new AsyncWorkerEventHandler(asyncWorker_WorkStarted);
                asyncWorker.WorkFinished += new AsyncWorkerEventHandler(asyncWorker_WorkFinished);
                ParameterizedThreadStart start = new ParameterizedThreadStart(WorkerThreadStart);
                asyncWorker.DoWorker(start);


            }
        }
        private void WorkerThreadStart(object argument)
        {
            // Reads the shared certificateFile field instead of the thread argument, so it uses the
            // file chosen most recently.
            RegisterCertificate(certificateFile);
        }

        private void asyncWorker_WorkFinished(object sender, AsyncWorkerEventArgs e)
        {

            bool isSucced = true;
            if (e != null && e.Exception != null)
            {
                isSucced = false;
                SOLDERALogger.SETUP.Error(Resource.LDAP_asyncWorker_WorkFinished_UI__Importing_certificate_thread_error_, e.Exception);
            }
            else if (e != null && e.IsCancelled)
            {
                isSucced = false;
                SOLDERALogger.SETUP.Error(Resource.LDAP_asyncWorker_WorkFinished_UI__Importing_certificate_thread_is_canceled_);
            }

            // Passes the sender so WorkItemFinished can compare it with the current asyncWorker.
            this.Dispatcher.BeginInvoke(new Action<bool, AsyncWorker>(WorkItemFinished), isSucced, sender);

        }

        private void WorkItemFinished(bool isSuccess, AsyncWorker worker)
        {
            // Runs on the UI thread after the worker ends, clearing the importing flag that the
            // worker's finally block set to true. A worker cancelled and replaced by a newer import
            // leaves the flag and the newer worker alone.
            if (worker == asyncWorker)
                NormalizeBIWizard.GetInstance().MyLDAP.ImportingCertificate = false;
            worker.Dispose();
        }

        private void asyncWorker_WorkStarted(object sender, AsyncWorkerEventArgs e)
        {

            // Marks the import as running; WorkItemFinished clears it on the UI thread for the
            // current worker.
            NormalizeBIWizard.GetInstance().MyLDAP.ImportingCertificate = true;

        }


        public void RegisterCertificate(FileInfo certificate)
        {
            try
            {
                // The copy goes into the temp path, named from the localized CertificateFileName
                // message plus the source extension. For example, a chosen server.pem becomes that
                // name with .pem. An earlier copy is overwritten.
                string tmpFile = NormalizeBIBLL.GetTempPath() + "\\" + LangManager.Instance.GetMessage("CertificateFileName") + certificate.Extension;
                if (!Directory.Exists(NormalizeBIBLL.GetTempPath()))
                {
                    Directory.CreateDirectory(NormalizeBIBLL.GetTempPath());
                }
                File.Copy(certificate.FullName, tmpFile, true);
                // Stored on the current LDAP settings so ReadProperty can register the certificate
                // again with the right extension.
                NormalizeBIWizard.GetInstance().MyLDAP.currentLDAP.CertificateExtension = certificate.Extension;
                // A failed import marks the certificate as failed only with SSL on; a successful
                // one leaves IsCertificateSucceed at the null set in btnBrowser_Click.
                if (!NormalizeBIBLL.ImportCertificate2Local(tmpFile, NormalizeBIWizard.GetInstance().MyLDAP.currentLDAP))

                    if (NormalizeBIWizard.GetInstance().MyLDAP.IsSSL)
                        NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = false;
                    else
                        NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = null;
            }
            catch (Exception ex)
            {
                // Any failure while copying or importing is treated like a failed import, and its
                // message goes to ValidateMessage and the log.
                if (NormalizeBIWizard.GetInstance().MyLDAP.IsSSL)
                    NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = false;
                else
                    NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = null;
                NormalizeBIWizard.GetInstance().ValidateMessage = ex.Message;
                SOLDERALogger.SETUP.Error(LangManager.Instance.GetMessage("FailedtoimportCertificate"), ex);
            }
            finally
            {
                NormalizeBIWizard.GetInstance().MyLDAP.ImportingCertificate = true;
            }
        }


        /// <summary>
        /// Static, so the last handled type is shared across instances; selecting the same type
        /// again does nothing.
        /// </summary>
        private static String LastcmbType;
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Compares display text, so only items whose Content is exactly LDAP select that type;
            // anything else is treated as AD.
            if (LastcmbType != ((ComboBoxItem)cmbType.SelectedItem).Content.ToString())
            {
                Module.LDAP myLdap = NormalizeBIWizard.GetInstance().MyLDAP;

                if (((ComboBoxItem)cmbType.SelectedItem).Content.ToString() == "LDAP")
                {
                    myLdap.Type = LDAPType.LDAP;
                    // Defaults fill only blank fields, so entered values survive a switch. For
                    // example, going from LDAP to AD keeps the uid attribute already filled.
                    if (string.IsNullOrWhiteSpace(myLdap.GroupSearchFilter)) myLdap.GroupSearchFilter = "(uniqueMember={0})";
                    if (string.IsNullOrWhiteSpace(myLdap.UserAttribute)) myLdap.UserAttribute = "uid";

                }
                else
                {
                    myLdap.Type = LDAPType.AD;
                    if (string.IsNullOrWhiteSpace(myLdap.GroupSearchFilter)) myLdap.GroupSearchFilter = "(member={0})";
                    if (string.IsNullOrWhiteSpace(myLdap.UserAttribute)) myLdap.UserAttribute = "sAMAccountName";
                }
                LastcmbType = ((ComboBoxItem)cmbType.SelectedItem).Content.ToString();

            }
        }

    }
}
