using System;

namespace SOLDERA.NormalizeBI.Setup
{
    /// <summary>
    /// A setup step failed. ErrorCode 500 marks an unexpected error whose details are in the log.
    /// </summary>
    public class SetupException : Exception
    {
        public SetupException(int errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            this.ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}
