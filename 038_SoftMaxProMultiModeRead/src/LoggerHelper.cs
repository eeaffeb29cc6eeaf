/*
 * Formats a message with an "Error Message:" prefix, optionally followed by the caller's stack
 * trace. It writes the result both to the shared software log, when one is configured, and to
 * Trace.
 */
using System.Diagnostics;
using System.Globalization;

using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.MultiModeRead
{
    internal static class LoggerHelper
    {
        /// <summary>
        /// Debug messages leave out the stack by default.
        /// </summary>
        internal static void Debug(string message, bool includeStackTrace = false)
        {
            string debugMessage = GetLogMessage(includeStackTrace, message);

            GALRARIX.CommonComponents.Logging.ISoftwareLog logger = GALRARIX.CommonComponents.Logging.LoggerFactory.Logger;
            // A null LoggerFactory.Logger skips that sink, so the message still reaches Trace.
            if (logger != null) logger.Debug(debugMessage);

            Trace.WriteLine(debugMessage);
        }

        /// <summary>
        /// Error messages include the stack by default.
        /// </summary>
        internal static void Error(string message, bool includeStackTrace = true)
        {
            GALRARIX.CommonComponents.Logging.ISoftwareLog logger = GALRARIX.CommonComponents.Logging.LoggerFactory.Logger;
            string errorMessage = GetLogMessage(includeStackTrace, message);

            if (logger != null) logger.Error(errorMessage);

            Trace.WriteLine(errorMessage);
        }

        private static string GetLogMessage(bool includeStackTrace, string message)
        {
            string debugMessage = null;
            if (includeStackTrace)
            {
                // Skipping one frame drops GetLogMessage itself, so the trace starts at Debug or
                // Error; true asks for file and line info where available.
                var stack = new StackTrace(1, true);
                debugMessage = string.Format(
                    CultureInfo.InvariantCulture,
                    "Error Message: {0}\nStack: {1}",
                    message,
                    stack);
            }
            else
            {
                // The same "Error Message:" prefix is used for debug output too.
                debugMessage = string.Format(CultureInfo.InvariantCulture, "Error Message: {0}", message);
            }

            return debugMessage;
        }
    }
}
