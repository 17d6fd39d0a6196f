using SOLDERA.NormalizeBI;
using SOLDERA.NormalizeBI.Model;
using SOLDERA.NormalizeBI.Setup.BLL;
using System.Windows.Controls;
using SOLDERALog;
using SOLDERA.NormalizeBI.ConfigurationWizard;
using SOLDERA.NormalizeBI.ConfigurationWizard.Classes;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using SOLDERA.NormalizeBI.ConfigurationWizard.Steps;

namespace SOLDERA.NormalizeBI
{
    /// <summary>
    /// The rule that to validate the name of all of text boxes.
    /// If the text box is empty or its text is too long, the rule returns an error.
    /// </summary>
    public class NameRule : ValidationRule
    {
        /// <summary>
        /// To get the max length of the name.
        /// </summary>
        public decimal MaxLength
        {
            // The length comparison is done in decimal, so any setting, including fractions,
            // compares against the integer character count.
            get { return length; }
            set { length = value; }
        }
        /// <summary>
        /// Default is decimal.MaxValue, it means no limited.
        /// </summary>
        private decimal length = decimal.MaxValue;

        /// <summary>
        /// must stay override ,it is to  validate.
        /// </summary>
        /// <param name="value">the sourcestyring of you will put in</param>
        /// <param name="cultureInfo">language</param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // validate the value if is empty return false.
            if (string.IsNullOrWhiteSpace((string)value))
            {
                // A null or whitespace-only value lands here, since the cast passes null through
                // and IsNullOrWhiteSpace accepts it; a non-string value throws
                // InvalidCastException instead of failing validation.
                SOLDERALogger.SETUP.Error("UI: " + Common.GetValueFromXAML("uierr_LicenseKeyStep_textBoxCompanyName_Validating_You_must_enter_Company_Name_"));
                return new ValidationResult(false, Common.GetValueFromXAML("uierr_LicenseKeyStep_textBoxCompanyName_Validating_You_must_enter_Company_Name_"));
            }
            // for length
            else if (((string)value).Length > length)
            {
                // The check is strict, so a text whose length equals MaxLength passes; with
                // MaxLength 20, 20 characters are valid and 21 are not.
                SOLDERALogger.SETUP.Error("UI: " + Common.GetValueFromXAML("toolong"));
                return new ValidationResult(false, Common.GetValueFromXAML("toolong"));
            }
            else
            {
                // Only text that is not blank and no longer than MaxLength reaches this point.
                return ValidationResult.ValidResult;
            }
        }
    }
}
