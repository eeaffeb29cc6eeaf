/*
 * Every ISoftwareLog method passes its level name as the category to one shared Write helper, with
 * either an exception or null. Write folds the exception into the message text and hands the
 * result to the trace output.
 */
using System;
using System.Diagnostics;

namespace GALRARIX.CommonComponents.Logging
{
    /// <summary>
    /// The logger used before the program sets one: writes each entry to the trace output as
    /// "Category: message", with the exception on the next line.
    /// </summary>
    internal class TraceLogger : ISoftwareLog
    {
        private static void Write(string category, string logMessage, Exception exception)
        {
            // A null exception leaves the message as given. Otherwise the exception's ToString
            // text, with its type, message and stack trace, goes on a new line.
            if (exception != null)
            {
                logMessage += Environment.NewLine + exception;
            }
            // Trace.WriteLine writes to every listener in Trace.Listeners and is compiled only
            // when TRACE is defined.
            Trace.WriteLine(logMessage, category);
        }

        public void Info(string logMessage)
        {
            Write("Info", logMessage, null);
        }

        public void Debug(string logMessage)
        {
            Write("Debug", logMessage, null);
        }

        public void Debug(string logMessage, Exception exception)
        {
            Write("Debug", logMessage, exception);
        }

        public void Error(string logMessage, Exception exception)
        {
            Write("Error", logMessage, exception);
        }

        public void Error(string logMessage)
        {
            Write("Error", logMessage, null);
        }

        public void Fatal(string logMessage, Exception exception)
        {
            Write("Fatal", logMessage, exception);
        }

        public void Fatal(string logMessage)
        {
            Write("Fatal", logMessage, null);
        }

        public void Warning(string logMessage)
        {
            Write("Warning", logMessage, null);
        }
    }
}
