/*
 * Code-behind for a credential entry control bound to the wizard singleton's NormalizeDWDBADB
 * object. Its text and password change handlers reassign NormalizeDWDB.User to its current value,
 * which runs that property's setter.
 */
using System.Windows;
using System.Windows.Controls;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls {
	/// <summary>
	/// Interaction logic for DBACredential.xaml
	/// </summary>
	public partial class DBACredential : UserControl {
		public DBACredential() {
			// Set before InitializeComponent so the markup bindings see this object as soon as
			// they are created.
			this.DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDBADB;


			InitializeComponent();
		}


		private void textBox1_TextChanged(object sender, TextChangedEventArgs e) {
			NormalizeBIWizard.GetInstance().NormalizeDWDB.User = NormalizeBIWizard.GetInstance().NormalizeDWDB.User;
		}

		private void passwordBoxC_PasswordChanged(object sender, RoutedEventArgs e) {
			NormalizeBIWizard.GetInstance().NormalizeDWDB.User = NormalizeBIWizard.GetInstance().NormalizeDWDB.User;
		}
	}
}
