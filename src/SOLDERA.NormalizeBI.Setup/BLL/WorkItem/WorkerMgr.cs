using System;
using System.Collections.Generic;
using bms.Common.Component;

namespace SOLDERA.NormalizeBI.Setup.BLL.WorkItem
{
    public delegate void InstallState_Changed(InstallEventArgs e, object obj);

    public class InstallEventArgs : EventArgs
    {
    }

    public class WorkerEventArgs : EventArgs
    {
        public Exception Exception { get; private set; }

        public bool IsCanceled { get; private set; }
    }

    public class WorkItemBase
    {
        public int Index { get; private set; }

        public string Name { get; set; }

        public string Message { get; set; }

        public string RunningMessage { get; set; }

        public WorkState State { get; private set; }
    }

    public class WorkerMgr : IDisposable
    {
        public delegate void WorkerEventHandler(object sender, WorkerEventArgs e);

        public event WorkerEventHandler WorkerCompleted;
        public event WorkerEventHandler WorkItemStarted;
        public event WorkerEventHandler WorkItemFinished;
        public event InstallState_Changed InstallStateChanged;

        public List<WorkItemBase> WorkerList { get; private set; }

        public void DoWorkList()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }
}
