/*
 * Validates the pages of a setup wizard, one check per page: IIS, licence, replies from the
 * Normalize service, memory sizes, the publish and data-warehouse databases, LDAP settings and the
 * Windows service account. Most methods return a bool, and all share state through the
 * NormalizeBIWizard singleton: a failure puts user-facing text into ValidateMessage, and a pass
 * writes results such as SecuritySetting, licence flags, UseExistingSchema or LDAP lists back for
 * later pages. DoWork runs one such method through a delegate and records its result, with a
 * Refreshing marker set around the call. Service replies come from NormalizeBIBLL.GetNormalizeInfo
 * through three-attempt retry helpers; each reply is XML whose root text holds a second serialized
 * XML object. LDAP checks run in a fixed order: a single connection test, then users, authorities
 * and groups, each retried up to three times.
 */
using bms.Common;
using bms.Common.Configuration;
using bms.Common.Model;
using bms.Common.Util;
using SOLDERA.NormalizeBI.ConfigurationWizard.Classes;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using SOLDERA.NormalizeBI.Model;
using SOLDERA.NormalizeBI.Setup;
using SOLDERA.NormalizeBI.Setup.BLL;
using SOLDERA.NormalizeBI.Setup.I18N;
using SOLDERALog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;

namespace SOLDERA.NormalizeBI
{
    /// <summary>
    /// Apart from DoWork, which is the one instance method, every method is static. The class keeps
    /// no state of its own besides vd, and it reads and writes everything else on
    /// NormalizeBIWizard.GetInstance().
    /// </summary>
    public class ValidateClass
    {
        public static MyDelegate vd; //validate delegate

