/*
 * Shows the wizard's memory settings step and checks the machine's memory before any other work on
 * this step. One shared instance binds to the wizard's memory module. ReadProperty reloads that
 * module from the current service settings. SetProperty writes the module back, links the
 * installation progress step as next, and turns a non-blank warning into a Yes/No choice. When the
 * control loads on a machine below either memory minimum, the whole process ends.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
	/// <summary>
	/// Interaction logic for MemoryConfig.xaml
	/// </summary>
	public partial class MemoryConfig : UserControl, MyControls
	{
		#region Properties

		private static MemoryConfig _instance = null;

		public static MemoryConfig GetInstance()
		{
            if (_instance == null)
				_instance = new MemoryConfig();
			return _instance;
		}

		/// <summary>
		/// Read once when the instance is built, so this refers to whatever module object the
		/// wizard held at that moment.
		/// </summary>
		public Classes.MemoryModule Memory_Module = NormalizeBIWizard.GetInstance().Memory_Module;

		#endregion

		private MemoryConfig()
		{
			// If the markup fails to load, the error is logged and shown but not rethrown, so
			// Title is still set below.
			try
			{
				InitializeComponent();
                this.DataContext = Memory_Module;
            }
            catch (Exception e)
            {
                SOLDERALog.SOLDERALogger.SETUP.Debug("UI: MemoryConfig", e);
                MessageBox.Show(this.GetType() + ": " + e.Message);
			}

            Title = "Memory Configuration";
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
			ValidateClass.vd = ValidateClass.ValidateMemory;
		}

		public void ReadProperty()
		{
			// Refills the module from the configured service, passing true only when the install
			// way is REMOTE. The DataContext is then assigned again so the view binds to the
			// refreshed values.
			Memory_Module.GetMemoryModule(NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.Service, NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.InstallWay == bms.Common.Model.InstallWay.REMOTE);

            this.DataContext = Memory_Module;
		}

		public bool SetProperty()
		{
			// The links are set before the save, so they are in place even when the save fails and
			// false is returned.
			NextStep = InstallationProgress.GetInstallationProgress();
			InstallationProgress.GetInstallationProgress().PreStep = this;

			try
			{
				Memory_Module.SetMemoryModule(NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.Service);
			}
			catch (Exception e)
			{
				NormalizeBIWizard.GetInstance().ValidateMessage = SOLDERA.NormalizeBI.ConfigurationWizard.I18N.Resource.Set_Memory_Error;
				SOLDERALog.SOLDERALogger.SETUP.Error(e);
				return false;
			}

			// WarnMessage is static on MemoryModule and is read only after a successful save. A
			// blank one lets the step pass; otherwise the user's Yes or No answer is the result.
			if (string.IsNullOrWhiteSpace(Classes.MemoryModule.WarnMessage))
			{
				return true;
			}
			else
			{
				Message message = new Message(Common.GetWizardTitle(), Classes.MemoryModule.WarnMessage, MessageBoxType.YesNo);
				message.ShowDialog();

				return message.DialogResult.Value;
			}

		}

        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Failing either minimum is enough: memory above MinValue but below MinSearchValue
            // still ends the process. The message gets SuggestMinValue, the measured size and the
            // product name as its format arguments, and after a one second pause the process exits
            // with code 1.
            if (Memory_Module.PhysicalMemorySize < Classes.MemoryModule.MinValue || Memory_Module.PhysicalMemorySize < Classes.MemoryModule.MinSearchValue)
            {
                Message message = new Message(Common.GetWizardTitle(), string.Format(SOLDERA.NormalizeBI.ConfigurationWizard.I18N.Resource.MemoryConfig_UserControl_Loaded_You_can_not_install_Analyze_in_current_computer__because_the_available_memory_should_be_higher_than__0__MB_, Classes.MemoryModule.SuggestMinValue, Memory_Module.PhysicalMemorySize, "SOLDERA User Console"), MessageBoxType.OK);
                message.ShowDialog();
                System.Threading.Thread.Sleep(1000);
                Environment.Exit(1);
            }

			tbDescrib.Text = string.Format(Common.GetValueFromXAML("memorydescrib"),"SOLDERA User Console");
        }
	}
}
