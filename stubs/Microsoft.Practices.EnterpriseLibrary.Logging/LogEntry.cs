// Stands in for the log entry of the Enterprise Library logging block
// (Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    /// <summary>
    /// One message with its categories; the time stamp is taken in UTC when the entry is made.
    /// </summary>
    public class LogEntry
    {
        public LogEntry()
        {
            Message = string.Empty;
            Title = string.Empty;
            Priority = -1;
            Severity = TraceEventType.Information;
            Categories = new List<string>();
            TimeStamp = DateTime.UtcNow;
        }

        public string Message { get; set; }

        public string Title { get; set; }

        public int Priority { get; set; }

        public int EventId { get; set; }

        public TraceEventType Severity { get; set; }

        public ICollection<string> Categories { get; set; }

        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// The entry in the text formatter's default template.
        /// </summary>
        public override string ToString()
        {
            return new TextFormatter().Format(this);
        }
    }
}
