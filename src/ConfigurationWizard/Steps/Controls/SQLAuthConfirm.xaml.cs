using System.Windows.Controls;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls
{
	/// <summary>
	/// Interaction logic for SQLAuthConfirm.xaml
	/// </summary>
	public partial class SQLAuthConfirm : UserControl
	{
		/// <summary>
		/// Confirmation variant of SQL login entry, created by DBUserConfirmPwdSQL.
		/// </summary>
		public SQLAuthConfirm()
		{
			this.InitializeComponent();
		}
	}
}
