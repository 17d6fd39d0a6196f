/*
 * Holds the IIS web site choice for the configuration wizard and reports it to WPF bindings
 * through change notifications and IDataErrorInfo. The constructor runs a native IIS check first.
 * Only when that check returns a blank message does it load the site list and make sure the chosen
 * site is one of the listed sites. Properties that have a setter raise a change notification each
 * time they are set.
 */
using SOLDERA.NormalizeBI.Setup.BLL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Classes
{
    public class WebServer : PropertyChangedBase, IDataErrorInfo
    {
        /// <summary>
        /// The Port of the Service.
        /// </summary>
        public const int NormalizeServicePort = 8088;
        private bool _isIISEnabled;
        private List<string> webSiteList = new List<string>();
        private bool m_IISExists;
        private string iisWebSite;
        private string validateNativeIISstr;

        private string error;
        public string Error
        {
            get { return error; }
            set { error = value; }
        }
       
        /// <summary>
        /// WPF looks up errors by property name here. Only "WebSiteList" is checked: a null or
        /// empty list gives a localized message. Any other name returns null, which means no error.
        /// </summary>
        public string this[string property]
        {
            get
            {
                string result = null;

                switch (property)
                {
                    case "WebSiteList":
                        if (WebSiteList == null || WebSiteList.Count < 1) result = Common.GetValueFromXAML("IISwebsitelistisnull");
                        break;
                }

                return result;
            }
        }
       
        public WebServer(string website)
        {
            IISWebSite = website;
            // A non-blank message from the check means IIS can't be used. The site list is then
            // not loaded, and the message stays available for binding.
            ValidateNativeIISstr = ValidateClass.ValidateNativeIIS();
            if (!string.IsNullOrWhiteSpace(ValidateNativeIISstr))
            {
                IsIISEnabled = false;
            }
            else
            {
                WebSiteList = NormalizeBIBLL.GetIISWebsiteList();
                // A blank site, or one not in the list, is replaced by the first listed site. For
                // example, "Old" with the list ["Default", "Api"] becomes "Default". An empty list
                // keeps the passed value.
                if ((!WebSiteList.Contains(IISWebSite) || string.IsNullOrWhiteSpace(IISWebSite)) && WebSiteList != null && WebSiteList.Count > 0)
                {
                    IISWebSite = WebSiteList[0];
                }
                IsIISEnabled = true;

            }

        }

        public bool IsIISEnabled
        {
            get
            {
                return _isIISEnabled;
            }
            set
            {
                _isIISEnabled = value;
                // The value is stored before the notification, so listeners read the new value.
                this.NotifyPropertyChanged(p => p.IsIISEnabled);
            }


        }

        public List<string> WebSiteList
        {
            get
            {
                return webSiteList;
            }
            set
            {
                webSiteList = value;
                this.NotifyPropertyChanged(p => p.WebSiteList);
            }
        }
       
        public bool IISExists
        {
            get
            {
                return m_IISExists;
            }
        }

        public string IISWebSite
        {

            get
            {
                return iisWebSite;
            }


            set
            {
                iisWebSite = value;
                this.NotifyPropertyChanged(p => p.IISWebSite);
            }
        }

        public string ValidateNativeIISstr
        {
            get
            {
                return validateNativeIISstr;
            }

            set
            {
                validateNativeIISstr = value;
                this.NotifyPropertyChanged(p => p.ValidateNativeIISstr);
            }

        }
        public void SelectFirstWebSite()
        {
            // This does nothing when the list is null or empty.
            if (WebSiteList != null && WebSiteList.Count > 0)
            {
                IISWebSite = WebSiteList[0];
                
            }
        }
    }
}
