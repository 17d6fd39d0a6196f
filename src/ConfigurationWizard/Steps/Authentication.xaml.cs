/*
 * A single wizard page where the user picks LDAP/AD or Windows sign-in. The radio buttons' Checked
 * handlers write the choice straight into NormalizeBIWizard.UserAuthentication, and Loaded sets
 * the radio buttons from that value. SetProperty chooses the next page from the radio button: the
 * LDAP page, or the installation progress page. On any install other than a fresh one, switching
 * away from the mode saved last time needs a yes/no confirmation, and a yes clears the service
 * account fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using SOLDERA.NormalizeBI.ConfigurationWizard.Steps;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using SOLDERA.NormalizeBI.Setup.BLL;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps
{
public partial class Authentication : UserControl, MyControls
{
    #region member property

    private System.Windows.Controls.UserControl nextStep = null;
    public System.Windows.Controls.UserControl NextStep
    {
        get { return nextStep; }
        set { nextStep = value; }
    }

    private System.Windows.Controls.UserControl preStep = null;
    public System.Windows.Controls.UserControl PreStep
    {
        get { return preStep; }
        set { preStep = value; }
    }

    private string title = "";
    public string Title
    {
        get { return this.title; }
        set { title = value; }
    }

    #endregion

    #region static mothod

    static Authentication _instance = null;
    public static Authentication GetAuthentication()
    {
        if (_instance == null)
            _instance = new Authentication();

        return _instance;
    }

    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    private Authentication()
    {
        try
        {
            InitializeComponent();      
        }
        catch (Exception ex)
        {
            SOLDERALog.SOLDERALogger.SETUP.Debug("UI: Authentication", ex);
            MessageBox.Show(this.GetType() + ": " + ex.Message);
        }

        // The title is fixed text here and is not read from a XAML resource.
        this.Title = "Select Authentication Method";      
    }

    #region MyContent

    public void SetValidateApi()
    {
        ValidateClass.vd = ValidateClass.ReturnTrue;
    }

    /// <summary>
    /// Nothing to load, because UserControl_Loaded sets the radio buttons from the wizard each time
    /// the page is shown.
    /// </summary>
    public void ReadProperty()
    {

    }

    public bool SetProperty()
    {
        NormalizeBIWizard wizard = NormalizeBIWizard.GetInstance();
        // Loaded always checks one of the two buttons, so IsChecked holds a value here. Both
        // branches also set the next page's PreStep back to this page.
        if (rbtLDAPAD.IsChecked.Value)
        {
            this.nextStep = LDAP.GetLDAP();
            LDAP.GetLDAP().PreStep = this;
        }
        else
        {
            this.NextStep = InstallationProgress.GetInstallationProgress();
            InstallationProgress.GetInstallationProgress().PreStep = this;
        }

        SOLDERALog.SOLDERALogger.SETUP.Debug(string.Format(I18N.Resource.Authentication_SetProperty_Create_DW_Database_Way__0_, wizard.DWDatabaseWay.ToString()));
        // Example: with InstallState Upgrade, LastAuthenticationMode LDAP and a current choice of
        // WA, the condition is true and the warning is shown. On a FreshInstall the last mode is
        // never compared.
        if (wizard.InstallState != bms.Common.Model.InstallState.FreshInstall && wizard.CurrentNormalizeConfig.NBI.NBIApplication.LastAuthenticationMode != wizard.UserAuthentication)
        {
            Message msgDlg = new Message(Common.GetWizardTitle(), Common.GetValueFromXAML("swichwarningldaptowa"), MessageBoxType.YesNo);
            msgDlg.ShowDialog();
            // Answering No returns false and leaves the service fields untouched, although
            // NextStep has already been reassigned above.
            if (!msgDlg.DialogResult.Value)
                return false;
            // The stored service account is cleared, so it has to be entered again for the new
            // authentication mode.
            wizard.ServicePassword = "";
            wizard.ServiceUserName = "";
            wizard.ServicePasswordConfirm = "";
        }               
        return true;
    }
    #endregion

    /// <summary>
    /// The handlers update the wizard as soon as a button is checked, so UserAuthentication already
    /// matches the UI before SetProperty runs.
    /// </summary>
    private void rbtLDAPAD_Checked(object sender, RoutedEventArgs e)
    {
        NormalizeBIWizard.GetInstance().UserAuthentication = bms.Common.Model.ApplicationAuth.LDAP;        
    }
    private void rbtWINAuthenctication_Checked(object sender, RoutedEventArgs e)
    {
        NormalizeBIWizard.GetInstance().UserAuthentication = bms.Common.Model.ApplicationAuth.WA;
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        // Any value other than LDAP checks the Windows button. If that button was not already
        // checked, its Checked handler then writes WA back into the wizard.
        if(NormalizeBIWizard.GetInstance().UserAuthentication == bms.Common.Model.ApplicationAuth.LDAP)
            rbtLDAPAD.IsChecked = true;
        else
            rbtWINAuthenctication.IsChecked = true;

        this.txtAuthentication.Text = string.Format(Common.GetValueFromXAML("SelectAuthenticationMethodLDAP"), "SOLDERA User Console");
        this.tbSelectAuthenticationMethod.Text = string.Format(Common.GetValueFromXAML("SelectAuthenticationMethodWindows"), "SOLDERA User Console");
        this.tbSelectAuthenticationMethod1.Text = string.Format(Common.GetValueFromXAML("SelectAuthenticationMethodWindows1"), "SOLDERA User Console");
    }
}
}
