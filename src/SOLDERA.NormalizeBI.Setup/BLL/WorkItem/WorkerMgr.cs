using System;
using System.Collections.Generic;
using System.Threading;
using bms.Common.Component;
using bms.Common.Model;
using SOLDERA.NormalizeBI.Model;

namespace SOLDERA.NormalizeBI.Setup.BLL.WorkItem
{
    /// <summary>
    /// Handler of a change of the install state; the event arguments come first.
    /// </summary>
    public delegate void InstallState_Changed(InstallEventArgs e, object obj);

    /// <summary>
    /// Tells that the install state of the configuration changed.
    /// </summary>
    public class InstallEventArgs : EventArgs
    {
    }

    /// <summary>
    /// How a step or the whole run ended: the exception of a failure, and whether the run was
    /// aborted.
    /// </summary>
    public class WorkerEventArgs : EventArgs
    {
        public WorkerEventArgs(Exception exception)
        {
            Exception = exception;
            IsCanceled = exception is ThreadAbortException;
        }

        public Exception Exception { get; private set; }

        public bool IsCanceled { get; private set; }
    }

    /// <summary>
    /// Runs the installer's work items in order on the calling thread and reports each step.
    /// </summary>
    public class WorkerMgr : IDisposable
    {
        public delegate void WorkerEventHandler(object sender, WorkerEventArgs e);

        private readonly NormalizeBIConfig nbi;

        public WorkerMgr(NormalizeBIConfig nbi)
        {
            this.nbi = nbi;
            WorkerList = new List<WorkItemBase>();
        }

        public event WorkerEventHandler WorkerCompleted;
        public event WorkerEventHandler WorkItemStarted;
        public event WorkerEventHandler WorkItemFinished;
        public event InstallState_Changed InstallStateChanged;

        public List<WorkItemBase> WorkerList { get; private set; }

        /// <summary>
        /// Runs the items in order and stops at the first failure, which marks its item Warning.
        /// Then the configuration's User Console state (and the Analyze state, with that licence)
        /// becomes Installation_Success, Installation_Failed or Canceled (the thread was
        /// aborted), and WorkerCompleted reports the failure, if any.
        /// </summary>
        public void DoWorkList()
        {
            foreach (WorkItemBase item in WorkerList.ToArray())
            {
                Raise(WorkItemStarted, item, null);
                item.State = WorkState.Running;
                try
                {
                    item.DoWork();
                }
                catch (Exception ex)
                {
                    SOLDERALog.SOLDERALogger.SETUP.Error("Install step failed: " + item.Name, ex);
                    item.State = WorkState.Warning;
                    item.RunningMessage = ex.Message;
                    Raise(WorkItemFinished, item, ex);
                    Complete(ex is ThreadAbortException ? InstallState.Canceled : InstallState.Installation_Failed, ex);
                    return;
                }
                item.State = WorkState.Finished_SUCCESS;
                Raise(WorkItemFinished, item, null);
            }
            Complete(InstallState.Installation_Success, null);
        }

        private void Complete(InstallState state, Exception failure)
        {
            nbi.UserConsoleInstallState = state;
            if (nbi.ContainAnalyzeLicense)
                nbi.AnalyzeInstallState = state;
            InstallState_Changed changed = InstallStateChanged;
            if (changed != null)
                changed(new InstallEventArgs(), this);
            Raise(WorkerCompleted, this, failure);
        }

        private static void Raise(WorkerEventHandler handler, object sender, Exception failure)
        {
            if (handler != null)
                handler(sender, new WorkerEventArgs(failure));
        }

        /// <summary>
        /// Detaches every handler, so a replaced installer raises nothing more.
        /// </summary>
        public void Dispose()
        {
            WorkerCompleted = null;
            WorkItemStarted = null;
            WorkItemFinished = null;
            InstallStateChanged = null;
        }
    }
}
