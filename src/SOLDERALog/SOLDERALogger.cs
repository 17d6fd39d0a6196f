using System.IO;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using SOLDERA.NormalizeBI.Setup.BLL;

namespace SOLDERALog
{
    /// <summary>
    /// The wizard's loggers. Both write to &lt;install path&gt;\Log\setup.log, the file that the
    /// Message dialog points the user at; log4net is configured once, on first use.
    /// </summary>
    public static class SOLDERALogger
    {
        private static readonly object configureLock = new object();
        private static bool configured = false;

        /// <summary>
        /// Logger of the wizard's setup steps.
        /// </summary>
        public static ILog SETUP
        {
            get { return GetLogger("SETUP"); }
        }

        /// <summary>
        /// Logger of errors that no page handles.
        /// </summary>
        public static ILog DEFAULT
        {
            get { return GetLogger("DEFAULT"); }
        }

        private static ILog GetLogger(string name)
        {
            lock (configureLock)
            {
                if (!configured)
                {
                    Configure();
                    configured = true;
                }
            }
            return LogManager.GetLogger(typeof(SOLDERALogger).Assembly, name);
        }

        private static void Configure()
        {
            PatternLayout layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline%exception");
            layout.ActivateOptions();

            FileAppender appender = new FileAppender();
            appender.File = Path.Combine(NormalizeBIBLL.GetInstallPath() ?? "", "Log", "setup.log");
            appender.AppendToFile = true;
            appender.LockingModel = new FileAppender.MinimalLock();
            appender.Layout = layout;
            appender.ActivateOptions();

            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository(typeof(SOLDERALogger).Assembly);
            hierarchy.Root.AddAppender(appender);
            hierarchy.Root.Level = log4net.Core.Level.All;
            hierarchy.Configured = true;
        }
    }
}
