using System;
using System.Threading;

namespace bms.Common.Component
{
    /// <summary>
    /// Handler of the AsyncWorker events.
    /// </summary>
    public delegate void AsyncWorkerEventHandler(object sender, AsyncWorkerEventArgs e);

    /// <summary>
    /// Tells how the work of an AsyncWorker ended: the exception it threw, or that it was cancelled.
    /// </summary>
    public class AsyncWorkerEventArgs : EventArgs
    {
        public AsyncWorkerEventArgs(Exception exception, bool isCancelled)
        {
            this.Exception = exception;
            this.IsCancelled = isCancelled;
        }

        public Exception Exception { get; private set; }

        public bool IsCancelled { get; private set; }
    }

    /// <summary>
    /// Runs a ParameterizedThreadStart on a background thread. WorkStarted is raised on that
    /// thread before the work and WorkFinished after it, with the exception the work threw or the
    /// cancel flag.
    /// </summary>
    public class AsyncWorker : IDisposable
    {
        private ParameterizedThreadStart start;
        private Thread thread;
        private volatile bool cancelled;

        public event AsyncWorkerEventHandler WorkStarted;
        public event AsyncWorkerEventHandler WorkPaused;
        public event AsyncWorkerEventHandler WorkFinished;

        public AsyncWorker()
        {
        }

        public AsyncWorker(ParameterizedThreadStart start)
        {
            this.start = start;
        }

        /// <summary>
        /// True while the worker thread runs.
        /// </summary>
        public bool IsAlive
        {
            get { return thread != null && thread.IsAlive; }
        }

        /// <summary>
        /// Starts the work given to the constructor.
        /// </summary>
        public void DoWorker()
        {
            DoWorker(this.start);
        }

        /// <summary>
        /// Starts the given work on a new background thread.
        /// </summary>
        public void DoWorker(ParameterizedThreadStart start)
        {
            this.start = start;
            cancelled = false;
            thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Run()
        {
            Exception error = null;
            try
            {
                Raise(WorkStarted, null);
                start(null);
            }
            catch (ThreadAbortException)
            {
                cancelled = true;
                Thread.ResetAbort();
            }
            catch (Exception ex)
            {
                error = ex;
            }
            Raise(WorkFinished, error);
        }

        private void Raise(AsyncWorkerEventHandler handler, Exception error)
        {
            if (handler != null)
                handler(this, new AsyncWorkerEventArgs(error, cancelled));
        }

        /// <summary>
        /// Ends the running work; WorkFinished then reports it as cancelled.
        /// </summary>
        public void CancelWorker()
        {
            cancelled = true;
            if (IsAlive && thread != Thread.CurrentThread)
                thread.Abort();
        }

        public void Dispose()
        {
            if (IsAlive)
                CancelWorker();
            thread = null;
        }
    }
}
