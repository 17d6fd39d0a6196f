using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using SOLDERA.NormalizeBI.ConfigurationWizard.Steps;
using bms.Common.Model;
using SOLDERALog;
using MarkupConverter;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace SOLDERA.NormalizeBI.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for Welcome.xaml
    /// </summary>
    public partial class Welcome : UserControl, MyControls
    {

        #region FIELD MEMBERS

        /// <summary>
        /// One instance per process. The constructor runs once, so the install or update text is
        /// picked on first use and never rechecked.
        /// </summary>
        private  static Welcome _instance = null;

        private UserControl nextStep;
        private UserControl preStep;
        private String title;

        #endregion


        #region CONSTRUCTOR

        /// <summary>
        /// constructor function
        /// </summary>
        private Welcome()
        {
           try
            {
                InitializeComponent(); 
                 
                  StringReader stringReader; 
                  // Only InstallWay.Update shows the update text; every other value gets the
                  // install text.
                  if (NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.InstallWay != InstallWay.Update)
                  {
                      // The resource text is a format string whose {0} and {1} take the two
                      // product names. A failure here or while parsing is caught below.
                      stringReader = new StringReader(HtmlToXamlConverter.ConvertHtmlToXaml(string.Format(Common.GetValueFromXAML("WelcomeContent"), "SOLDERA Analyze", "SOLDERA Data Platform").Replace("p> ", "p>"), true));
                  }
                  else
                  {
                      stringReader = new StringReader(HtmlToXamlConverter.ConvertHtmlToXaml(string.Format(Common.GetValueFromXAML("UpdateWelcomeContent"),"SOLDERA User Console","SOLDERA").Replace("p> ", "p>"), true));
                  }
            

               XmlReader xmlReader = XmlReader.Create(stringReader);
               System.Windows.Documents.FlowDocument doc = (System.Windows.Documents.FlowDocument)System.Windows.Markup.XamlReader.Load(xmlReader);

               Content.Document = doc;
            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Debug("UI: Welcome", ex);
                MessageBox.Show(this.GetType() + ": " + ex.Message);

            }
          
            this.Title = string.Format(Common.GetValueFromXAML("WelcomeTitle"),"SOLDERA User Console");
        }

        #endregion

        public static Welcome GetWelcome() { if (_instance == null) _instance = new Welcome(); return _instance; }


        #region PROPERTY

        /// <summary>
        /// the Next Step usercontrol property of this step
        /// </summary>
        public UserControl NextStep
        {
            get { return nextStep; }
            set { nextStep = value; }
        }
        /// <summary>
        /// The Previous Step usercontrol property of this step
        /// </summary>
        public UserControl PreStep
        {
            get { return preStep; }
            set { preStep = value; }
        }

        /// <summary>
        /// The title's name of this step showed in the header
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        #endregion

        #region FUNCTIONS


        /// <summary>
        /// initialize the property value if it needs-----called before validatio
        /// </summary>
        public void SetValidateApi()
        {
            // This page takes no input, so its validator is ReturnTrue.
            ValidateClass.vd = ValidateClass.ReturnTrue;
        }


        /// <summary>
        /// read the property from ui of this step------called after validatio
        /// </summary>
        public void ReadProperty()
        { 
        }

        /// <summary>
        /// set the property into the system wide dictionary------called after validatio
        /// </summary>
        public bool SetProperty()
        {

            // Also sets the back link, so Previous from GetInfoFromNorm returns to this page.
            NextStep =  GetInfoFromNorm.GetInstance();
            GetInfoFromNorm.GetInstance().PreStep = this;

            return true;
        }

        #endregion 
    }
}
