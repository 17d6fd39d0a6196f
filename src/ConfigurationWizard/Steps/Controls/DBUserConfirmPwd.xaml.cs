/*
 * Confirm-password control bound to the wizard singleton's NormalizeDWDB object. Its schema text
 * handler and both password change handlers each reassign NormalizeDWDBADB.User to its current
 * value, so that property's setter runs on every edit.
 */
using System.Windows;
using System.Windows.Controls;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls
{
    /// <summary>
    /// Interaction logic for DBUserConfirmPwd.xaml
    /// </summary>
    public partial class DBUserConfirmPwd : UserControl
    {
        public DBUserConfirmPwd()
        {
            // Keeps a DataContext that is already assigned and falls back to the singleton's
            // NormalizeDWDB only when none is present.
            if (null == this.DataContext)
                this.DataContext = NormalizeBIWizard.GetInstance().NormalizeDWDB;
            InitializeComponent();
        }


        /// <summary>
        /// The edited text is not read here; the handler only repeats the User reassignment.
        /// </summary>
        private void txtSchema_TextChanged(object sender, TextChangedEventArgs e)
        {
            NormalizeBIWizard.GetInstance().NormalizeDWDBADB.User = NormalizeBIWizard.GetInstance().NormalizeDWDBADB.User;
        }

        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            NormalizeBIWizard.GetInstance().NormalizeDWDBADB.User = NormalizeBIWizard.GetInstance().NormalizeDWDBADB.User;
        }

        private void passwordBoxC_PasswordChanged(object sender, RoutedEventArgs e)
        {
            NormalizeBIWizard.GetInstance().NormalizeDWDBADB.User = NormalizeBIWizard.GetInstance().NormalizeDWDBADB.User;
        }
    }
}
