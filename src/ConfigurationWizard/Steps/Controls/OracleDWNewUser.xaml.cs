using System.Windows.Controls;
using System.Windows;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls
{
    /// <summary>
	/// Interaction logic for OracleDWNewUser.xaml
    /// </summary>
	public partial class OracleDWNewUser : UserControl
	{
		public OracleDWNewUser()
		{
			InitializeComponent();
		}
    }
}
