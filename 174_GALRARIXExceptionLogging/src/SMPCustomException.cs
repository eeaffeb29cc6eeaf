using System;

namespace GALRARIX.ExceptionLogging
{
    /// <summary>
    /// An exception the application raises itself. It keeps the stack trace of the place that
    /// created it, which the error dialog shows, and a severity that says whether the
    /// application must close.
    /// </summary>
    [Serializable]
    public class SMPCustomException : Exception
    {
        /// <summary>
        /// A new exception is fatal unless its severity is lowered.
        /// </summary>
        public SMPCustomException()
        {
            EnvironmentStackTrace = Environment.StackTrace;
            SeverityOfException = SeverityLevel.Fatal;
        }

        public string EnvironmentStackTrace { get; private set; }

        public SeverityLevel SeverityOfException { get; set; }
    }
}