        /// <summary>
        /// Runs one validator and publishes its outcome on the wizard. ValidateMessage is cleared
        /// and ValidateResult forced to false before the call, so while o runs the wizard shows no
        /// message and no pass. Refreshing is 3 during the call and 0 after it. A null o leaves the
        /// wizard untouched. If o throws, as ValidateIIS can, the exception leaves here with
        /// Refreshing still 3 and ValidateResult false.
        /// </summary>
        public void DoWork(MyDelegate o)
        {
            if (o != null)
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = "";
                NormalizeBIWizard.GetInstance().Refreshing = 3;
                NormalizeBIWizard.GetInstance().ValidateResult = false;
                NormalizeBIWizard.GetInstance().ValidateResult = o();
                NormalizeBIWizard.GetInstance().Refreshing = 0;
            }
        }
        /// <summary>
        /// Has the shape DoWork calls (no arguments, bool result), so passing it to DoWork records
        /// a pass with nothing checked.
        /// </summary>
        public static bool ReturnTrue()
        {
            return true;
        }
        /// <summary>
        /// Returns an empty string for a pass and otherwise the text to show. The site list is read
        /// only when NormalizeBIBLL reports native IIS as available; when it is not, nothing is
        /// checked and "" comes back. A null or empty site list gives the localized
        /// IISwebsitelistisnull text. Any exception, including one from creating IISServer or
        /// reading Sites, is logged at Info level and its Message is returned as the failure text.
        /// </summary>
        public static String ValidateNativeIIS()
        {
            try
            {
                if (NormalizeBIBLL.IsNativeIISavailable())
                {
                    IIS.IISServer s = new IIS.IISServer();

                    List<string> names = s.Sites;
                    // Both a null list and zero sites count as failure; a single site is enough to
                    // pass.
                    if (names == null || names.Count < 1)
                    {
                       
                        return ConfigurationWizard.Common.GetValueFromXAML("IISwebsitelistisnull");
                    }
                   
                }
            }
            catch (System.Exception ex)
            {
                SOLDERALogger.SETUP.Info(Resource.ValidateClass_ValidateNativeIIS_Native_IIS_is_not_available_, ex);
                return ex.Message;
            }
            return "";
        }
        /// <summary>
        /// Checks three things in a fixed order and stops at the first failure: the WebServer
        /// IsIISEnabled flag, then the native IIS site list, then NormalizeBIBLL.IISExists. Unlike
        /// most validators here, it rethrows after storing the exception text in ValidateMessage.
        /// Callers such as DoWork and ValidateServiceIIS therefore receive the exception instead of
        /// false.
        /// </summary>
        public static bool ValidateIIS()
        {
            try
            {
                
                if (!NormalizeBIWizard.GetInstance().WebServer.IsIISEnabled)
                {
                    NormalizeBIWizard.GetInstance().ValidateMessage = Resource.ValidateClass_ValidateIIS_IIS_is_unavailable__Please_install_the_IIS_component_and_re_run_Configuration_Wizard_;
                    return false;

                }
                // A failure here shows the message that ValidateNativeIIS returns.
                if (!ValidateNativeIISAvalid())
                {
                    return false;
                }
                if (!NormalizeBIBLL.IISExists())
                {
                    NormalizeBIWizard.GetInstance().ValidateMessage = Resource.ValidateClass_ValidateIIS_IIS_service_is_not_detected__Please_make_sure_it_is_started_;
                    return false;
                }
            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Error("UI: ", ex);
                NormalizeBIWizard.GetInstance().ValidateMessage = ex.Message;
                throw;
            }
            return true;
        }
        /// <summary>
        /// Stores whatever ValidateNativeIIS returns in ValidateMessage, so a pass also overwrites
        /// any earlier message with an empty string. Whitespace-only text counts as a pass.
        /// </summary>
        public static bool ValidateNativeIISAvalid()
        {
            NormalizeBIWizard.GetInstance().ValidateMessage = ValidateNativeIIS();
            if (!String.IsNullOrWhiteSpace(NormalizeBIWizard.GetInstance().ValidateMessage))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Any status other than Active, and any exception while reading the licence, fails the step.
        /// </summary>
        public static bool ValidateLicense()
        {
            try
            {
               
                if (NormalizeBIBLL.GetPentahoLicense().Status != LicenseStatus.Active)
                {
                    NormalizeBIWizard.GetInstance().ValidateMessage = ConfigurationWizard.Common.GetValueFromXAML("Licenseisinvaild");
                    return false;
                }
                 return true;
            }
            catch (Exception ex)
            {
                // The exception text, not the localized licence message, becomes what the user
                // sees.
                NormalizeBIWizard.GetInstance().ValidateMessage = ex.Message;
                SOLDERALogger.SETUP.Error("UI: ", ex);
                return false;
            }
        }

        /// <summary>
        /// Fetches the security setting and then the licence from the Normalize service. Each
        /// helper returns null or blank on success and a reason otherwise. The detailed reason goes
        /// only to the log, while the user always sees the same generic can-not-get-info text. Both
        /// helpers call GetAuthenticationType, so one run asks the service for the authentication
        /// type twice. Each fetch can take up to three attempts with ten-second pauses.
        /// </summary>
        public static bool ValidateNormService()
        {
            try
            {
                String ret = GetSecuritySetting();
                if (!String.IsNullOrWhiteSpace(ret))
                {
                    SOLDERALogger.SETUP.Error(ret);
                    
                    NormalizeBIWizard.GetInstance().ValidateMessage = Resource.ValidateClass_ValidateNormService_Can_not_get_right_info_from_Normalize_Service_;
                    return false;
                }
                // Runs only after the security setting succeeded, so
                // NormalizeBIWizard.SecuritySetting has already been replaced when the licence
                // check begins; a licence failure does not roll it back.
                ret = GetNormalizeLicense();
                if (!String.IsNullOrWhiteSpace(ret))
                {
                    SOLDERALogger.SETUP.Error(ret);
                    NormalizeBIWizard.GetInstance().ValidateMessage = Resource.ValidateClass_ValidateNormService_Can_not_get_right_info_from_Normalize_Service_;
                    return false;
                }
               
                return true;
            }
            catch (System.Exception ex)
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = Resource.ValidateClass_ValidateNormService_Can_not_get_right_info_from_Normalize_Service_;

                SOLDERALogger.SETUP.Error("UI: ", ex);
                return false;
            }
        }
        /// <summary>
        /// Calls the service without the log URL and local flag that GetXmlStrFromNormalize passes,
        /// and retries while the reply is blank or begins with "Error". At most three attempts are
        /// made. An exception is logged and leaves returnStr as it was, so a throw on the first
        /// attempt counts as a blank reply. Every failed attempt, including the third, is followed
        /// by a 10-second sleep. Three failures therefore block the calling thread for at least 30
        /// seconds before the last reply (blank or an Error text) is returned.
        /// </summary>
        static String GetXmlStrFromUnAuthNormalize(NormalizeWebAccount nwAccount,String url)
        {
            int times = 3;
            int count = 0;
            String returnStr = "";
            while (count < times && (String.IsNullOrWhiteSpace(returnStr) || returnStr.StartsWith("Error")))
            {
                try
                {
                    // A Domain of "." is sent as an empty domain; any other value, including null,
                    // is passed on unchanged.
                    returnStr = NormalizeBIBLL.GetNormalizeInfo(url, nwAccount.currentAccount4Security.UserName, nwAccount.Password, nwAccount.Domain == "." ? "" : nwAccount.Domain, 60000);
                }
                catch (Exception ex) {
                    SOLDERALogger.SETUP.Error(ex);
                }
                count++;
                if (String.IsNullOrWhiteSpace(returnStr) || returnStr.StartsWith("Error"))
                {
                    SOLDERALogger.SETUP.InfoFormat(Resource.ValidateClass_GetNormalizeLicense_Try_to_get_information_from_Normalize_Service__Times__0_,count,url);
                    System.Threading.Thread.Sleep(10000);
                }
            }
            return returnStr;
        }
        /// <summary>
        /// Uses the same retry rule as GetXmlStrFromUnAuthNormalize: three attempts, a retry on a
        /// blank or "Error"-prefixed reply, and a 10-second sleep after each failure. The
        /// difference is that logUrl and isLocal are forwarded to GetNormalizeInfo. Example:
        /// replies "", "Error: x", "&lt;r&gt;…&lt;/r&gt;" make three attempts with two sleeps and
        /// return the XML. Three "Error" replies return the last one.
        /// </summary>
        static String GetXmlStrFromNormalize(NormalizeWebAccount nwAccount, String url, String logUrl, bool isLocal)
        {
            int times = 3;
            int count = 0;
            String returnStr = "";
            while (count < times && (String.IsNullOrWhiteSpace(returnStr) || returnStr.StartsWith("Error")))
            {
                try
                {
                    returnStr = NormalizeBIBLL.GetNormalizeInfo(url, nwAccount.currentAccount4Security.UserName, nwAccount.Password, nwAccount.Domain == "." ? "" : nwAccount.Domain, 60000, logUrl, isLocal);
                }
                catch (Exception ex)
                {
                    SOLDERALogger.SETUP.Error(ex);
                }
                count++;
                if (String.IsNullOrWhiteSpace(returnStr) || returnStr.StartsWith("Error"))
                {
                    SOLDERALogger.SETUP.InfoFormat(Resource.ValidateClass_GetNormalizeLicense_Try_to_get_information_from_Normalize_Service__Times__0_, count, url);
                    System.Threading.Thread.Sleep(10000);
                }
            }
            return returnStr;
        }
        /// <summary>
        /// Returns null when the licence allows the wizard, and otherwise the text to report. The
        /// root inner text of the reply is serialized XML of a ValueDict, and fewer than two
        /// entries is treated as a bad reply. On a usable reply, the IsTrial, HasAnalyze and
        /// HasConsole values are written onto CurrentNormalizeConfig.NBI before HasConsole is
        /// judged, so they stay set even when the method then fails. A throw from
        /// GetAuthenticationType or from parsing lands in the catch and returns the exception
        /// message.
        /// </summary>
        public static String GetNormalizeLicense()
        {
            try
            {
                NormalizeWebAccount nwAccount = NormalizeBIWizard.GetInstance().NormalizeWebAccount;
                bool isLocal = GetAuthenticationType();
                String returnStr = GetXmlStrFromNormalize(nwAccount, nwAccount.NormalizeLicenseUrl, nwAccount.NormalizeLogUrl, isLocal);

                // A blank reply after all retries reports the generic service text. An
                // Error-prefixed reply is passed back as it is, so the caller logs the service's
                // own wording.
                if (String.IsNullOrWhiteSpace(returnStr))
                {
                    SOLDERALogger.SETUP.Error(Resource.ValidateClass_ValidateNormService_Can_not_get_right_info_from_Normalize_Service_);
                    return Resource.ValidateClass_ValidateNormService_Can_not_get_right_info_from_Normalize_Service_;
                }
                if (returnStr.StartsWith("Error"))
                {
                    SOLDERALogger.SETUP.Error(returnStr);
                    return returnStr;
                }
                XmlDocument doc = new XmlDocument();
                // With XmlResolver set to null, LoadXml does not resolve external DTDs or entities
                // named in the service reply.
                doc.XmlResolver = null;
                doc.LoadXml(returnStr);
                // DocumentElement.InnerText drops the outer wrapper and gives the unescaped inner
                // XML as plain text, which is then deserialized into the dictionary.
                string dicStr = doc.DocumentElement.InnerText;
                ValueDict dict = SerializeHelper.DeSerilizeObjectByXMLString<ValueDict>(dicStr);
                if (dict.Count < 2)
                {
                    SOLDERALogger.SETUP.ErrorFormat(Resource.ValidateClass_GetNormalizeLicense_Get_Normalize_license_information_error__url__0_, nwAccount.NormalizeLicenseUrl);
                    return String.Format(Resource.ValidateClass_GetNormalizeLicense_Get_Normalize_license_information_error__url__0_, nwAccount.NormalizeLicenseUrl);
                }
                NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.IsTrialLicense = dict.GetDictVal<bool>("IsTrial");
                NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.ContainAnalyzeLicense = dict.GetDictVal<bool>("HasAnalyze");
                // Without HasAnalyze, the Analyze component is marked NoInstall.
                // ValidateServiceIIS later reads ContainAnalyzeLicense to decide whether the
                // service account is checked.
                if (!NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.ContainAnalyzeLicense)
                {
                    NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.AnalyzeInstallState = InstallState.NoInstall;
                }
                NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.ContainUserConsole = dict.GetDictVal<bool>("HasConsole");
                // Missing HasConsole is a failure. The message is formatted with the console
                // product name as its only argument, after the flags above are already stored.
                if (!NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.ContainUserConsole)
                {
                    return String.Format(Resource.ValidateClass_GetNormalizeLicense_Your_license_does_not_contain_User_Console_and_Analyze_feature__You_can_not_use_the_wizar_, "SOLDERA User Console");
                }
                return null;
            }
            catch (System.Exception ex)
            {
                SOLDERALogger.SETUP.Error("UI: ", ex);
                return ex.Message;
            }

        }

