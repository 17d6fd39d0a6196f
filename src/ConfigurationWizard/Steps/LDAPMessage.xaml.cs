/*
 * Window for LDAP users and authorities, bound to the wizard singleton's MyLDAP object. It sets
 * its title from a localized template and gives both lists a default sort description.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using SOLDERA.NormalizeBI.Model;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
    /// <summary>
    /// LDAPMessage.xaml 的交互逻辑
    /// </summary>
    public partial class LDAPMessage : Window
    {
        public LDAPMessage()
        {
            // Set before InitializeComponent so the XAML bindings resolve against MyLDAP from the
            // start.
            this.DataContext = NormalizeBIWizard.GetInstance().MyLDAP;
            InitializeComponent();
            Title = String.Format(Common.GetValueFromXAML("Title"), "SOLDERA User Console");  
              
            lvUser.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription());
            lvAuthority.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription());
        }

    }

}
