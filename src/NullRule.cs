using System.Windows.Controls;
using SOLDERA.NormalizeBI.Model;
using SOLDERALog;
using SOLDERA.NormalizeBI.ConfigurationWizard;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;

namespace SOLDERA.NormalizeBI
{
    /// <summary>
    /// The rule that to validate the text what you will put in
    /// until when you click the next button
    /// </summary>
    public class NullRule : ValidationRule
    {
        /// <summary>
        /// The max of the string length.
        /// if the string length of out of range , you cannot put in.
        /// </summary>
        public decimal MaxLength
        {
            // Left at decimal.MaxValue, no string can exceed it, so only the blank check applies.
            get { return length; }
            set { length = value; }
        }

        /// <summary>
        /// default is decimal.MaxValue, no limited
        /// </summary>
        private decimal length = decimal.MaxValue;

        /// <summary>
        /// validate the sourcestring if conform to the rule you set.
        /// </summary>
        /// <param name="value">the value and sourcestring that punts in.</param>
        /// <param name="cultureInfo">the language when the thing to be sourcestringified</param>
        /// <returns>the result of validate-return</returns>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // check if the the value is empty and return error
            if (string.IsNullOrWhiteSpace((string)value))
            {
                // Blank input is rejected before the length test, so a whitespace-only value
                // always reports NullWarning and never toolong.
                SOLDERALogger.SETUP.Error("UI: " + Common.GetValueFromXAML("NullWarning"));
                return new ValidationResult(false, Common.GetValueFromXAML("NullWarning"));
            }
            // check the range of string length if > out of range , return error
            else if (((string)value).Length > length)
            {
                // Equal length is accepted; only a length above MaxLength fails.
                SOLDERALogger.SETUP.Error("UI: " + Common.GetValueFromXAML("toolong"));
                return new ValidationResult(false, Common.GetValueFromXAML("toolong"));
            }
            else
            {
                return ValidationResult.ValidResult;
            }
        }
    }
}
