/*
 * Lets the user pick SQL Server or Windows authentication for the wizard singleton's
 * NormalizeDWDBADB connection. Each radio button's Checked handler writes IsWin and puts a new
 * SQLAuth or WinAuth into the bordered container. On Loaded, the stored IsWin value decides which
 * button starts checked.
 */
using System.Windows;
using System.Windows.Controls;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls {
	/// <summary>
	///     Interaction logic for DBACredentialSQL.xaml
	/// </summary>
	public partial class DBACredentialSQL : UserControl {
		public DBACredentialSQL() {
			this.DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDBADB;

			InitializeComponent();
		}

		private void rbtDBASQLS_Checked(object sender, RoutedEventArgs e) {
			NormalizeBIWizard.GetInstance().NormalizeDWDBADB.IsWin = false;

			this.DBASQLContainer.Child = new SQLAuth();
		}

		private void rbtDBASQLWIN_Checked(object sender, RoutedEventArgs e) {
			NormalizeBIWizard.GetInstance().NormalizeDWDBADB.IsWin = true;

			this.DBASQLContainer.Child = new WinAuth();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			// Setting IsChecked here raises that button's Checked handler, which writes back the
			// same IsWin value and builds the matching child control.
			if (NormalizeBIWizard.GetInstance().NormalizeDWDBADB.IsWin)
				this.rbtDBASQLWIN.IsChecked = true;
			else {
				this.rbtDBASQLS.IsChecked = true;
			}
		}
	}
}
