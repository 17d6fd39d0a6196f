/*
 * Code-behind for a wizard step control whose constructor only builds its XAML layout.
 */
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using System.Windows.Controls;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
    /// <summary>
    /// Interaction logic for WinAuth.xaml
    /// </summary>
    public partial class WinAuth : UserControl
    {
        public WinAuth()
        {
            // Creates the controls declared in the markup; without it the step shows nothing.
            InitializeComponent();
        }
    }
}
