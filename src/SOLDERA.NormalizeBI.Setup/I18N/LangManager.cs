namespace SOLDERA.NormalizeBI.Setup.I18N
{
    /// <summary>
    /// Texts of the setup library, read from the wizard's string dictionary.
    /// </summary>
    public class LangManager
    {
        private static readonly LangManager instance = new LangManager();

        private LangManager()
        {
        }

        public static LangManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The text of the key; empty for a missing key.
        /// </summary>
        public string GetMessage(string key)
        {
            return SOLDERA.NormalizeBI.ConfigurationWizard.Common.GetValueFromXAML(key);
        }
    }
}
