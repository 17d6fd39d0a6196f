/*
 * Provides the process entry point. It registers a handler for unhandled exceptions and makes sure
 * only one instance runs, using a named global mutex. It then builds and runs the WPF App with
 * MainWindow.xaml as the startup page. A failure while creating or running the app is logged and
 * reported, and the process exits with code 1; a normal shutdown exits with 0.
 */
using System;
using System.Windows;
using System.Security.Permissions;
using System.Threading;
using System.Diagnostics;
using SOLDERALog;
using SOLDERA.NormalizeBI.Model;
using SOLDERA.NormalizeBI.ConfigurationWizard.Module;
using SOLDERA.NormalizeBI.Setup.BLL;

namespace SOLDERA.NormalizeBI.ConfigurationWizard
{
class program
{
    [System.STAThreadAttribute()]
    private static void Main(string[] args)
    {
        // Registered first, so exceptions escaping any later step are logged and shown.
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

        GlobalMutex();
     
        try
        {
            App app = new App();
            app.StartupUri = new Uri("MainWindow.xaml", UriKind.RelativeOrAbsolute);
            app.InitializeComponent();
            // Run returns when the application shuts down; the finally then exits with code 0.
            app.Run();
        }
        catch (Exception ex)
        {
            SOLDERALogger.SETUP.Error(ex);
            try
            {
                MessageBox.Show(string.Format("{0} Configuration Wizard has encountered a problem and needs to close. Start the application again and " +
                                        "if problem persist, please contact SOLDERA Technical Support." +
                                       "We are sorry for the inconvenience"
                                , "SOLDERA User Console"), string.Format("{0} Configuration Wizard", "SOLDERA User Console"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Environment.Exit called from a catch block means the outer finally's Exit(0)
                // does not run, so the code stays 1.
                Environment.Exit(1);
            }
        }
        finally
        {
            Environment.Exit(0);
        }
    }
    /// <summary>
    /// Held in a static field so the mutex stays referenced, and its name stays taken, for the life
    /// of the process.
    /// </summary>
    private static Mutex mutex = null;

    private static void GlobalMutex()
    {
        bool mutexCreated = false;
        Process currentproc = System.Diagnostics.Process.GetCurrentProcess();
        // The Global\ prefix makes the name visible across sessions, so two processes with the
        // same executable name clash.
        string mutexName = @"Global\" + currentproc.ProcessName;

        try
        {
            // The mutex is not owned initially; mutexCreated tells whether this call created it.
            // If creation throws, the process waits one second and exits with 1.
            mutex = new Mutex(false, mutexName, out mutexCreated);
        }
        catch (Exception)
        {
            Thread.Sleep(1000);
            Environment.Exit(1);
        }

        // An existing mutex means another instance is running, so the user is told and the process
        // exits with 1.
        if (!mutexCreated)
        {
            MessageBox.Show(string.Format("{0} Configuration Wizard is running already.", "SOLDERA User Console"), string.Format("{0} Configuration Wizard", "SOLDERA User Console"), MessageBoxButton.OK);
            Thread.Sleep(1000);
            Environment.Exit(1);
        }
    }

    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        try
        {
            SOLDERALogger.DEFAULT.Error(e.ExceptionObject);
            // The empty catch keeps a logging or display failure from throwing out of the handler.
            MessageBox.Show(e.ExceptionObject.ToString());
        }
        catch
        {

        }
    }
}
}