        /// <summary>
        /// Queries the service's authentication-type URL, without the isLocal flag that this method
        /// itself computes. Returns true only when the root element's text contains WA wrapped in
        /// double quotes; the quotes are part of the match, so a bare WA gives false. A blank reply
        /// after retries throws. That exception and any parse failure are logged and rethrown, so
        /// callers must catch. An Error-prefixed reply gets no special handling and goes straight
        /// to LoadXml.
        /// </summary>
        public static bool GetAuthenticationType()
        {
            try
            {
                NormalizeWebAccount nwAccount = NormalizeBIWizard.GetInstance().NormalizeWebAccount;
                string returnStr = GetXmlStrFromUnAuthNormalize(nwAccount, nwAccount.NormalizeGetAuthenticationTypeUrl);

                if (String.IsNullOrWhiteSpace(returnStr))
                {
                    SOLDERALogger.SETUP.Error(Resource.ValidateClass_GetAuthenticationType_Can_not_get_authentication_type_from_normalize_service_);
                    throw new Exception(Resource.ValidateClass_GetAuthenticationType_Can_not_get_authentication_type_from_normalize_service_);
                }
                XmlDocument doc = new XmlDocument();
                // The resolver is switched off here as well, before the reply is parsed.
                doc.XmlResolver = null;
                doc.LoadXml(returnStr);
                string authType = doc.DocumentElement.InnerText;
                // The raw authentication-type text is logged before the check, so the log shows
                // what the service sent even when the result is false.
                SOLDERALogger.SETUP.InfoFormat("Authentication type: {0}",authType);
                if (authType.Contains("\"WA\""))
                    return true;
                else
                    return false;

            }
            catch (System.Exception ex)
            {
                SOLDERALogger.SETUP.Error("UI: ", ex);
                throw ex;
            }

        }
        /// <summary>
        /// Returns null after storing a usable SecuritySetting on the wizard, or a reason text
        /// otherwise. The reply is unwrapped the same way as the licence: the root inner text is
        /// deserialized, here into SecuritySetting. Blank and Error-prefixed replies, and any
        /// exception, including one rethrown by GetAuthenticationType, come back as text rather
        /// than as a throw.
        /// </summary>
        public static String GetSecuritySetting()
        {
            try
            {
              
                NormalizeWebAccount nwAccount = NormalizeBIWizard.GetInstance().NormalizeWebAccount;
                bool isLocal = GetAuthenticationType();
                String returnStr = GetXmlStrFromNormalize(nwAccount, nwAccount.Url, nwAccount.NormalizeLogUrl, isLocal);
                
                if (String.IsNullOrWhiteSpace(returnStr))
                {
                    SOLDERALogger.SETUP.Error(Resource.ValidateClass_ValidateNormService_Can_not_get_right_info_from_Normalize_Service_);
                    return Resource.ValidateClass_ValidateNormService_Can_not_get_right_info_from_Normalize_Service_;
                }
                if (returnStr.StartsWith("Error"))
                {
                    SOLDERALogger.SETUP.Error(returnStr);
                    return returnStr;
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(returnStr);
                string settingXml = doc.DocumentElement.InnerText;
                SecuritySetting securitySetting = SerializeHelper.DeSerilizeObjectByXMLString<SecuritySetting>(settingXml);
                // The setting is rejected when the publish database host is blank, or when user
                // authentication is neither local nor windows and the LDAP URL is blank. Example:
                // ldap authentication with an empty LDAP URL fails, while windows authentication
                // with an empty LDAP URL passes as long as Publish_DBConnection.Host is set. Only
                // a setting that passes is copied onto NormalizeBIWizard.SecuritySetting.
                if ((securitySetting.LDAP.UserAuthentication != ApplicationAuth.local && securitySetting.LDAP.UserAuthentication != ApplicationAuth.windows && String.IsNullOrWhiteSpace(securitySetting.LDAP.URL)) || String.IsNullOrWhiteSpace(securitySetting.Publish_DBConnection.Host))
                {
                    SOLDERALogger.SETUP.Error(Resource.ValidateClass_GetSecuritySetting_Get_incorrect_info_);
                    return Resource.ValidateClass_GetSecuritySetting_Get_incorrect_info_;
                }
                NormalizeBIWizard.GetInstance().SecuritySetting = securitySetting;
                return null;
            }
            catch (System.Exception ex)
            {
                SOLDERALogger.SETUP.Error("UI: ", ex);
                return ex.Message;
            }

        }
        /// <summary>
        /// Passes only while the wizard's InstallState is InstallationStarting. Every other state
        /// fails without setting ValidateMessage.
        /// </summary>
        public static bool ValidateInstallationProgress()
        {
            if (NormalizeBIWizard.GetInstance().InstallState == bms.Common.Model.InstallState.InstallationStarting)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Hard limits decide the result: MemorySize at least MinValue, SearchMemorySize at least
        /// MinSearchValue, and their sum no more than PhysicalMemorySize. Softer checks against the
        /// SuggestMin values and AvailableSize only produce a warning in MemoryModule.WarnMessage.
        /// WarnMessage is cleared first, so a pass with no warning leaves it empty. Each warning
        /// replaces the previous one, so only the last matching condition is kept, although every
        /// matching warning is logged.
        /// </summary>
        public static bool ValidateMemory()
        {
            MemoryModule.WarnMessage = "";
            int totalSize = NormalizeBIWizard.GetInstance().Memory_Module.PhysicalMemorySize;
            int memorySize = NormalizeBIWizard.GetInstance().Memory_Module.MemorySize;
            int searchMemorySize = NormalizeBIWizard.GetInstance().Memory_Module.SearchMemorySize;
            // Example: total 16384, available 8000, memory 6000 and search 4000, with both
            // minimums met. The sum 10000 is within 16384, so the step passes. Neither value alone
            // exceeds 8000, but 10000 > 8000 sets the combined-memory warning as the kept message.
            if (memorySize >= MemoryModule.MinValue && searchMemorySize >= MemoryModule.MinSearchValue && memorySize + searchMemorySize <= totalSize)
            {
                int availableSize = NormalizeBIWizard.GetInstance().Memory_Module.AvailableSize;
                string warnMessage = "";
                if (memorySize < MemoryModule.SuggestMinValue)
                {
                    warnMessage = String.Format(Resource.ValidateClass_ValidateMemory_Memory_size_can_not_less_than__0__, "Maximum RAM");
                    SOLDERALogger.SETUP.Warn(warnMessage);
                }
                if (memorySize > availableSize)
                {
                    warnMessage = String.Format(Resource.ValidateClass_ValidateMemory_Memory_size_can_not_higer_than__0__, "Maximum RAM", "SOLDERA User Console");
                    SOLDERALogger.SETUP.Warn(warnMessage);
                }
                if (searchMemorySize< MemoryModule.SuggestSearchMinValue)
                {
                    warnMessage = String.Format(Resource.ValidateClass_ValidateMemory_Memory_size_can_not_less_than__0__, "Maximum Search RAM");
                    SOLDERALogger.SETUP.Warn(warnMessage);
                }
                if (searchMemorySize > availableSize)
                {
                    warnMessage = String.Format(Resource.ValidateClass_ValidateMemory_Memory_size_can_not_higer_than__0__, "Maximum Search RAM", "SOLDERA User Console");
                    SOLDERALogger.SETUP.Warn(warnMessage);
                }
                if (searchMemorySize + memorySize > availableSize)
                {
                    warnMessage = Resource.ValidateClass_ValidateMemory_The_total_allotted_memory_for_both_components_exceeds_the_total_available_memory_on_the_machine__This_may_result_in_unexplained_errors_and_performance_issues_when_using_the_SOLDERA_User_Console_;
                    SOLDERALogger.SETUP.Warn(warnMessage);
                }
                MemoryModule.WarnMessage = warnMessage;
                return true;
            }
           
            else
            {
                // This branch is reached only when at least one hard limit failed, so at least one
                // of these three checks sets ValidateMessage. They run in order and overwrite each
                // other: with memory below MinValue and the sum above the total, the user sees
                // only the total-memory text, which is also the one logged.
                if (memorySize < MemoryModule.MinValue)
                {
                    NormalizeBIWizard.GetInstance().ValidateMessage = String.Format(Resource.ValidateClass_ValidateMemory_The_assigned_memory_can_not_below_the_minimum_memory_, MemoryModule.MinValue);
                }
                if(searchMemorySize < MemoryModule.MinSearchValue)
                {
                    NormalizeBIWizard.GetInstance().ValidateMessage = String.Format(Resource.ValidateClass_ValidateMemory_The_assigned_search_memory_must_be_equal_to_or_greater_than_the_minimum_memory_requirement___0__MB__, MemoryModule.MinSearchValue);

                }
                if (memorySize + searchMemorySize > totalSize)
                {
                    NormalizeBIWizard.GetInstance().ValidateMessage = Resource.ValidateClass_ValidateMemory_The_assigned_memory_can_not_above_the_total_memory_;
                }
                SOLDERALogger.SETUP.Error(NormalizeBIWizard.GetInstance().ValidateMessage);
                return false;
            }
        }
        /// <summary>
        /// Walks a chain of checks on the publish database and fails at the first broken link:
        /// connection test, publish schema check, support check against version "5.0", and, for
        /// Oracle, a CREATE VIEW privilege test. NeedShowLogPath and ValidateMessage are reset
        /// first. A SetupException with ErrorCode 500 sets NeedShowLogPath, and any exception's
        /// message becomes ValidateMessage.
        /// </summary>
        public static bool ValidatePublishDB()
        {
            NormalizeBIWizard wizard = NormalizeBIWizard.GetInstance();
            try
            {
                wizard.NeedShowLogPath = false;
                wizard.ValidateMessage = "";
                if (NormalizeBIBLL.TestConnection(wizard.PublishDB.CurrentDB))
                {
                    if (NormalizeBIBLL.IsNormalizePublishSchema(wizard.PublishDB.CurrentDB))
                    {
                        if (NormalizeBIBLL.IsSupportedPublishVersion(wizard.PublishDB.CurrentDB, "5.0"))
                        {
                            // The branch keys on the wizard-wide ConnectionType, not a property of
                            // PublishDB. Only Oracle gets the extra privilege check; other types
                            // pass once the version is supported.
                            if (wizard.ConnectionType == ConnectionType.Oracle)
                            {
                                if (NormalizeBIBLL.TestOracleHasPrivilege(wizard.PublishDB.CurrentDB, new string[] { "CREATE VIEW" }))
                                    return true;
                                else
                                {
                                    wizard.ValidateMessage = String.Format(Resource.ValidateClass_ValidatePublishDB_, wizard.PublishDB.User);
                                    return false;
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // The unsupported-version text names the user for Oracle and the
                            // catalog for other types, with the console product name as the second
                            // argument.
                            if (wizard.ConnectionType == ConnectionType.Oracle)
                            {
                                wizard.ValidateMessage = String.Format(ConfigurationWizard.Common.GetValueFromXAML("unsupportversiondatabase"), wizard.PublishDB.User, "SOLDERA User Console");
                            }
                            else
                            {
                                wizard.ValidateMessage = String.Format(ConfigurationWizard.Common.GetValueFromXAML("unsupportversiondatabase"), wizard.PublishDB.Catalog, "SOLDERA User Console");
                            }
                            return false;
                        }
                    }
                    else
                    {
                        wizard.ValidateMessage = Resource.ValidateClass_ValidatePublishDB_The_specified_database_is_not_a_valid_SOLDERA_Normalize_Publish_database_;
                        return false;
                    }
                }
                else
                {
                    wizard.ValidateMessage = String.Format(Resource.ValidateClass_ValidatePublishDB_Connect_to__0__failed_, "SOLDERA Publish");
                    return false;
                }
            }
            catch (SetupException sex)
            {
                if (sex.ErrorCode == 500)
                {
                    wizard.NeedShowLogPath = true;
                }
                // A SetupException with any other code only sets the message, leaving
                // NeedShowLogPath false from the reset above.
                wizard.ValidateMessage = sex.Message;
                SOLDERALogger.SETUP.Error("UI: ", sex);
                return false;
            }
            catch (Exception ex)
            {
                wizard.ValidateMessage = ex.Message;
                SOLDERALogger.SETUP.Error("UI: ", ex);
                return false;

            }

        }

        /// <summary>
        /// Returns true when the database holds the Normalize DW schema and false when it does not.
        /// Only an exception writes ValidateMessage; a plain false leaves the message as it was.
        /// Callers treat false as an empty or schema-less database.
        /// </summary>
        public static bool ValidateExistingNDW(DBConnectionBase db)
        {
            try
            {
                if (NormalizeBIBLL.IsNormalizeDWSchema(db))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = ex.Message;
                SOLDERALogger.SETUP.Error("UI: ", ex);
                return false;

            }
        }
        /// <summary>
        /// Validates the data-warehouse database page for the DWDatabaseWay choices. New checks the
        /// DBA and DW accounts, DBA rights and SQL Server rules, decides OverrideNDB, and returns
        /// from inside its branch. Existing connects and classifies the schema into
        /// UseExistingSchema, also returning from inside. Only other choices, such as
        /// GenerateScripte, reach the script handling and then the final Windows admin check. The
        /// four wizard flags are reset first so that a previous run's warning, log hint, message or
        /// override does not carry over.
        /// </summary>
        public static bool ValidateBDWDB()
        {

            try
            {
                NormalizeBIWizard.GetInstance().ScriptNeedWarning = false;
                NormalizeBIWizard.GetInstance().NeedShowLogPath = false;
                NormalizeBIWizard.GetInstance().ValidateMessage = "";
                NormalizeBIWizard.GetInstance().OverrideNDB = false;
                if (NormalizeBIWizard.GetInstance().DWDatabaseWay == DWDBWay.New)
                {
                    #region account check
                    // When the DBA account is SQL Server with Windows authentication, its
                    // credentials are tested as a Windows account. For any other DBA setup, the
                    // DBA user name must differ from the DW user name; the comparison uses == and
                    // is therefore case-sensitive.
                    if (NormalizeBIWizard.GetInstance().NormalizeDWDBADB.ConnectionType == ConnectionType.SQLServer && NormalizeBIWizard.GetInstance().NormalizeDWDBADB.IsWin)
                    {
                        if (!bms.Common.Util.WindowsUtil.TestNTAccount(NormalizeBIWizard.GetInstance().NormalizeDWDBADB.User, NormalizeBIWizard.GetInstance().NormalizeDWDBADB.Password))
                        {

                            NormalizeBIWizard.GetInstance().ValidateMessage = ConfigurationWizard.Common.GetValueFromXAML("uierr_ChooseServiceUser_TestNTAccount_The_windows_service_username_or_password_isn_t_correct__Please_check_your_account_in_your_domain_");
                            return false;
                        }
                    }
                    else
                    {
                        if (NormalizeBIWizard.GetInstance().NormalizeDWDBADB.User == NormalizeBIWizard.GetInstance().NormalizeDWDB.User)
                        {
                            NormalizeBIWizard.GetInstance().ValidateMessage = ConfigurationWizard.Common.GetValueFromXAML("Username_entered_is_already_in_use_by_the_DBA_account");

                            return false;
                        }
                    }
                    // The DW account rule depends on the DW connection. SQL Server with Windows
                    // authentication tests the Windows credentials. SQL Server with SQL
                    // authentication compares Password with DBPasswordSConfirm. Every other type
                    // compares Password with DBPasswordConfirm.
                    if (NormalizeBIWizard.GetInstance().NormalizeDWDB.ConnectionType == ConnectionType.SQLServer)
                    {
                        if (NormalizeBIWizard.GetInstance().NormalizeDWDB.IsWin)
                        {
                            if (!bms.Common.Util.WindowsUtil.TestNTAccount(NormalizeBIWizard.GetInstance().NormalizeDWDB.User, NormalizeBIWizard.GetInstance().NormalizeDWDB.Password))
                            {
                                NormalizeBIWizard.GetInstance().ValidateMessage = ConfigurationWizard.Common.GetValueFromXAML("uierr_ChooseServiceUser_TestNTAccount_The_windows_service_username_or_password_isn_t_correct__Please_check_your_account_in_your_domain_");
                                return false;
                            }
                        }
                        else
                        {
                            if (NormalizeBIWizard.GetInstance().NormalizeDWDB.Password != NormalizeBIWizard.GetInstance().NormalizeDWDB.DBPasswordSConfirm)
                            {
                                NormalizeBIWizard.GetInstance().ValidateMessage = ConfigurationWizard.Common.GetValueFromXAML("uimsg_LCreateDBSettingSA_textBoxConfirmPwd_Validating_Please_confire_your_password_");
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (NormalizeBIWizard.GetInstance().NormalizeDWDB.Password != NormalizeBIWizard.GetInstance().NormalizeDWDB.DBPasswordConfirm)
                        {
                            NormalizeBIWizard.GetInstance().ValidateMessage = ConfigurationWizard.Common.GetValueFromXAML("uimsg_LCreateDBSettingSA_textBoxConfirmPwd_Validating_Please_confire_your_password_");
                            return false;
                        }
                    }
                    #endregion 
                    bool isVerifiedDBA = false;
                    // TestIsDBA gets its own try so any failure is reported with the
                    // DBA-credential prefix, in the form "prefix reason". A SetupException code of
                    // 500 still sets NeedShowLogPath here.
                    try
                    {
                        isVerifiedDBA = NormalizeBIBLL.TestIsDBA(NormalizeBIWizard.GetInstance().NormalizeDWDBADB.CurrentDB);
                    }
                    catch (SetupException sex)
                    {
                        if (sex.ErrorCode == 500)
                        {
                            NormalizeBIWizard.GetInstance().NeedShowLogPath = true;
                        }
                        NormalizeBIWizard.GetInstance().ValidateMessage = String.Format("{0} {1}", Resource.ValidateClass_ValidateBDWDB_The_test_of_DBA_Credential_failed__, sex.Message);
                        SOLDERALogger.SETUP.Error("UI: DBA", sex);
                        return false;
                    }
                    catch (Exception ex)
                    {
                        NormalizeBIWizard.GetInstance().ValidateMessage = String.Format("{0} {1}", Resource.ValidateClass_ValidateBDWDB_The_test_of_DBA_Credential_failed__, ex.Message);
                        SOLDERALogger.SETUP.Error("UI: DBA", ex);
                        return false;
                    }
                    if (isVerifiedDBA)
                    {
                        // SQL authentication support is checked through the DBA connection when
                        // that connection is SQL Server and either the DBA or the DW account does
                        // not use Windows authentication.
                        if (NormalizeBIWizard.GetInstance().NormalizeDWDBADB.ConnectionType == ConnectionType.SQLServer && (!NormalizeBIWizard.GetInstance().NormalizeDWDBADB.IsWin || !NormalizeBIWizard.GetInstance().NormalizeDWDB.IsWin))
                        {
                            //check if support sql sever authentication
                            if (!NormalizeBIBLL.IsSupportSQLAuth(NormalizeBIWizard.GetInstance().NormalizeDWDBADB.CurrentDB as DBConnectionSQLServer))
                            {
                                NormalizeBIWizard.GetInstance().ValidateMessage = ConfigurationWizard.Common.GetValueFromXAML("unsupportSqlserAuthentication");
                                return false;
                            }
                        }
                        // For a SQL-authenticated SQL Server DW login, HasAccountBeUsedByOther,
                        // run over the DBA connection, must report the name as free. Otherwise the
                        // step fails with the third-party-database text.
                        if (NormalizeBIWizard.GetInstance().NormalizeDWDB.ConnectionType == ConnectionType.SQLServer && !NormalizeBIWizard.GetInstance().NormalizeDWDB.IsWin)
                        {
                            //check if account it already used

                            if (NormalizeBIBLL.HasAccountBeUsedByOther(NormalizeBIWizard.GetInstance().NormalizeDWDBADB.CurrentDB as DBConnectionSQLServer, NormalizeBIWizard.GetInstance().NormalizeDWDB.CurrentDB as DBConnectionSQLServer))
                            {

                                NormalizeBIWizard.GetInstance().ValidateMessage = String.Format(ConfigurationWizard.Common.GetValueFromXAML("Username_entered_is_already_in_use_by_a_third_party_database"), "SOLDERA User Console");
                                return false;
                            }
                        }
                      

                            // OverrideNDB is cleared again and then decided by the lookup below.
                            // The name looked up is the DW user, or the catalog when the
                            // wizard-wide ConnectionType is SQL Server. If SchemaExists finds it
                            // through the DBA connection, OverrideNDB becomes true and the step
                            // still passes.
                            NormalizeBIWizard.GetInstance().OverrideNDB = false;
                            string schemaOrcatalog = NormalizeBIWizard.GetInstance().NormalizeDWDB.User;
                            if (NormalizeBIWizard.GetInstance().ConnectionType == ConnectionType.SQLServer)
                            {
                                schemaOrcatalog = NormalizeBIWizard.GetInstance().NormalizeDWDB.Catalog;
                            }
                            if (NormalizeBIBLL.SchemaExists(NormalizeBIWizard.GetInstance().NormalizeDWDBADB.CurrentDB, schemaOrcatalog))
                            {

                                NormalizeBIWizard.GetInstance().OverrideNDB = true;
                            }
                            NormalizeBIWizard.GetInstance().ValidateMessage = "";
                            return true;
                    }
                    else
                    {
                        NormalizeBIWizard.GetInstance().ValidateMessage = Resource.ValidateClass_ValidateBDWDB_The_specified_DBA_Credential_does_not_have_DBA_privilege_;
                        return false;
                    }
                }
                else
                {
                    // Every choice other than New, including Existing and GenerateScripte, first
                    // tests the Windows credentials of a SQL Server Windows-authenticated DW
                    // account.
                    if (NormalizeBIWizard.GetInstance().NormalizeDWDB.ConnectionType == ConnectionType.SQLServer && NormalizeBIWizard.GetInstance().NormalizeDWDB.IsWin)
                    {
                        if (!bms.Common.Util.WindowsUtil.TestNTAccount(NormalizeBIWizard.GetInstance().NormalizeDWDB.User, NormalizeBIWizard.GetInstance().NormalizeDWDB.Password))
                        {

                            NormalizeBIWizard.GetInstance().ValidateMessage = ConfigurationWizard.Common.GetValueFromXAML("uierr_ChooseServiceUser_TestNTAccount_The_windows_service_username_or_password_isn_t_correct__Please_check_your_account_in_your_domain_");
                            return false;
                        }
                    }
                }
                // Existing: a failed connection fails the step with the host name in the message.
                // A database without the DW schema passes as EmptyOrNoDataSchema, and one with the
                // schema must also pass the version test below.
                if (NormalizeBIWizard.GetInstance().DWDatabaseWay == DWDBWay.Existing)
                {
                    if (NormalizeBIBLL.TestConnection(NormalizeBIWizard.GetInstance().NormalizeDWDB.CurrentDB))
                    {
                        if (ValidateExistingNDW(NormalizeBIWizard.GetInstance().NormalizeDWDB.CurrentDB))
                        {

                            string dwDBversion = NormalizeBIBLL.GetDWDBVersion(NormalizeBIWizard.GetInstance().NormalizeDWDB.CurrentDB);
                            string biVersion = NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.NormalizeDW_DB_Version;

                            // The version test fails only when the stored version neither starts
                            // with CurrentNormalizeConfig's NormalizeDW_DB_Version nor equals
                            // Request_DW_DB_Version ignoring case. A blank stored version is shown
                            // as [NULL]. Example: with a configured version V, a stored V followed
                            // by any suffix passes by prefix. Any other stored version passes only
                            // if it matches Request_DW_DB_Version in some letter case.
                            if (!dwDBversion.StartsWith(biVersion) &&
                                String.Compare(NormalizeBIWizard.GetInstance().Request_DW_DB_Version, dwDBversion, StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                NormalizeBIWizard.GetInstance().UseExistingSchema = ExistingSchemaType.VersionError;
                                NormalizeBIWizard.GetInstance().ValidateMessage = String.Format(ConfigurationWizard.Common.GetValueFromXAML("DWversionisdifferentfromBIServerversion"), String.IsNullOrWhiteSpace(dwDBversion) ? "[NULL]" : dwDBversion, NormalizeBIWizard.GetInstance().Request_DW_DB_Version);
                                return false;
                            }
                            else
                            {
                                NormalizeBIWizard.GetInstance().UseExistingSchema = ExistingSchemaType.WithDataWithVersion;

                                return true;
                            }
                        }
                        else
                        {
                            NormalizeBIWizard.GetInstance().UseExistingSchema = ExistingSchemaType.EmptyOrNoDataSchema;
                            return true;
                        }
                    }
                    else
                    {
                        NormalizeBIWizard.GetInstance().ValidateMessage = String.Format(Resource.ValidateClass_ValidatePublishDB_Connect_to__0__failed_, NormalizeBIWizard.GetInstance().NormalizeDWDB.Host);
                        return false;
                    }
                }
                // This inner try reports failures from the script branch before the outer catches
                // see them. It only does work for GenerateScripte.
                try
                {
                    if (NormalizeBIWizard.GetInstance().DWDatabaseWay == DWDBWay.GenerateScripte)
                    {
                        // A saved script path stays in use only while the DW connection is
                        // unchanged. With no LastDWConnect, a different connection type, or a
                        // connection that does not Equals CurrentDB, DWSchemaPath is cleared and
                        // the script has to be saved again.
                        bool changeSetting = true;
                        if (NormalizeBIWizard.GetInstance().LastDWConnect != null && NormalizeBIWizard.GetInstance().LastDWConnect.ConnectionType == NormalizeBIWizard.GetInstance().NormalizeDWDB.ConnectionType)
                        {
                            changeSetting = !NormalizeBIWizard.GetInstance().LastDWConnect.Equals(NormalizeBIWizard.GetInstance().NormalizeDWDB.CurrentDB);
                        }
                        if (changeSetting)
                        {
                            NormalizeBIWizard.GetInstance().DWSchemaPath = "";
                        }

                        // With no script path, ValidateMessage and ScriptNeedWarning are set, but
                        // execution continues and can still reach return true. With a path,
                        // VerifyScriptConnection checks the DW connection and writes
                        // UseExistingSchema and, on failure, ValidateMessage.
                        if (String.IsNullOrWhiteSpace(NormalizeBIWizard.GetInstance().DWSchemaPath))
                        {

                            NormalizeBIWizard.GetInstance().ValidateMessage = String.Format(Resource.ValidateClass_ValidateBDWDB_You_ve_not_saved_the_script__please_save_it_and_provide_it_to_your_DBA___After_your_DBA_has_created_the_database_you_can_chose__Connect_to_an_existing_Technopedia_Analyze_database__, "SOLDERA User Console");
                            NormalizeBIWizard.GetInstance().ScriptNeedWarning = true;
                        }
                        else
                        {

                            VerifyScriptConnection();
                        }
                    }
                }
                catch (Exception ex)
                {
                    NormalizeBIWizard.GetInstance().ValidateMessage = ex.Message;
                    SOLDERALogger.SETUP.Error("UI: ", ex);
                    return false;
                }
            }
            catch (SetupException sex)
            {
                if (sex.ErrorCode == 500)
                {
                    NormalizeBIWizard.GetInstance().NeedShowLogPath = true;
                }

                NormalizeBIWizard.GetInstance().ValidateMessage = sex.Message;
                SOLDERALogger.SETUP.Error("UI: ", sex);
                return false;
            }
            catch (Exception ex)
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = ex.Message;
                SOLDERALogger.SETUP.Error("UI: ", ex);
                return false;

            }
            // Reached only by choices other than New and Existing. For a Windows-authenticated SQL
            // Server DW account, WindowsUtil.IsAdmin must accept UserW and PasswordW; otherwise
            // the step fails with the XAML text under the key
            // Normalize_database_account_has_local_admin_right.
            try
            {
                if (NormalizeBIWizard.GetInstance().NormalizeDWDB.ConnectionType == ConnectionType.SQLServer)
                {
                    if (NormalizeBIWizard.GetInstance().NormalizeDWDB.IsWin)
                    {
                        if (!WindowsUtil.IsAdmin(NormalizeBIWizard.GetInstance().NormalizeDWDB.UserW, NormalizeBIWizard.GetInstance().NormalizeDWDB.PasswordW))
                        {
                            NormalizeBIWizard.GetInstance().ValidateMessage = ConfigurationWizard.Common.GetValueFromXAML("Normalize_database_account_has_local_admin_right");
                            return false;
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = ex.Message;
                SOLDERALogger.SETUP.Error("UI: ", ex);
                return false;

            }
            
            return true;

        }
        /// <summary>
        /// Applies the same connect, schema and version classification as the Existing branch of
        /// ValidateBDWDB to NormalizeDWDB. No connection fails with the host in the message. No DW
        /// schema gives EmptyOrNoDataSchema and true, and a schema gives WithDataWithVersion or
        /// VersionError. Exceptions are caught here, so this method does not throw to
        /// ValidateBDWDB.
        /// </summary>
        public static bool VerifyScriptConnection()
        {
            try
            {
                if (NormalizeBIBLL.TestConnection(NormalizeBIWizard.GetInstance().NormalizeDWDB.CurrentDB))
                {
                    if (ValidateExistingNDW(NormalizeBIWizard.GetInstance().NormalizeDWDB.CurrentDB))
                    {

                        string dwDBversion = NormalizeBIBLL.GetDWDBVersion(NormalizeBIWizard.GetInstance().NormalizeDWDB.CurrentDB);
                        string biVersion = NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.NormalizeDW_DB_Version;

                        if (!dwDBversion.StartsWith(biVersion) &&
                            String.Compare(NormalizeBIWizard.GetInstance().Request_DW_DB_Version, dwDBversion, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            NormalizeBIWizard.GetInstance().UseExistingSchema = ExistingSchemaType.VersionError;
                            NormalizeBIWizard.GetInstance().ValidateMessage = String.Format(ConfigurationWizard.Common.GetValueFromXAML("DWversionisdifferentfromBIServerversion"), String.IsNullOrWhiteSpace(dwDBversion) ? "[NULL]" : dwDBversion, NormalizeBIWizard.GetInstance().Request_DW_DB_Version);
                            return false;
                        }
                        else
                        {
                            NormalizeBIWizard.GetInstance().UseExistingSchema = ExistingSchemaType.WithDataWithVersion;

                            return true;
                        }
                    }
                    else
                    {
                        NormalizeBIWizard.GetInstance().UseExistingSchema = ExistingSchemaType.EmptyOrNoDataSchema;
                        return true;
                    }
                }
                else
                {
                    NormalizeBIWizard.GetInstance().ValidateMessage = String.Format(Resource.ValidateClass_ValidatePublishDB_Connect_to__0__failed_, NormalizeBIWizard.GetInstance().NormalizeDWDB.Host);

                    return false;
                }
            }
            catch (Exception ex)
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = ex.Message;
                SOLDERALogger.SETUP.Error("UI: ", ex);
                return false;

            }
        }

        /// <summary>
        /// Copies the page's GroupRoleMaps into a new NBIApplication.GroupRoleMaps list (same
        /// objects) and clears ChangedGroupRoleMap before checking anything, so these writes stay
        /// even when the step fails. At least one map must have AuthName exactly "Admin"; the ==
        /// comparison is case-sensitive, so "admin" does not count. Only for ldap authentication
        /// does it then decide IsMappingChanged; for other modes that flag keeps its earlier value.
        /// </summary>
        public static bool NeedResetLDAP()
        {
            NormalizeBIWizard wizard = NormalizeBIWizard.GetInstance();
            SOLDERALogger.SETUP.DebugFormat("Group count:{0}",wizard.GroupRoleMaps.Count);
            wizard.MyLDAP.currentLDAP.ChangedGroupRoleMap = null;
            wizard.CurrentNormalizeConfig.NBI.NBIApplication.GroupRoleMaps = new List<GroupRoleMap>();
            bool hasAdmin = false;
            SOLDERALogger.SETUP.DebugFormat("Group 1count:{0}", wizard.GroupRoleMaps.Count);
            foreach (GroupRoleMap g in wizard.GroupRoleMaps)
            {
                SOLDERALogger.SETUP.DebugFormat("Group:{0} AuthName:{1}",g.GroupName,g.AuthName);
                if (g.AuthName == "Admin")
                {
                    hasAdmin = true;
                }
                wizard.CurrentNormalizeConfig.NBI.NBIApplication.GroupRoleMaps.Add(g);
            }
            if(!hasAdmin)
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = String.Format(ConfigurationWizard.Common.GetValueFromXAML("not_choose_at_least_one_Administrator_on_the_Technopedia_Analyze_Role_columns"), "SOLDERA User Console");
                
                return false;
            }

            if(wizard.UserAuthentication == bms.Common.Model.ApplicationAuth.ldap)
            {
                // If the serialized last and current mappings are identical, nothing changed.
                // Otherwise GetChangedMapping lists the differences. It returns an empty list when
                // there is no last mapping, so a first-time mapping leaves IsMappingChanged false.
                if (wizard.SerilizeObject(wizard.CurrentNormalizeConfig.NBI.NBIApplication.LastGroupRoleMapping) != wizard.SerilizeObject(wizard.CurrentNormalizeConfig.NBI.NBIApplication.GroupRoleMaps))
                {
                    wizard.MyLDAP.currentLDAP.ChangedGroupRoleMap = GetChangedMapping();
                    if (wizard.MyLDAP.currentLDAP.ChangedGroupRoleMap.Count > 0)
                        wizard.IsMappingChanged = true;
                    else
                    {
                        wizard.IsMappingChanged = false;
                    }
                }
                else
                {
                    wizard.IsMappingChanged = false;
                }
            }
                
            return true;
        }

        /// <summary>
        /// Builds triples of {old group name, new group name, role} by comparing
        /// LastGroupRoleMapping with the current NBIApplication.GroupRoleMaps, matching group names
        /// while ignoring case. A group whose role changed gives {old name, new name, new role}; a
        /// new group gives {null, name, role}; a group that disappeared gives {old name, null, old
        /// role}. Example: last {A:Admin, B:User} and current {a:User, C:Admin} give {A, a, User},
        /// {null, C, Admin} and {B, null, User}. A null or empty last mapping yields an empty list.
        /// </summary>
        static List<String[]> GetChangedMapping()
        {
            NormalizeBIWizard wizard = NormalizeBIWizard.GetInstance();
            List<String[]> changedMapping = new List<String[]>();
            if (wizard.CurrentNormalizeConfig.NBI.NBIApplication.LastGroupRoleMapping != null && wizard.CurrentNormalizeConfig.NBI.NBIApplication.LastGroupRoleMapping.Count > 0)
            {
                if (wizard.CurrentNormalizeConfig.NBI.NBIApplication.GroupRoleMaps != null)
                {
                    foreach (GroupRoleMap newGroupRoleMap in wizard.CurrentNormalizeConfig.NBI.NBIApplication.GroupRoleMaps)
                    {
                        bool isNew = true;
                        if (wizard.CurrentNormalizeConfig.NBI.NBIApplication.LastGroupRoleMapping != null)
                        {
                            foreach (GroupRoleMap oldGroupRoleMap in wizard.CurrentNormalizeConfig.NBI.NBIApplication.LastGroupRoleMapping)
                            {
                                if (String.Compare(newGroupRoleMap.GroupName, oldGroupRoleMap.GroupName, true) == 0)
                                {
                                    isNew = false;
                                    // Roles are also compared ignoring case, so a change only in
                                    // letter case is not reported. The inner loop stops at the
                                    // first old group with a matching name.
                                    if (!(String.Compare(newGroupRoleMap.AuthName, oldGroupRoleMap.AuthName, true) == 0))
                                    {
                                        changedMapping.Add(new string[3] { oldGroupRoleMap.GroupName, newGroupRoleMap.GroupName, newGroupRoleMap.AuthName });
                                    }
                                    break;
                                }
                            }
                        }

                        if (isNew)
                        {
                            changedMapping.Add(new string[3] { null, newGroupRoleMap.GroupName, newGroupRoleMap.AuthName });
                        }
                    }
                }
                foreach (GroupRoleMap oldGroupRoleMap in wizard.CurrentNormalizeConfig.NBI.NBIApplication.LastGroupRoleMapping)
                {
                    bool isRemoved = true;
                    if (wizard.CurrentNormalizeConfig.NBI.NBIApplication.GroupRoleMaps != null)
                    {
                        foreach (GroupRoleMap newGroupRoleMap in wizard.CurrentNormalizeConfig.NBI.NBIApplication.GroupRoleMaps)
                        {


                            if (String.Compare(newGroupRoleMap.GroupName, oldGroupRoleMap.GroupName, true) == 0)
                            {
                                isRemoved = false;
                                break;
                            }

                        }
                    }
                    if (isRemoved)
                    {
                        changedMapping.Add(new string[3] { oldGroupRoleMap.GroupName, null, oldGroupRoleMap.AuthName });
                    }



                }
            }

            return changedMapping;
        }
        /// <summary>
        /// IsConnect is cleared before the test and set only after
        /// NormalizeBIBLL.TestLDAPConnection returns true, so a failure or exception leaves it
        /// false. The test uses the LDAP settings on CurrentNormalizeConfig's NBIApplication.
        /// </summary>
        public static bool ValidateLDAPCON()
        {
            try
            {
                NormalizeBIWizard.GetInstance().MyLDAP.IsConnect = false;
                if (!NormalizeBIBLL.TestLDAPConnection(NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.NBIApplication.LDAP))
                {
                    NormalizeBIWizard.GetInstance().ValidateMessage = Resource.ValidateClass_ValidateLDAPCON_Can_not_connect_LDAP_;
                    return false;
                }
            }
            catch (Exception ex)
            {
                SOLDERALogger.SETUP.Error("UI: ", ex);
                NormalizeBIWizard.GetInstance().ValidateMessage = ex.Message;
                return false;
            }
            NormalizeBIWizard.GetInstance().MyLDAP.IsConnect = true;
            return true;
        }
        /// <summary>
        /// Writes the certificate text to a temp file, then imports it into the local store. The
        /// result is true for success, false for a failed import while SSL is on, and null for a
        /// failed import while SSL is off.
        /// </summary>
        public static bool? RegisterCertificate(string certificateText, string extension)
        {
            SOLDERALogger.SETUP.InfoFormat("Import LDAP/AD root CA certificate");
            NormalizeBIWizard.GetInstance().MyLDAP.ImportingCertificate = true;
            try
            {
                // The file name is a localized message plus the caller's extension, placed in
                // NormalizeBIBLL.GetTempPath(). The directory is created when missing, and
                // File.WriteAllText replaces any earlier file of that name.
                string saveCertificatepath = NormalizeBIBLL.GetTempPath() + "\\" + LangManager.Instance.GetMessage("CertificateFileName") + extension;
                if (!Directory.Exists(NormalizeBIBLL.GetTempPath()))
                {
                    Directory.CreateDirectory(NormalizeBIBLL.GetTempPath());
                }
                // Encoding.Default is the platform's default encoding rather than a fixed one such
                // as UTF-8, so how non-ASCII text is written depends on the machine.
                File.WriteAllText(saveCertificatepath, certificateText, Encoding.Default);

                SOLDERALogger.SETUP.DebugFormat("Root CA certificate is saved temporarily. [{0}]", saveCertificatepath);
                if (!NormalizeBIBLL.ImportCertificate2Local(saveCertificatepath, NormalizeBIWizard.GetInstance().MyLDAP.currentLDAP))
                {
                    if (NormalizeBIWizard.GetInstance().MyLDAP.IsSSL)
                        NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = false;
                    else
                        NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = null;
                }
                else
                    NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = true;

                SOLDERALogger.SETUP.InfoFormat("Certificate is imported? [{0}]", NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed);
            }
            catch (Exception ex)
            {
                // An exception follows the same SSL rule as a failed import, and it also sets
                // ValidateMessage, which a plain import failure does not.
                if (NormalizeBIWizard.GetInstance().MyLDAP.IsSSL)
                    NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = false;
                else
                    NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed = null;
                NormalizeBIWizard.GetInstance().ValidateMessage = ex.Message;


                SOLDERALogger.SETUP.Error(LangManager.Instance.GetMessage("FailedtoimportCertificate"), ex);
            }
            finally
            {
                // ImportingCertificate is set true before the work and reset here in finally, so
                // it ends false on every path.
                NormalizeBIWizard.GetInstance().MyLDAP.ImportingCertificate = false;
            }
            return NormalizeBIWizard.GetInstance().MyLDAP.IsCertificateSucceed;

        }

        /// <summary>
        /// Looks up groups for the LDAP account's own UserName; success needs a non-null, non-empty
        /// list. The outcome is kept in GroupGetSuccess, and GroupErrorMessage is set on either
        /// kind of failure.
        /// </summary>
        static bool ValidateGroup()
        {
            LDAP myLDAP = NormalizeBIWizard.GetInstance().MyLDAP;

            try
            {
                List<string> groups = LDAPADUtil.GetLDAPGroup(myLDAP.currentLDAP, myLDAP.currentLDAP.UserName);
                myLDAP.GroupGetSuccess = groups != null && groups.Count > 0;
                if (!myLDAP.GroupGetSuccess)
                {
                    myLDAP.GroupErrorMessage = "Admin account not found. Check your populator settings or admin account and try again.";
                }
               
            }
            catch (Exception ex)
            {
                myLDAP.GroupErrorMessage = Resource.ValidateClass_ValidateGroup_The_test_user_cannot_be_found__Please_check_the_settings_and_try_again_;
                
                SOLDERALogger.SETUP.Error("Failed when verifying populator settings: ", ex);
                myLDAP.GroupGetSuccess = false;
            }
            return myLDAP.GroupGetSuccess;
        }
        /// <summary>
        /// Clears UserErrorMessage, loads users through LDAPADUtil.GetLDAPUserLimit with the
        /// arguments 50, "*" and 0, and sorts them by their upper-case form so the order ignores
        /// case. An empty result is a failure with the no-user text. An exception, including one
        /// from reading Count on a null list, stores the exception message instead.
        /// </summary>
        static bool ValidateUsers()
        {
            LDAP myLDAP = NormalizeBIWizard.GetInstance().MyLDAP;

            try
            {
                myLDAP.UserErrorMessage = "";
                myLDAP.UserList = LDAPADUtil.GetLDAPUserLimit(myLDAP.currentLDAP, 50, "*", 0);

                myLDAP.UserGetSuccess = true;

                if (myLDAP.UserList.Count == 0)
                {
                    myLDAP.UserErrorMessage = Resource.ValidateClass_ValidateLDAP_Your_query_did_not_return_any_user;
                    myLDAP.UserGetSuccess = false;


                }
                 myLDAP.UserList = myLDAP.UserList.OrderBy(a=>a.ToUpper()).ToList();
            }
            catch (Exception ex)
            {
                myLDAP.UserErrorMessage = ex.Message;
                
                SOLDERALogger.SETUP.Error("Failed when verifying user search settings: ", ex);
                myLDAP.UserGetSuccess = false;
            }
            return myLDAP.UserGetSuccess;
        }
        /// <summary>
        /// AuthoritiesGetSuccess is set false before the query, so a throw and an empty list both
        /// leave it false; only a non-empty list sets it true. Both failure kinds show the same
        /// no-authority text, and the exception itself is only logged.
        /// </summary>
        static bool ValidateAuthorities()
        {
            LDAP myLDAP = NormalizeBIWizard.GetInstance().MyLDAP;
            

            try
            {
                myLDAP.AuthoritiesErrorMessage = "";
                myLDAP.AuthoritiesGetSuccess = false;
                myLDAP.AuthoritiesList = LDAPADUtil.GetLDAPAuthorities(myLDAP.currentLDAP, 50, "");
                if (myLDAP.AuthoritiesList.Count == 0)
                {
                    myLDAP.AuthoritiesErrorMessage = Resource.ValidateClass_ValidateLDAP_Your_query_did_not_return_any_authority;
                    myLDAP.AuthoritiesGetSuccess = false;
                    return false;
                }
                else
                {
                    myLDAP.AuthoritiesGetSuccess = true;
                }
            }
            catch (Exception ex)
            {
                myLDAP.AuthoritiesErrorMessage = Resource.ValidateClass_ValidateLDAP_Your_query_did_not_return_any_authority;
                SOLDERALogger.SETUP.Error("Failed when verifying authorities search settings: ", ex);
                myLDAP.AuthoritiesGetSuccess = false;
                return false;
            }

            return myLDAP.AuthoritiesGetSuccess;
        }


        /// <summary>
        /// Runs the LDAP checks in a fixed order and stops at the first one that fails. The
        /// connection is tested once; users, authorities and groups are each tried up to three
        /// times with no pause between attempts. Lists and success flags are left on MyLDAP for
        /// later pages. The group lookup runs only when both the user and the authority lists are
        /// non-empty.
        /// </summary>
        public static bool ValidateLDAP()
        {
            if (!ValidateLDAPCON())
            {
                return false;
            }
            LDAP myLDAP = NormalizeBIWizard.GetInstance().MyLDAP;
          
            #region  Validate Users
            // times is shared by all three loops, and count is reset before each one. A do-while
            // always makes the first attempt, so each loop runs one to three times.
            int times = 3;
            int count = 0;
            do
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = "";
                ValidateUsers();
                count++;
            } while (!myLDAP.UserGetSuccess && count < times);
            

            if (!myLDAP.UserGetSuccess)
            {
                // A user failure replaces ValidateMessage with UserErrorMessage as it is.
                NormalizeBIWizard.GetInstance().ValidateMessage = myLDAP.UserErrorMessage;
                return false;
            }
            #endregion Validate Users

            #region Validate Authorities
            count = 0;
            do
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = "";
                
                ValidateAuthorities();
                count++;
            } while (!myLDAP.AuthoritiesGetSuccess && count < times);

            if (!myLDAP.AuthoritiesGetSuccess)
            {
                // ValidateMessage was just cleared inside the loop, so += leaves a leading space
                // before the authority error. The user failure above assigns without one.
                NormalizeBIWizard.GetInstance().ValidateMessage += " " + myLDAP.AuthoritiesErrorMessage;
                return false;
            }
            #endregion Validate Authorities

            #region Validate Group Role
            count = 0;
            do
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = "";
                if (NormalizeBIWizard.GetInstance().MyLDAP.UserList != null && NormalizeBIWizard.GetInstance().MyLDAP.UserList.Count > 0 && NormalizeBIWizard.GetInstance().MyLDAP.AuthoritiesList != null && NormalizeBIWizard.GetInstance().MyLDAP.AuthoritiesList.Count > 0)
                {
                    ValidateGroup();
                }

                count++;
            } while (!myLDAP.GroupGetSuccess && count < times);

            if (!myLDAP.GroupGetSuccess)
            {
                NormalizeBIWizard.GetInstance().ValidateMessage += " " + myLDAP.GroupErrorMessage;
                return false;
            }
            #endregion Validate Group Role
            return true;
        }
        /// <summary>
        /// Without an Analyze licence, only IIS is checked. With one, the service account is
        /// checked first, and &amp;&amp; skips the IIS check when that fails. ValidateIIS can
        /// throw, and such an exception passes through here.
        /// </summary>
        public static bool ValidateServiceIIS()
        {
            if (!NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.ContainAnalyzeLicense)
            {
                return ValidateIIS();
            }
            return ValidateService() && ValidateIIS();
        }
        /// <summary>
        /// The check depends on the wizard's UserAuthentication. windows tests ServiceUserName and
        /// ServicePassword as a Windows account. database, ldap and property return
        /// NormalizeBIBLL.IsNBIAdminUser for NBIApplication directly, without setting
        /// ValidateMessage on false. Any other mode, local among them, passes.
        /// </summary>
        public static bool ValidateService()
        {
            try
            {
                if (NormalizeBIWizard.GetInstance().UserAuthentication == ApplicationAuth.windows)
                {
                    if (!bms.Common.Util.WindowsUtil.TestNTAccount(NormalizeBIWizard.GetInstance().ServiceUserName, NormalizeBIWizard.GetInstance().ServicePassword))
                    {
                        NormalizeBIWizard.GetInstance().ValidateMessage = ConfigurationWizard.Common.GetValueFromXAML("uierr_ChooseServiceUser_TestNTAccount_The_windows_service_username_or_password_isn_t_correct__Please_check_your_account_in_your_domain_");
                        return false;

                    }
                }
                else if (NormalizeBIWizard.GetInstance().UserAuthentication == ApplicationAuth.database || NormalizeBIWizard.GetInstance().UserAuthentication == ApplicationAuth.ldap || NormalizeBIWizard.GetInstance().UserAuthentication == ApplicationAuth.property)
                {
                    return NormalizeBIBLL.IsNBIAdminUser(NormalizeBIWizard.GetInstance().CurrentNormalizeConfig.NBI.NBIApplication);
                }

                return true;
            }
            catch (Exception ex)
            {
                NormalizeBIWizard.GetInstance().ValidateMessage = ex.Message;
                SOLDERALogger.SETUP.Error("UI: ", ex);
                return false;

            }



        }


    }
}
