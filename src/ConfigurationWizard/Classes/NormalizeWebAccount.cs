using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using bms.Common.Component;
using System.Xml.Serialization;
using SOLDERA.NormalizeBI.ConfigurationWizard.Classes;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using System.Linq.Expressions;
using SOLDERA.NormalizeBI.Setup;
using SOLDERA.NormalizeBI.Model;

namespace SOLDERA.NormalizeBI.ConfigurationWizard.Classes
{
    public class NormalizeWebAccount : PropertyChangedBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Public, so the caller can read the edited values from the same account object
        /// afterwards.
        /// </summary>
        public Account4Security currentAccount4Security;
        public NormalizeWebAccount(Account4Security account4Security)
        {
            currentAccount4Security = account4Security;
        }
        private String error;
        /// <summary>
        /// Plain storage for IDataErrorInfo.Error; nothing in this class sets it, so it stays null
        /// unless set from outside.
        /// </summary>
        public String Error
        {
            get { return error; }
            set { error = value; }
        }        
        #region IDataErrorInfo 成员
        /// <summary>
        /// Returns a message for an empty or blank UserName, Password or Host, or for a Port
        /// outside 1 to 65535, and null when the field is valid; any other property name throws
        /// ArgumentException, so the view must only validate these four.
        /// </summary>
        public string this[string property]
        {
            get
            {
                string result = null;

                switch (property)
                {
                    case "UserName":
                        if (string.IsNullOrWhiteSpace(this.UserName)) result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "Password":
                        if (string.IsNullOrWhiteSpace(this.Password)) result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "Host":
                        if (string.IsNullOrWhiteSpace(this.Host)) result = Common.GetValueFromXAML("NullWarning");
                        break;
                    case "Port":
                        if (this.Port < 1 || this.Port > 65535) result = I18N.Resource.NormalizeWebAccount_this_The_port_may_be_incorrect_;
                        break;
                    default:
                        throw new ArgumentException("Unrecognized property: " + property);
                }
                // Even when this field passes, the wizard's Next button is enabled only if
                // CheckAll finds every field valid; a failing field disables it.
                if (string.IsNullOrWhiteSpace(result))
                {
                    if (CheckAll())
                        NormalizeBIWizard.GetInstance().NextEnable = true;
                    else
                        NormalizeBIWizard.GetInstance().NextEnable = false;
                }
                else
                {
                    NormalizeBIWizard.GetInstance().NextEnable = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Applies the indexer's rules to all four fields at once; e.g. Port 0 with the other
        /// fields filled gives false.
        /// </summary>
        private bool CheckAll()
        { 
           bool hasUserName =! string.IsNullOrWhiteSpace(this.UserName);
           bool hasPassword =! string.IsNullOrWhiteSpace(this.Password);
           bool hasHost =! string.IsNullOrWhiteSpace(this.Host);
           bool portInRange =this.Port > 0 && this.Port <= 65535;
           return hasUserName && hasPassword && hasHost && portInRange;
        }
        #endregion

        public bool IsHttps
        {
            get
            {
                return currentAccount4Security.IsHttps;
            }
            set
            {
                currentAccount4Security.IsHttps = value;
                this.NotifyPropertyChanged(p => p.IsHttps);
            }
        }
        public string UserName
        {
            // Rebuilds the combined form: Domain "corp" and user name "bob" read back as
            // "corp\bob"; with an empty or blank Domain only the user name is returned.
            get
            {
                if (string.IsNullOrWhiteSpace(currentAccount4Security.Domain))
                    return currentAccount4Security.UserName;
                else
                    return string.Format("{0}\\{1}", currentAccount4Security.Domain, currentAccount4Security.UserName);
            }
            set
            {
                // Splits at the first backslash: "corp\bob" stores Domain "corp" and UserName
                // "bob", and "a\b\c" stores Domain "a" and UserName "b\c". A leading backslash, as
                // in "\bob", leaves Domain empty and keeps the whole string, backslash included,
                // as UserName. A null value throws here.
                if (value.Contains("\\"))
                {
                    String[] parts = value.Split('\\');
                    currentAccount4Security.Domain = parts[0];
                    if (parts[0] == "")
                        currentAccount4Security.UserName = value;
                    else
                    {
                        currentAccount4Security.UserName = value.Substring(value.IndexOf("\\")+1);
                    }
                }
                else
                {
                    // Without a backslash the domain is cleared, so a domain stored earlier does
                    // not survive.
                    currentAccount4Security.Domain = "";
                    currentAccount4Security.UserName = value;
                }
                this.NotifyPropertyChanged(p => p.UserName);
            }
        }

        public string Password
        {
            get
            {
                return currentAccount4Security.Password;
            }
            set
            {
                currentAccount4Security.Password = value;
                this.NotifyPropertyChanged(p => p.Password);
            }
        }

        public string Host
        {
            get
            {
                return currentAccount4Security.Host;
            }
            set
            {
                currentAccount4Security.Host = value;
                this.NotifyPropertyChanged(p => p.Host);
            }
        }
        public string Domain
        {
            get
            {
                return currentAccount4Security.Domain;
            }
            // Changing Domain alters what UserName returns, so the notice is raised for UserName.
            set
            {
                currentAccount4Security.Domain = value;
                this.NotifyPropertyChanged(p => p.UserName);
            }
        }
        /// <summary>
        /// No range check on set; out-of-range values are stored and then reported by validation.
        /// </summary>
        public int Port
        {
            get
            {
                return currentAccount4Security.Port;
            }
            set
            {
                currentAccount4Security.Port = value;
                this.NotifyPropertyChanged(p => p.Port);
            }
        }
        public string Url
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.Host) || this.Port > 65535 || this.Port < 1)
                    return null;
                else
                    return string.Format("{0}://{1}:{2}/soldera-admin/Services/UserRightService.asmx/GetAnalyzeSettings", IsHttps ? "https" : "http", Host, Port);
            }
        }
        /// <summary>
        /// Same check and scheme, host and port prefix as Url, ending at the GetLicenseInfo method.
        /// </summary>
        public string NormalizeLicenseUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.Host) || this.Port > 65535 || this.Port < 1)
                    return null;
                else
                    return string.Format("{0}://{1}:{2}/soldera-admin/Services/UserRightService.asmx/GetLicenseInfo", IsHttps ? "https" : "http", Host, Port);
            }
        }
        /// <summary>
        /// Same check and prefix as Url, ending at the login page instead of a service method.
        /// </summary>
        public string NormalizeLogUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.Host) || this.Port > 65535 || this.Port < 1)
                    return null;
                else
                    return string.Format("{0}://{1}:{2}/soldera-admin/login.aspx", IsHttps ? "https" : "http", Host, Port);
            }
        }
        /// <summary>
        /// Same check and prefix as Url, ending at the GetAuthenticationConfig method of the admin
        /// console service.
        /// </summary>
        public string NormalizeGetAuthenticationTypeUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.Host) || this.Port > 65535 || this.Port < 1)
                    return null;
                else
                    return string.Format("{0}://{1}:{2}/soldera-admin/Services/AdminConsoleService.asmx/GetAuthenticationConfig", IsHttps ? "https" : "http", Host, Port);
            }
        }
    }
}
