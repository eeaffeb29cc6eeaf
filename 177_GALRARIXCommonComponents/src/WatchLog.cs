/*
 * Times sections of code with a Stopwatch and writes messages and elapsed milliseconds as Debug
 * entries to the LoggerFactory logger, each prefixed by the message given at creation. Instances
 * from GetWatchLogDebug get no logger, so their methods do nothing. Start or Resume begins timing,
 * the StopReport methods log the elapsed time and reset it, and Done or Dispose ends use by
 * nulling the stopwatch, after which only Done and Dispose may be called.
 */
using System;
using System.Diagnostics;
using GALRARIX.CommonComponents.Logging;

namespace GALRARIX.CommonComponents
{
    public static class WatchLogHelper
    {
        public static IWatchLog GetWatchLogDebug(string strMessage)
        {
            // The true flag leaves the logger unset, so this watch log records nothing.
            var ret = new WatchLog(strMessage, true);
            return ret;
        }

        public static IWatchLog GetWatchLog(string strMessage)
        {
            WatchLog ret = new WatchLog (strMessage, false);
            return ret;
        }
    }

    class WatchLog : IWatchLog, IDisposable
    {
        readonly ISoftwareLog _log;
        readonly string _message;
        Stopwatch _watch1 = new Stopwatch();

        internal WatchLog( string message,bool useDebug )
        {
            _message = message;
            if( !useDebug)
                _log = LoggerFactory.Logger;
        }

        void LogMessage(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                // Example: prefix "Load" and message "parse took 12" are logged as "Load - parse
                // took 12"; an empty prefix logs the message alone.
                var logMessage = (string.IsNullOrEmpty(_message) ? "" : _message + " - ") + message;
                if (_log != null)
                    _log.Debug(logMessage);
            }
        }

        public void Start(string message)
        {
            if (_log != null)
            {
                LogMessage(message);
                _watch1.Reset();
                _watch1.Start();
            }
        }

        /// <summary>
        /// Starts the stopwatch without resetting it; if it is already running, only the message is
        /// logged.
        /// </summary>
        public void Resume(string strMessage)
        {
            if (_log != null)
            {
                LogMessage(strMessage);
                _watch1.Start();
            }
        }

        public void StopReportAndReset(string report)
        {
            if (_log != null)
            {
                _watch1.Stop();
                // The elapsed time is read before the reset and logged in whole milliseconds.
                var watcher2 = report + " took " + _watch1.ElapsedMilliseconds;
                _watch1.Reset();
                LogMessage(watcher2);
            }
        }

        public void StopReportAndRestart(string report)
        {
            if (_log != null)
            {
                _watch1.Stop();
                var watcher2 = report + " took " + _watch1.ElapsedMilliseconds;
                LogMessage(watcher2);
                // Restarting after the log call keeps the time spent writing this message out of
                // the next interval.
                _watch1.Reset();
                _watch1.Start();
            }
        }

        public void Done()
        {
            // A second Done or Dispose returns here.
            if (_watch1 == null)
            {
                return;
            }
            if (_log != null)
            {
                _watch1.Stop();
                _watch1 = null;
            }
        }

        public void Dispose()
        {
            Done();
        }
    }
}
