/*
 * Chooses SQL Server or Windows authentication for the wizard's NormalizeDWDB connection and shows
 * the matching confirm panel, SQLAuthConfirm or WinAuthConfirm, in a bordered container. The IsWin
 * flag decides which radio button is checked, both in the constructor and on Loaded. Each Checked
 * handler writes the flag back.
 */
using System.Windows;
using System.Windows.Controls;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls {
	/// <summary>
	/// Interaction logic for DBUserConfirmPwdSQL.xaml
	/// </summary>
	public partial class DBUserConfirmPwdSQL : UserControl {
		public DBUserConfirmPwdSQL() {
			if (null != this.DataContext) {
				this.DataContext = null;
			}

			this.DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDB;

			InitializeComponent();
			
			// The cast relies on DataContext still being the DBConnect assigned above.
			if (!((DBConnect)this.DataContext).IsWin) {
				this.rbtSQLAuth.IsChecked = true;
			} else {
				this.rbtWINAuth.IsChecked = true;
			}
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			if (!((DBConnect)this.DataContext).IsWin) {
				this.rbtSQLAuth.IsChecked = true;
			} else {

				this.rbtWINAuth.IsChecked = true;

			}
		}

		private void rbtSQLAuth_Checked(object sender, RoutedEventArgs e) {
			this.bdDBUserConfirmContainer.Child = new SQLAuthConfirm();
			((DBConnect)this.DataContext).IsWin = false;
		}

		private void rbtWINAuth_Checked(object sender, RoutedEventArgs e) {
			this.bdDBUserConfirmContainer.Child = new WinAuthConfirm();
			((DBConnect)this.DataContext).IsWin = true;
		}
	}
}
