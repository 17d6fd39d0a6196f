/*
 * Drives the installer that InstallNormalizeBI builds from a ChangeMonitor comparison with the
 * shipped configuration, after replacing the service's commands with test programs and recording
 * its events in order. The tests check that steps run one after another and that a program which
 * cannot start stops the run and marks the install states failed. They also check that an aborted
 * thread counts as Canceled, and which configuration changes produce steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using bms.Common.Component;
using bms.Common.Model;
using SOLDERA.NormalizeBI.Model;
using SOLDERA.NormalizeBI.Setup.BLL;
using SOLDERA.NormalizeBI.Setup.BLL.WorkItem;
using Xunit;

namespace ConfigurationWizard.Tests
{
    public class InstallerTests
    {
        private static NBIConfig Shipped()
        {
            // Reads the configuration file copied beside the test assembly, again on each call.
            return NBIConfigXML.LoadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NBI.Configuration.config"));
        }

        /// <summary>
        /// Builds the installer as the progress page does, with the given programs as the
        /// service's commands, and records its events.
        /// </summary>
        private static WorkerMgr Installer(NBIConfig config, List<string> events, params string[] programs)
        {
            // Lets %WIZARD_TEST_BIN%/true expand to /bin/true through CommandWorkItem's expansion
            // of environment variables. The variable is set for the whole test process.
            Environment.SetEnvironmentVariable("WIZARD_TEST_BIN", "/bin");
            config.NBI.Service.Commands.Clear();
            foreach (string program in programs)
            {
                Command command = new Command { Name = program, FileName = program };
                // A key with an empty value becomes the bare argument -Xmx512m.
                command.Parameters.Add("-Xmx512m", "");
                config.NBI.Service.Commands.Add(command);
            }
            WorkerMgr installer = new InstallNormalizeBI(config.NBI, ChangeMonitor.CompareNormalizeBI(Shipped(), config)).Installer;
            installer.WorkItemStarted += (s, e) => events.Add("started " + ((WorkItemBase)s).Index);
            installer.WorkItemFinished += (s, e) => events.Add("finished " + ((WorkItemBase)s).Index + " " + ((WorkItemBase)s).State + (e.Exception == null ? "" : " error"));
            // Records the state read from the configuration at the moment the event fires.
            installer.InstallStateChanged += (e, s) => events.Add("state " + config.NBI.UserConsoleInstallState);
            installer.WorkerCompleted += (s, e) => events.Add("completed" + (e.Exception == null ? "" : " error"));
            return installer;
        }

        [Fact]
        public void CommandsThatStartRunInOrderToSuccess()
        {
            List<string> events = new List<string>();
            WorkerMgr installer = Installer(Shipped(), events, "%WIZARD_TEST_BIN%/true", "/bin/echo");

            installer.DoWorkList();

            // Each step starts and finishes before the next one starts. The state event follows
            // the last step, and completion carries no exception.
            Assert.Equal(new[] { "started 0", "finished 0 Finished_SUCCESS", "started 1", "finished 1 Finished_SUCCESS", "state Installation_Success", "completed" }, events);
        }

        [Fact]
        public void ACommandThatCannotStartStopsTheRun()
        {
            List<string> events = new List<string>();
            NBIConfig config = Shipped();
            // Set so that the failure is also expected on AnalyzeInstallState below.
            config.NBI.ContainAnalyzeLicense = true;
            WorkerMgr installer = Installer(config, events, "/bin/true", "/nonexistent/daemon", "/bin/echo");

            installer.DoWorkList();

            // The missing program makes step 1 end as Warning with an exception. The run then
            // stops, and completion reports the error.
            Assert.Equal(new[] { "started 0", "finished 0 Finished_SUCCESS", "started 1", "finished 1 Warning error", "state Installation_Failed", "completed error" }, events);
            // The step after the failure is never started.
            Assert.Equal(WorkState.Waiting, installer.WorkerList[2].State);
            Assert.Equal(InstallState.Installation_Failed, config.NBI.UserConsoleInstallState);
            Assert.Equal(InstallState.Installation_Failed, config.NBI.AnalyzeInstallState);
        }

        private class AbortedItem : WorkItemBase
        {
            public AbortedItem() : base(0) { }

            protected override void DoWork()
            {
                Thread.CurrentThread.Abort();
            }
        }

        [Fact]
        public void AnAbortedRunIsRecordedAsCanceled()
        {
            NBIConfig config = Shipped();
            WorkerMgr installer = new WorkerMgr(config.NBI);
            installer.WorkerList.Add(new AbortedItem());
            // The run goes on its own thread so that the abort ends that thread and not the
            // test's.
            Thread run = new Thread(installer.DoWorkList);
            run.Start();
            run.Join();

            Assert.Equal(InstallState.Canceled, config.NBI.UserConsoleInstallState);
        }

        [Fact]
        public void NothingChangedGivesNoSteps()
        {
            NBIConfig last = Shipped(), current = Shipped();
            // Identical configurations that both installed successfully give an empty step list.
            last.NBI.UserConsoleInstallState = current.NBI.UserConsoleInstallState = InstallState.Installation_Success;
            Assert.Empty(new InstallNormalizeBI(current.NBI, ChangeMonitor.CompareNormalizeBI(last, current)).Installer.WorkerList);
            // With no previous configuration, every section counts as changed.
            Assert.Equal(2, new InstallNormalizeBI(current.NBI, ChangeMonitor.CompareNormalizeBI(null, current)).Installer.WorkerList.Count);

            // After a failed run, the same configuration is installed again.
            last.NBI.UserConsoleInstallState = current.NBI.UserConsoleInstallState = InstallState.Installation_Failed;
            Assert.Equal(2, new InstallNormalizeBI(current.NBI, ChangeMonitor.CompareNormalizeBI(last, current)).Installer.WorkerList.Count);

            current.NBI.IISWebSite = "Other";
            ChangeMonitor changes = ChangeMonitor.CompareNormalizeBI(last, current);
            // Changes names the one changed setting, yet the list still holds both steps.
            Assert.Equal(new[] { "IISWebSite" }, changes.Changes);
            Assert.Equal(2, new InstallNormalizeBI(current.NBI, changes).Installer.WorkerList.Count);
        }
    }
}
