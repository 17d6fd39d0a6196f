/*
 * Shows the wizard's final completed page, with its title and product-name text filled in at
 * construction. As a step it always passes: its validator returns true, ReadProperty does nothing,
 * and SetProperty returns true without linking a next step. The hyperlink handler opens the
 * clicked address outside the application.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System;
using System.Diagnostics.CodeAnalysis;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;
using bms.Common;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
    /// <summary>
    /// Interaction logic for SetupSuccessful.xaml
    /// </summary>
    public partial class SetupSuccessful : UserControl, MyControls
    {
        #region Properties

        /// <summary>
        /// Created lazily, so every call to GetSetupSuccessful returns the same page.
        /// </summary>
        private static SetupSuccessful _instance = null;

        public static SetupSuccessful GetSetupSuccessful()
        {
            if (_instance == null)
                _instance = new SetupSuccessful();
            return _instance;
        }

        private SetupSuccessful()
        {
            // A markup load failure is logged and shown in a message box rather than thrown.
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                SOLDERALog.SOLDERALogger.SETUP.Debug("UI: SetupSuccessful", e);
                MessageBox.Show(this.GetType() + ": " + e.Message);
            }

            Title = Common.GetValueFromXAML("finishTitle");

            // The access text and the completion line both take the product name as their only
            // format argument.
            txtAcessUserConsole.Text = string.Format(Resource.Access_User_Console, "SOLDERA User Console");

            rCompleted.Text = string.Format("The {0} Configuration has completed.", "SOLDERA User Console");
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
            ValidateClass.vd = ValidateClass.ReturnTrue;
        }

        public void ReadProperty()
        {

        }

        public bool SetProperty()
        {
            return true;
        }

        #endregion
        
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // The address is started as a new process from its absolute URI. Marking the event
            // handled stops it from being handled further, so no in-app navigation follows.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
