/*
 * Runs a validation pass through the base worker: Start creates a fresh ValidateClass and hands
 * WorkerThreadStart to DoWorker, which calls DoWork with the static ValidateClass.vd and ignores
 * its argument.
 */
using System.Threading;

namespace SOLDERA.NormalizeBI
{
    public class ValidateAsync:bms.Common.Component.AsyncWorker
    {
        public ValidateClass m_ValidateClass = null;
        public void Start()
        {
            m_ValidateClass = new ValidateClass();
            ParameterizedThreadStart ts = new ParameterizedThreadStart(WorkerThreadStart);
            base.DoWorker(ts);
        }
        private void WorkerThreadStart(object argument)
        {
            m_ValidateClass.DoWork(ValidateClass.vd);
        }
    }
}
