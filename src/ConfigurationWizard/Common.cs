/*
 * Static helpers for the configuration wizard. One reads a string from the application's first
 * merged resource dictionary, creating and initializing an App when none exists yet. The other
 * builds the window title. It uses a version read from a text file under the machine-level
 * NORMALIZE_BI_HOME folder, or the executing assembly's version when that file is missing or
 * empty.
 */
using System;

using System.IO;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Reflection;
using SOLDERALog;

namespace SOLDERA.NormalizeBI.ConfigurationWizard
{
    public static class Common
    {
        /// <summary>
        /// 获取XAML Resource Key中的Value
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Value</returns>
        public static String GetValueFromXAML(string key)
        {
            // Creating and initializing an App makes Application.Current and its XAML resources
            // available; indexing MergedDictionaries[0] requires at least one merged dictionary.
            if (Application.Current == null || Application.Current.Resources.MergedDictionaries[0] == null)
            {
                App defineApp = new App();
                defineApp.InitializeComponent();
            }
            if (Application.Current.Resources.MergedDictionaries[0][key] != null)
                return Application.Current.Resources.MergedDictionaries[0][key].ToString();

            // A missing key yields an empty string rather than null.
            return "";
        }

        /// <summary>
        /// get wizard title
        /// </summary>
        /// <returns></returns>
        public static string GetWizardTitle()
        {
            string version = string.Empty;
            // Only the machine-level variable is read, and it must be set for Path.Combine to
            // build the path.
            string normalizebi = System.Environment.GetEnvironmentVariable("NORMALIZE_BI_HOME", EnvironmentVariableTarget.Machine);
            string folder = System.IO.Path.Combine(normalizebi, @"Tools\Tomcat\webapps\soldera\WEB-INF\conf\UXVersion.txt");
            SOLDERALogger.SETUP.InfoFormat("the version file is [{0}]", folder);
            if (System.IO.File.Exists(folder))
            {
                using (StreamReader sr = new StreamReader(new FileStream(folder, FileMode.Open, FileAccess.Read)))
                {
                    version = sr.ReadToEnd();
                    // All line-break styles are removed, so a trailing newline in the file does
                    // not end up inside the title.
                    version = version.Replace("\r\n", "").Replace("\n", "").Replace("\r", "");
                }
            }


            if (string.IsNullOrEmpty(version))
            {
                version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }


            // Version "5.0.1" gives "SOLDERA User Console 5.0.1 Configuration".
            return string.Format("{0} Configuration", "SOLDERA User Console " + version);
        }
    }
}
