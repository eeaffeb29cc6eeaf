using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// The plug-in's log calls, written as the Paradigm plug-in writes them: every message also
    /// goes to Trace, even when no logger is configured.
    /// </summary>
    internal static class LoggerHelper
    {
        internal static void Debug(string message, bool includeStackTrace = false)
        {
            var logMessage = GetLogMessage(includeStackTrace, message);
            var logger = LoggerFactory.Logger;
            if (logger != null)
                logger.Debug(logMessage);
            Trace.WriteLine(logMessage);
        }

        /// <summary>
        /// With <paramref name="throwAssertError"/> set, a debug build also stops at an assertion.
        /// </summary>
        internal static void Error(string message, bool includeStackTrace = true, bool throwAssertError = false)
        {
            var logger = LoggerFactory.Logger;
            var logMessage = GetLogMessage(includeStackTrace, message);
            if (logger != null)
                logger.Error(logMessage);
            Trace.WriteLine(logMessage);
            System.Diagnostics.Debug.Assert(!throwAssertError, message);
        }

        /// <summary>
        /// Logs an exception caught in the given method, with the stack trace.
        /// </summary>
        internal static void MethodErrorWithTrace(MethodBase method, Exception exception)
        {
            Error(string.Format(CultureInfo.InvariantCulture, "{0}.{1}: {2}", method.DeclaringType, method.Name, exception), true);
        }

        private static string GetLogMessage(bool includeStackTrace, string message)
        {
            if (includeStackTrace)
            {
                // Skipping one frame omits GetLogMessage itself.
                return string.Format(CultureInfo.InvariantCulture, "Error Message: {0}\nStack: {1}", message, new StackTrace(1, true));
            }
            return string.Format(CultureInfo.InvariantCulture, "Error Message: {0}", message);
        }
    }
}
