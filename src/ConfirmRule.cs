using System.Windows.Controls;
using SOLDERA.NormalizeBI.Model;
using SOLDERALog;
using SOLDERA.NormalizeBI.ConfigurationWizard;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;

namespace SOLDERA.NormalizeBI
{
    /// <summary>
    /// to validate the confirm text box 
    /// the confirm contain both the two passwords.
    /// </summary>
    public class ConfirmRule : ValidationRule
    {
        /// <summary>
        /// get must string .
        /// </summary>
        public string SourceString
        {
            get { return sourceString; }
            set { sourceString = value; }
        }
        // must string
        private string sourceString = "";
        /// <summary>
        /// validate the must string, if changed,return false.
        /// </summary>
        /// <param name="value">the value that is going to validate</param>
        /// <param name="cultureInfo">language</param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string confirmation = (string)value;
            // validate if the passwords is the same
            if (confirmation == sourceString)
                return ValidationResult.ValidResult;
            else
            {
                SOLDERALogger.SETUP.Error("UI: " + Common.GetValueFromXAML("uimsg_LCreateDBSettingSA_textBoxConfirmPwd_Validating_Please_confire_your_password_"));
                return new ValidationResult(false, Common.GetValueFromXAML("uimsg_LCreateDBSettingSA_textBoxConfirmPwd_Validating_Please_confire_your_password_"));
            }
        }
    }
}
