/*
 * Authentication picker for whatever DBConnect reaches it as DataContext, because this control
 * sets none itself. The Checked handlers swap bdControl's child between SQLAuth and WinAuth and
 * record IsWin. Loaded checks the button that matches the stored flag.
 */
namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls {
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for DBUserSQL.xaml
	/// </summary>
	public partial class DBUserSQL : UserControl {
		public DBUserSQL() {
			InitializeComponent();
		}

		private void rbtSA_Checked(object sender, RoutedEventArgs e) {
			this.bdControl.Child = new SQLAuth();
			((Module.DBConnect)this.DataContext).IsWin = false;
		}

		private void rbtWA_Checked(object sender, RoutedEventArgs e) {
			this.bdControl.Child = new WinAuth();
			((Module.DBConnect)this.DataContext).IsWin = true;
		}


		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			// Each cast throws if DataContext is not a DBConnect, and a null context causes a
			// NullReferenceException when IsWin is read.
			if (!((Module.DBConnect)this.DataContext).IsWin) {
				this.rbtSA.IsChecked = true;
			} else {
				this.rbtWA.IsChecked = true;
			}
		}

		private void Grid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			if (null != this.bdControl.Child) {
				if (((Module.DBConnect) this.DataContext).Name != "Publish") {
					if (!((Module.DBConnect)this.DataContext).IsWin) {
					} else {
					}
				} else {
					if (!((Module.DBConnect)this.DataContext).IsWin) {
					} else {
					}
				}
			}
		}
	}
}
