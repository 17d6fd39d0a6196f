/*
 * Panel that sets the gbUser header after InitializeComponent. It uses the same localized format
 * string as the IIS panel, filled in with the product name.
 */
using System.Windows.Controls;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls
{
	/// <summary>
	/// Interaction logic for NBI.xaml
	/// </summary>
	public partial class NBI : UserControl
	{
		public NBI()
		{
			this.InitializeComponent();
			this.gbUser.Header = string.Format(Resource.IIS_IIS__0__User_Console, "SOLDERA User Console");
		}
	}
}
