/*
 * Panel whose note text and group box header are filled in at construction, using localized format
 * strings with the product name, once InitializeComponent has created tbNote and gbUse.
 */
using System.Windows.Controls;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls
{
	/// <summary>
	/// Interaction logic for IIS.xaml
	/// </summary>
	public partial class IIS : UserControl {
		public IIS() {
			this.InitializeComponent();
			this.tbNote.Text = string.Format(Common.GetValueFromXAML("AppAuthBINote"), "SOLDERA User Console");

			this.gbUse.Header = string.Format(Resource.IIS_IIS__0__User_Console, "SOLDERA User Console");
		}
	}
}
