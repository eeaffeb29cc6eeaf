/*
 * Writes each log call as one Trace line with the level as a prefix, and filters nothing by level.
 * For example, Error("save failed", ex) writes "Error:save failed with error: " followed by
 * ex.ToString(). Output appears only when TRACE is defined and Trace listeners are configured.
 */
namespace GALRARIX.Licensing.Hasp.Utilities
{
    using System;
    using System.Diagnostics;

    using GALRARIX.CommonComponents.Logging;

    /// <summary>
    /// Implements ISoftwareLog by writing to the trace logging
    /// </summary>
    internal class NullLogger : ISoftwareLog
    {
        public void Info(string logMessage)
        {
            Trace.WriteLine("Info:" + logMessage);
        }

        public void Debug(string logMessage)
        {
            Trace.WriteLine("Debug:" + logMessage);
        }

        public void Debug(string logMessage, Exception exception)
        {
            // A null exception concatenates as an empty string, so the line simply ends after
            // "with error: ".
            Trace.WriteLine("Debug:" + logMessage + " with error: " + exception);
        }

        public void Error(string logMessage, Exception exception)
        {
            Trace.WriteLine("Error:" + logMessage + " with error: " + exception);
        }

        public void Error(string logMessage)
        {
            Trace.WriteLine("Error:" + logMessage);
        }

        public void Fatal(string logMessage, Exception exception)
        {
            Trace.WriteLine("Fatal:" + logMessage + " with error: " + exception);
        }

        public void Fatal(string logMessage)
        {
            Trace.WriteLine("Fatal:" + logMessage);
        }

        public void Warning(string logMessage)
        {
            Trace.WriteLine("Warning:" + logMessage);
        }
    }
}
