/*
 * Sends diagnostic and error text to the shared software log and to System.Diagnostics.Trace.
 * Debug and Error build their text through GetLogMessage, which can append the current call stack.
 * The text goes to the logger from LoggerFactory.Logger when one exists, and always to
 * Trace.WriteLine. LogMethodError is an extension on Exception: it formats the failing method's
 * declaring type, its name and the exception into a resource string, then sends that through
 * Error.
 */
using System;
using System.Reflection;
using System.Globalization;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.MultiModeReaderModel
{
    /// <summary>
    /// Logger Helper
    /// </summary>
    static class LoggerHelper
    {       
        /// <summary>
        /// Debug
        /// </summary>
        /// <param name="message"></param>
        /// <param name="includeStackTrace"></param>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Implementation in utility class ")]
        internal static void Debug(string message, bool includeStackTrace = false)
        {
            string logMessage = GetLogMessage(includeStackTrace, message);
            ISoftwareLog log = LoggerFactory.Logger;
            // A null logger is tolerated, and the message then reaches only Trace below.
            if (null != log)
            {
                log.Debug(logMessage);
            }

            Trace.WriteLine(logMessage);
        }

        /// <summary>
        /// LogError
        /// </summary>
        /// <param name="message"></param>
        /// <param name="includeStackTrace"></param>
        internal static void Error(string message,bool includeStackTrace = true)
        {
            ISoftwareLog log = LoggerFactory.Logger;            
            // Unlike Debug, the default here is to include the caller's stack trace.
            string log_message = GetLogMessage(includeStackTrace, message);

            if (null != log)
            {
                log.Error(log_message);
            }

            Trace.WriteLine(log_message);           
        }

        /// <summary>
        /// Log Error
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="methodInfo"></param>
        internal static void LogMethodError(this Exception exception, MethodBase methodInfo)
        {            
            // The resource string is formatted with CurrentCulture, and the default of Error
            // applies, so a stack trace is appended.
            Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, methodInfo.DeclaringType, methodInfo.Name, exception));
        }

        private static string GetLogMessage(bool includeStackTrace, string message)
        {
            string logMessage;

            if (includeStackTrace)
            {
                // Skipping one frame leaves GetLogMessage itself out, so the trace starts at Debug
                // or Error; true requests file and line data where symbols are available.
                StackTrace stackTrace = new StackTrace(1, true);

                logMessage = string.Format(CultureInfo.InvariantCulture,
                                "Error Message: {0}\nStack: {1}",
                                message,
                                stackTrace);
            }
            else
            {
                // Example: message "disk full" without a stack gives "Error Message: disk full".
                logMessage = string.Format(CultureInfo.InvariantCulture,
                                           "Error Message: {0}",
                                           message);
            }

            return logMessage;
        }
    }
}
