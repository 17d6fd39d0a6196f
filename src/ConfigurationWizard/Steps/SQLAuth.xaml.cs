using System.Windows.Controls;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
    /// <summary>
    /// Interaction logic for SQLAuth.xaml
    /// </summary>
    public partial class SQLAuth : UserControl
    {
        public SQLAuth()
        {
            InitializeComponent();
        }
    }
}
