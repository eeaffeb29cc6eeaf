// Stands in for the log writer, log sources and static Logger facade of the Enterprise Library
// logging block (Microsoft.Practices.EnterpriseLibrary.Logging). Entries are routed to the log
// sources of their categories as the block does; the writer that the block builds from the
// application's configuration is not built here, so Logger.Write has no listener to write to.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Logging.Filters;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public abstract class LogWriter
    {
        public abstract void Write(LogEntry log);
    }

    /// <summary>
    /// Every source of a category of the entry gets it, the all-events source always does, the
    /// not-processed source when no category matched, and the errors source a warning naming the
    /// categories that have no source (when asked to).
    /// </summary>
    public class LogWriterImpl : LogWriter
    {
        /// <summary>
        /// Event id of the warnings the writer itself logs.
        /// </summary>
        public const int LogWriterFailureEventID = 6352;

        readonly IEnumerable<ILogFilter> _filters;
        readonly IDictionary<string, LogSource> _traceSources;
        readonly LogSource _allEventsTraceSource;
        readonly LogSource _notProcessedTraceSource;
        readonly LogSource _errorsTraceSource;
        readonly bool _logWarningsWhenNoCategoriesMatch;
        readonly object _lock = new object();

        public LogWriterImpl(IEnumerable<ILogFilter> filters, IDictionary<string, LogSource> traceSources,
                             LogSource allEventsTraceSource, LogSource notProcessedTraceSource,
                             LogSource errorsTraceSource, string defaultCategory, bool tracingEnabled,
                             bool logWarningsWhenNoCategoriesMatch)
        {
            _filters = filters;
            _traceSources = traceSources;
            _allEventsTraceSource = allEventsTraceSource;
            _notProcessedTraceSource = notProcessedTraceSource;
            _errorsTraceSource = errorsTraceSource;
            _logWarningsWhenNoCategoriesMatch = logWarningsWhenNoCategoriesMatch;
        }

        public override void Write(LogEntry log)
        {
            if (_filters.Any(filter => !filter.Filter(log)))
            {
                return;
            }

            lock (_lock)
            {
                var sources = new List<LogSource>();
                var missingCategories = new List<string>();
                foreach (string category in log.Categories)
                {
                    LogSource source;
                    if (_traceSources.TryGetValue(category, out source))
                    {
                        sources.Add(source);
                    }
                    else
                    {
                        missingCategories.Add(category);
                    }
                }

                if (missingCategories.Count > 0 && _logWarningsWhenNoCategoriesMatch)
                {
                    var warning = new LogEntry
                    {
                        Severity = TraceEventType.Error,
                        EventId = LogWriterFailureEventID,
                        Message = string.Format("The following categories were not found in the configuration: {0}. The log entry was:{1}{2}",
                                                string.Join(", ", missingCategories), Environment.NewLine, log)
                    };
                    _errorsTraceSource.TraceData(warning.Severity, warning.EventId, warning);
                }

                if (sources.Count == 0)
                {
                    sources.Add(_notProcessedTraceSource);
                }
                sources.Add(_allEventsTraceSource);

                foreach (var source in sources)
                {
                    source.TraceData(log.Severity, log.EventId, log);
                }
            }
        }
    }

    /// <summary>
    /// A named set of listeners that gets the entries whose severity its level lets through.
    /// </summary>
    public class LogSource
    {
        public LogSource(string name)
            : this(name, SourceLevels.All)
        {
        }

        public LogSource(string name, SourceLevels level)
        {
            Name = name;
            Level = level;
            Listeners = new List<TraceListener>();
        }

        public string Name { get; private set; }

        public SourceLevels Level { get; private set; }

        public IList<TraceListener> Listeners { get; private set; }

        public void TraceData(TraceEventType eventType, int id, LogEntry logEntry)
        {
            if (((int)Level & (int)eventType) == 0)
            {
                return;
            }

            var eventCache = new TraceEventCache();
            foreach (var listener in Listeners)
            {
                listener.TraceData(eventCache, Name, eventType, id, logEntry);
                listener.Flush();
            }
        }
    }

    public static class Logger
    {
        /// <summary>
        /// The block writes through the writer of the application's logging configuration; this
        /// stand-in has none.
        /// </summary>
        public static void Write(LogEntry log)
        {
        }
    }
}
