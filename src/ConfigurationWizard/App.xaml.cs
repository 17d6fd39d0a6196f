/*
 * Handles an unhandled exception on the WPF dispatcher by showing it to the user, logging it to
 * the setup log and then ending the process with exit code 1. If showing or logging fails, a plain
 * localized message box is tried instead. The process exits in every case, so the application
 * never keeps running after an unhandled UI exception.
 */
using SOLDERALog;
using SOLDERA.NormalizeBI.ConfigurationWizard.I18N;
using SOLDERA.NormalizeBI.Model;
using System;

using System.Windows;
using System.Windows.Threading;

namespace SOLDERA.NormalizeBI.ConfigurationWizard
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
        private void app_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                try
                {
                    string mainErrorMsg = "an untrapped thread exception is thrown.";
                    string title = string.Format("Thread exception--{0} Configuration Wizard", "SOLDERA User Console");

                    bms.Common.Util.ExceptionBox.Show(mainErrorMsg, title, e.Exception);
                    SOLDERALogger.SETUP.Error("UI: ", e.Exception);
                }
                catch
                {
                    // Fallback used when the detailed error box or the logger throws; both
                    // resource strings are formatted with the product name.
                    try
                    {
                        MessageBox.Show(string.Format(Resource.Wizard_Meet_Error, "SOLDERA User Console"), string.Format(Resource.Wizard_Name, "SOLDERA User Console"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    finally
                    {
                        // Exits here even if the fallback message box throws, so the exception
                        // does not escape the handler.
                        Environment.Exit(1);
                    }


                }
            }
            finally
            {
                // The outer finally ends the process with code 1 even after a successful report.
                Environment.Exit(1);
            }
        }
    }
}
