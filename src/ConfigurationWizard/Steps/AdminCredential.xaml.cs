/*
 * A single wizard page for the administrator credentials. The constructor fills the group headers
 * and notes from resource strings, formatting each with the same fixed console name. It does not
 * hold its own fields: ReadProperty binds the page to the shared NormalizeBIWizard object, so its
 * values live there. SetProperty links this page to the ApplicationAuth page in both directions
 * before the wizard moves on.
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
public partial class AdminCredential : UserControl, MyControls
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

    #region static method
    /// <summary>
    /// Created on the first call and reused after that, so the wizard gets back the same page, with
    /// its NextStep and PreStep links, on every visit.
    /// </summary>
    static AdminCredential _instance = null;
    public static AdminCredential GetAdminCredential()
    {
        if (_instance == null)
        {
            _instance = new AdminCredential();
        }

        return _instance;
    }
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    private AdminCredential()
    {
        // Only InitializeComponent and the header text are guarded. A failure here is logged and
        // shown in a message box, and the constructor then goes on to set Title and tbNote.
        try
        {
            InitializeComponent();
            this.gbAdmin.Header = string.Format(I18N.Resource.AdminCredential_AdminCredential__0__Server_Administration, "SOLDERA User Console");
            this.gbContentAdmin.Header = string.Format(I18N.Resource.AdminCredential_AdminCredential__0__Content_Administration, "SOLDERA User Console");
            this.textBlock11.Text = string.Format(Common.GetValueFromXAML("AdminstratorAuthContentNote"), "SOLDERA User Console");           
        }
        catch (Exception ex)
        {
            SOLDERALog.SOLDERALogger.SETUP.Debug("UI: AdminCredential", ex);
            MessageBox.Show(this.GetType() + ": " + ex.Message);
        }

        this.Title = Common.GetValueFromXAML("AdminstratorAuthTitle");   
        this.tbNote.Text = string.Format(Common.GetValueFromXAML("AdminstratorAuthServerNote"), "SOLDERA User Console");
    }

    #region MyContent

    public void SetValidateApi()
    {
        // Points the shared validator hook at ValidateClass.ReturnTrue.
        ValidateClass.vd = ValidateClass.ReturnTrue;
    }

    public void ReadProperty()
    {
        // Clearing the DataContext first makes WPF re-evaluate the bindings, because assigning the
        // same singleton again would raise no change.
        this.DataContext = null;
        this.DataContext = NormalizeBIWizard.GetInstance();
    }

    public bool SetProperty()
    {
        // Sets the forward link and ApplicationAuth's back link together, then returns true
        // unconditionally.
        this.NextStep = ApplicationAuth.GetApplicationAuth();
        ApplicationAuth.GetApplicationAuth().PreStep = this;
        return true;
    }

    #endregion

}
}
