using System;
using bms.Common.Component;

namespace SOLDERA.NormalizeBI.Setup.BLL.WorkItem
{
    /// <summary>
    /// One step of the installer: its place in the list, what it does (Name, Message), what it
    /// shows while and after it runs (RunningMessage) and its state.
    /// </summary>
    public abstract class WorkItemBase
    {
        protected WorkItemBase(int index)
        {
            Index = index;
            State = WorkState.Waiting;
        }

        public int Index { get; private set; }

        public string Name { get; set; }

        public string Message { get; set; }

        public string RunningMessage { get; set; }

        public WorkState State { get; internal set; }

        /// <summary>
        /// Does the step's work; an exception fails the step.
        /// </summary>
        protected internal abstract void DoWork();
    }
}
