using System.Windows.Controls;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls
{
    /// <summary>
    /// Interaction logic for DBUser.xaml
    /// </summary>
    public partial class DBUser : UserControl
    {
        public DBUser()
        {
            InitializeComponent();
        }
    }
}
