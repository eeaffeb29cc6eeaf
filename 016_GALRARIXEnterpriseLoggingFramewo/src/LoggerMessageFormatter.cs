/*
 * Formats a message as the text of an Enterprise Library log entry with Information severity.
 */
using System.Diagnostics;

using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace GALRARIX.EnterpriseLoggingFramework
{
    internal class LoggerMessageFormatter : ILoggerMessageFormatter
    {
        /// <summary>
        /// When true, every entry is filed under "TestTrace" instead of the caller's category.
        /// </summary>
        private readonly bool _isTestComposer;

        public LoggerMessageFormatter(bool testComposer)
        {
            _isTestComposer = testComposer;
        }

        public string FormatLogMessage(string message, string category,
                                       int priority, int eventId)
        {
            var entry = new LogEntry
            {
                Message = message,
                Priority = priority,
                EventId = eventId,
                Severity = TraceEventType.Information
            };

            entry.Categories.Clear();
            entry.Categories.Add(_isTestComposer ? "TestTrace" : category);

            // The text comes from LogEntry's own ToString, not from a configured formatter.
            return entry.ToString();
        }
    }
}
