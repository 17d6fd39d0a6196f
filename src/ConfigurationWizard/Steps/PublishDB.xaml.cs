/*
 * Lets the user choose the publish database provider, SQL Server or Oracle, and whether to use an
 * existing schema or a new one. Both choices are stored on the shared wizard object. The provider
 * radios swap a matching header control into bdControl, bound to the wizard's PublishDB settings.
 * ReadProperty rebinds the view and resets the schema choice to existing. SetProperty asks for
 * confirmation before a new schema overwrites the old one, then links the service step as next.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using bms.Common;
using bms.Common.Model;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;
using bms.Common.Util;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
	/// <summary>
	/// Interaction logic for PublishDB.xaml
	/// </summary>
	public partial class PublishDB : UserControl, MyControls
	{
		#region Properties

        private static PublishDB _instance = null;

		public static PublishDB GetPublishDB()
		{
            if (_instance == null)
				_instance = new PublishDB();
			return _instance;
		}

		#endregion

		private PublishDB()
		{
			try
			{
				InitializeComponent();

                // Any ConnectionType other than Oracle, including an unset one, selects SQL
                // Server.
                switch (NormalizeBIWizard.GetInstance().ConnectionType)
                {
                    case ConnectionType.SQLServer:
                        rbtSQL.IsChecked = true;
                        break;
                    case ConnectionType.Oracle:
                        rbtOracle.IsChecked = true;
                        break;
                    default:
                        rbtSQL.IsChecked = true;
                        break;
                }
            }
            catch (Exception e)
            {
                SOLDERALog.SOLDERALogger.SETUP.Debug("UI: PublishDB", e);
                MessageBox.Show(this.GetType() + ": " + e.Message);
            }

            Title = Common.GetValueFromXAML("PublishDBTitle");
        }

        /// <summary>
        /// Each check builds a new SQLHead. Entered values therefore persist only through the
        /// shared PublishDB object it binds to, not through the control it replaces.
        /// </summary>
        private void rbtSQL_Checked(object sender, RoutedEventArgs e)
        {
		    NormalizeBIWizard.GetInstance().ConnectionType = ConnectionType.SQLServer;
		    SQLHead sql = new SQLHead(this);
			sql.DataContext = NormalizeBIWizard.GetInstance().PublishDB;
			bdControl.Child = sql;
		}

		/// <summary>
		/// Mirrors the SQL Server handler: a new OracleHead bound to the same PublishDB settings
		/// replaces whatever header bdControl held.
		/// </summary>
		private void rbtOracle_Checked(object sender, RoutedEventArgs e)
		{
		    NormalizeBIWizard.GetInstance().ConnectionType = ConnectionType.Oracle;
		    OracleHead oracle = new OracleHead(this);
			oracle.DataContext = NormalizeBIWizard.GetInstance().PublishDB;
			bdControl.Child = oracle;
		}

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
			ValidateClass.vd = ValidateClass.ValidatePublishDB;
		}

		public void ReadProperty()
		{
            // Clearing first makes every binding read again even when PublishDB is the same object
            // as before, because assigning an unchanged DataContext raises no change.
            this.DataContext = null;
			this.DataContext = NormalizeBIWizard.GetInstance().PublishDB;

            // The schema choice goes back to existing each time the step is read, so an earlier
            // New selection does not carry over.
            rbtExisting.IsChecked = true;
            rbtNew.IsChecked = false;
		}

		public bool SetProperty()
		{
            // UsigExistingPublishObject is false only after rbtNew was checked. Answering No
            // returns false and keeps the user on this step.
            if (!NormalizeBIWizard.GetInstance().UsigExistingPublishObject)
            {
                Message msgConfirm = new Message(Common.GetWizardTitle(), SOLDERA.NormalizeBI.ConfigurationWizard.I18N.Resource.PublishDB_SetProperty_The_SOLDERA_User_Console_schema_already_exists__Do_you_want_to_overwrite_it_, MessageBoxType.YesNo);
                msgConfirm.ShowDialog();
                if (!msgConfirm.DialogResult.Value)
                {
                    return false;
                }
            }
            
            // Sets the backing field directly, which has the same effect as the NextStep setter.
            nextStep = Service.GetService();
			Service.GetService().PreStep = this;

            return true;
		}

		#endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Repeats the constructor's selection so the radios match ConnectionType each time the
            // control loads.
            switch (NormalizeBIWizard.GetInstance().ConnectionType)
            {
                case ConnectionType.SQLServer:
                    rbtSQL.IsChecked = true;
                    break;
                case ConnectionType.Oracle:
                    rbtOracle.IsChecked = true;
                    break;
                default:
                    rbtSQL.IsChecked = true;
                    break;
            }
        }

        private void rbtExisting_Checked(object sender, RoutedEventArgs e)
        {
            NormalizeBIWizard.GetInstance().UsigExistingPublishObject = true;
        }

        private void rbtNew_Checked(object sender, RoutedEventArgs e)
        {
            NormalizeBIWizard.GetInstance().UsigExistingPublishObject = false;
        }
    }
}
