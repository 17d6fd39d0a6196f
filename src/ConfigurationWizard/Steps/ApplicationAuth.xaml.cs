/*
 * A wizard page that shows an HTML help text as a FlowDocument in a RichTextBox and offers
 * directory or Windows sign-in. Choosing Windows sign-in puts an IIS settings control into bdIIS.
 * The page exists once and is reached through GetApplicationAuth. ReadProperty binds it to the
 * NormalizeBIWizard instance, and SetProperty links it both ways with InstallationProgress.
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
public partial class ApplicationAuth : System.Windows.Controls.UserControl, MyControls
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
    /// Created on the first call and returned on every later one. The constructor is private, so
    /// this is the only way to get the page, and the page keeps its radio choice and IIS child
    /// between visits.
    /// </summary>
    static ApplicationAuth _instance = null;
    public static ApplicationAuth GetApplicationAuth()
    {
        if (_instance == null)
            _instance = new ApplicationAuth();

        return _instance;
    }
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    private ApplicationAuth()
    {
        // A failure in reading the resource, converting it or loading the XAML is logged and shown
        // in a message box. The control is still created, just without the text.
        try
        {
            InitializeComponent();

            // The string resource is HTML and is converted to XAML for the RichTextBox; the
            // Replace strips one space after each "p>" before conversion.
            string displayStr = MarkupConverter.HtmlToXamlConverter.ConvertHtmlToXaml(
                string.Format(Common.GetValueFromXAML("AppAuthLDAPExpress"), "SOLDERA User Console").Replace("p> ", "p>"), true);
            System.IO.StringReader sr = new System.IO.StringReader(displayStr);
            System.Xml.XmlReader xr = System.Xml.XmlReader.Create(sr);
            // The cast needs a FlowDocument root, which the conversion gives because its second
            // argument is true.
            FlowDocument fd = (FlowDocument)System.Windows.Markup.XamlReader.Load(xr);
            this.rtbContent.Document = fd;           
        }
        catch (Exception ex)
        {
            SOLDERALog.SOLDERALogger.SETUP.Debug("UI: ApplicationAuth", ex);
            MessageBox.Show(this.GetType() + ": " + ex.Message);
        }

        // Set after the try block so the title is present even when the text failed to load.
        this.Title = Common.GetValueFromXAML("AppAuthTitle");  
    }

    #region MyContent

    public void SetValidateApi()
    {
        // vd is a static field of ValidateClass, so the step whose SetValidateApi ran last decides
        // the validation in use.
        ValidateClass.vd = ValidateClass.ReturnTrue;
    }

    public void ReadProperty()
    {
        // Clearing first makes WPF re-evaluate the bindings even when the same wizard instance is
        // assigned again, since setting an equal value raises no change.
        this.DataContext = null;
        this.DataContext = NormalizeBIWizard.GetInstance();
    }

    public bool SetProperty()
    {
        // Always succeeds. Because both directions are linked, going back from the progress page
        // returns here.
        NextStep = InstallationProgress.GetInstallationProgress();
        InstallationProgress.GetInstallationProgress().PreStep = this;

        return true;
    }

    #endregion

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// Choosing directory sign-in drops the IIS settings control; choosing Windows sign-in creates
    /// a new one each time, so earlier entries in it are lost.
    /// </summary>
    private void rbtLDAP_Checked(object sender, RoutedEventArgs e)
    {
        this.bdIIS.Child = null;
    }

    private void rbtIISIWA_Checked(object sender, RoutedEventArgs e)
    {
        this.bdIIS.Child = new Steps.Controls.IIS();  
    }        
}
}
