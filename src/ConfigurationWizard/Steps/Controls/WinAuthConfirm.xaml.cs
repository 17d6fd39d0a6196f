/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls
{
    public partial class WinAuthConfirm : UserControl
    {
        public WinAuthConfirm()
        {
            InitializeComponent();
        }
    }
}
