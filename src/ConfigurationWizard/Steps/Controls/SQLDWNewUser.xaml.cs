/*
 * Hosts a new-user form. If building the XAML content throws, the exception message appears in a
 * message box and construction ends without rethrowing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls
{
    /// <summary>
	/// Interaction logic for SQLDWNewUser.xaml
    /// </summary>
	public partial class SQLDWNewUser : UserControl
	{
		public SQLDWNewUser()
		{
			try
			{
				this.InitializeComponent();
			}
			catch (Exception exp)
			{

				MessageBox.Show(exp.Message);
			}
		}
    }
}
