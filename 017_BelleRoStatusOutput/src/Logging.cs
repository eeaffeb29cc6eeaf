/*
 * Wraps log4net for the rest of the application. StatusLog forwards each level call to an injected
 * ILog, supplies the invariant culture to format calls that give no provider, and has LogAtLevel
 * overloads that turn a LogLevel value into the matching level method. MemoryStatusAppender reads
 * the newest event held by a log4net MemoryAppender and exposes its rendered message and its
 * exception text. StatusOutputSubsystemFailureException is a serializable exception with the usual
 * four constructors. The classes share no state: StatusLog and MemoryStatusAppender each keep only
 * what their constructor was given.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.Serialization;

using log4net;
using log4net.Config;
using log4net.Appender;
using log4net.Core;
using log4net.Repository;

namespace BelleRo.StatusOutput
{
    /// <summary>
    /// Exception thrown when a subsystem fails to operate
    /// </summary>
    [Serializable]
    public class StatusOutputSubsystemFailureException : Exception
    {
        public StatusOutputSubsystemFailureException()
            : base()
        {

        }

        public StatusOutputSubsystemFailureException(string message)
            : base(message)
        {

        }

        public StatusOutputSubsystemFailureException(string message, Exception inner)
            : base(message, inner)
        {

        }

        /// <summary>
        /// Serialization constructor that rebuilds the exception from stored data; the
        /// [Serializable] attribute relies on it, and it is protected so subclasses can chain to
        /// it.
        /// </summary>
        protected StatusOutputSubsystemFailureException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    /// <summary>
    /// Provides access to status information for the application
    /// </summary>
    public class MemoryStatusAppender
    {
        /// <summary>
        /// May be null; both properties then return null instead of throwing.
        /// </summary>
        private readonly MemoryAppender _appender;

        /// <summary>
        /// No null check is made here, because a null appender is handled in each getter.
        /// </summary>
        public MemoryStatusAppender(MemoryAppender appender)
        {
            _appender = appender;
        }

        /// <summary>
        /// Returns the last status message that was added to the log
        /// </summary>
        public string LastStatusMessage
        {
            get
            {
                string status = null;

                if (_appender != null)
                {
                    // The last element of this array is the event appended most recently, so only
                    // that entry is read.
                    LoggingEvent[] events = _appender.GetEvents();

                    // An empty buffer gives null, just as a missing appender does, so a caller
                    // cannot tell the two cases apart.
                    if (events.Length > 0)
                    {
                        LoggingEvent entry = events[events.Length - 1];
                        // RenderedMessage is the message object turned into text, without any
                        // layout; after Info("Loaded 3 items") this returns "Loaded 3 items".
                        status = entry.RenderedMessage;
                    }
                }

                return status;
            }
        }

        /// <summary>
        /// Returns the rendered value of any exception which was passed to the log message
        /// </summary>
        public string LastExceptionMessage
        {
            get
            {
                string status = null;

                if (_appender != null)
                {
                    // Each property calls GetEvents on its own, so reading LastStatusMessage and
                    // then LastExceptionMessage can see two different last events if something is
                    // logged between the two reads.
                    LoggingEvent[] events = _appender.GetEvents();

                    if (events.Length > 0)
                    {
                        LoggingEvent entry = events[events.Length - 1];
                        // Only the newest event is read, so an exception attached to an earlier
                        // event is not returned once a later event has been logged.
                        status = entry.GetExceptionString();
                    }
                }

                return status;
            }
        }
    }

    /// <summary>
    /// Forwards every call to the wrapped log4net ILog. Overloads without an IFormatProvider pass
    /// CultureInfo.InvariantCulture, so "{0:N2}" with 1234.5 renders as "1,234.50" whatever the
    /// thread culture is. Overloads that take a provider pass the caller's provider through
    /// unchanged.
    /// </summary>
    public class StatusLog : IStatusLog
    {
        /// <summary>
        /// Prefix used to indicate a timing message
        /// </summary>
        public const string TimingPrefix = "Timing: ";

        /// <summary>
        /// The LogLevel to be used when logging timing messages
        /// </summary>
        public const LogLevel TimingLogLevel = LogLevel.Debug;

        /// <summary>
        /// Never null-checked; a null logger makes every member throw NullReferenceException on
        /// first use.
        /// </summary>
        private readonly ILog _logger;

        public StatusLog(ILog logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// No IsDebugEnabled check is made here; level filtering is left to log4net.
        /// </summary>
        public void Debug(object message)
        {
            _logger.Debug(message);
        }

        public void Debug(object message, Exception exception)
        {
            _logger.Debug(message, exception);
        }

        /// <summary>
        /// The arguments are formatted with the invariant culture, not the current thread culture.
        /// </summary>
        public void DebugFormat(string format, params object[] arguments)
        {
            _logger.DebugFormat(CultureInfo.InvariantCulture, format, arguments);
        }

        /// <summary>
        /// Same invariant-culture formatting as the params overload, for exactly one argument.
        /// </summary>
        public void DebugFormat(string format, object arg0)
        {
            _logger.DebugFormat(CultureInfo.InvariantCulture, format, arg0);
        }

        public void DebugFormat(string format, object arg0, object arg1)
        {
            _logger.DebugFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
        }

        public void DebugFormat(string format, object arg0, object arg1, object arg2)
        {
            _logger.DebugFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
        }

        /// <summary>
        /// The caller's provider is used as given, so culture-sensitive output follows it and not
        /// the invariant culture.
        /// </summary>
        public void DebugFormat(IFormatProvider provider, string format, params object[] arguments)
        {
            _logger.DebugFormat(provider, format, arguments);
        }

        /// <summary>
        /// Passes the message object straight through; log4net decides whether it is written and
        /// how it is rendered.
        /// </summary>
        public void Info(object message)
        {
            _logger.Info(message);
        }

        public void Info(object message, Exception exception)
        {
            _logger.Info(message, exception);
        }

        /// <summary>
        /// Invariant culture, matching the DebugFormat overloads.
        /// </summary>
        public void InfoFormat(string format, params object[] arguments)
        {
            _logger.InfoFormat(CultureInfo.InvariantCulture, format, arguments);
        }

        public void InfoFormat(string format, object arg0)
        {
            _logger.InfoFormat(CultureInfo.InvariantCulture, format, arg0);
        }

        public void InfoFormat(string format, object arg0, object arg1)
        {
            _logger.InfoFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
        }

        public void InfoFormat(string format, object arg0, object arg1, object arg2)
        {
            _logger.InfoFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
        }

        public void InfoFormat(IFormatProvider provider, string format, params object[] arguments)
        {
            _logger.InfoFormat(provider, format, arguments);
        }

        /// <summary>
        /// Same pass-through pattern as Debug and Info, at warning level.
        /// </summary>
        public void Warn(object message)
        {
            _logger.Warn(message);
        }

        public void Warn(object message, Exception exception)
        {
            _logger.Warn(message, exception);
        }

        public void WarnFormat(string format, params object[] arguments)
        {
            _logger.WarnFormat(CultureInfo.InvariantCulture, format, arguments);
        }

        public void WarnFormat(string format, object arg0)
        {
            _logger.WarnFormat(CultureInfo.InvariantCulture, format, arg0);
        }

        public void WarnFormat(string format, object arg0, object arg1)
        {
            _logger.WarnFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
        }

        public void WarnFormat(string format, object arg0, object arg1, object arg2)
        {
            _logger.WarnFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
        }

        /// <summary>
        /// The caller's provider is passed through unchanged.
        /// </summary>
        public void WarnFormat(IFormatProvider provider, string format, params object[] arguments)
        {
            _logger.WarnFormat(provider, format, arguments);
        }

        /// <summary>
        /// Error level; filtering and rendering are left to log4net.
        /// </summary>
        public void Error(object message)
        {
            _logger.Error(message);
        }

        public void Error(object message, Exception exception)
        {
            _logger.Error(message, exception);
        }

        public void ErrorFormat(string format, params object[] arguments)
        {
            _logger.ErrorFormat(CultureInfo.InvariantCulture, format, arguments);
        }

        public void ErrorFormat(string format, object arg0)
        {
            _logger.ErrorFormat(CultureInfo.InvariantCulture, format, arg0);
        }

        public void ErrorFormat(string format, object arg0, object arg1)
        {
            _logger.ErrorFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
        }

        public void ErrorFormat(string format, object arg0, object arg1, object arg2)
        {
            _logger.ErrorFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
        }

        /// <summary>
        /// The caller's provider is passed through unchanged, as in the other level groups.
        /// </summary>
        public void ErrorFormat(IFormatProvider provider, string format, params object[] arguments)
        {
            _logger.ErrorFormat(provider, format, arguments);
        }

        /// <summary>
        /// Fatal level; the message object is passed through unchanged.
        /// </summary>
        public void Fatal(object message)
        {
            _logger.Fatal(message);
        }

        public void Fatal(object message, Exception exception)
        {
            _logger.Fatal(message, exception);
        }

        public void FatalFormat(string format, params object[] arguments)
        {
            _logger.FatalFormat(CultureInfo.InvariantCulture, format, arguments);
        }

        public void FatalFormat(string format, object arg0)
        {
            _logger.FatalFormat(CultureInfo.InvariantCulture, format, arg0);
        }

        public void FatalFormat(string format, object arg0, object arg1)
        {
            _logger.FatalFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
        }

        public void FatalFormat(string format, object arg0, object arg1, object arg2)
        {
            _logger.FatalFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
        }

        /// <summary>
        /// The caller's provider is passed through unchanged.
        /// </summary>
        public void FatalFormat(IFormatProvider provider, string format, params object[] arguments)
        {
            _logger.FatalFormat(provider, format, arguments);
        }

        /// <summary>
        /// Maps a LogLevel onto one of the five level methods, so callers can choose the level at
        /// run time. A value that matches none of the five cases reaches the default branch and is
        /// dropped without any exception or log entry.
        /// </summary>
        public void LogAtLevel(LogLevel level, object message)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    Debug(message);
                    break;
                case LogLevel.Error:
                    Error(message);
                    break;                
                case LogLevel.Info:
                    Info(message);
                    break;
                case LogLevel.Fatal:
                    Fatal(message);
                    break;
                case LogLevel.Warn:
                    Warn(message);
                    break;
                // Unmatched levels are ignored on purpose here; adding a LogLevel member needs a
                // new case in every LogAtLevel overload, or messages at that level disappear.
                default:
                    break;
            }
        }

        /// <summary>
        /// Same routing as the message-only overload, with the exception attached to the event.
        /// </summary>
        public void LogAtLevel(LogLevel level, object message, Exception exception)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    Debug(message, exception);
                    break;
                case LogLevel.Error:
                    Error(message, exception);
                    break;                
                case LogLevel.Info:
                    Info(message, exception);
                    break;
                case LogLevel.Fatal:
                    Fatal(message, exception);
                    break;
                case LogLevel.Warn:
                    Warn(message, exception);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Passes the invariant culture explicitly, which gives the same result as the no-provider
        /// format methods. A call with only a level and a string binds here with an empty argument
        /// list rather than to the object overload, because string is a better match than object,
        /// so braces in such text are read as format placeholders and must be doubled.
        /// </summary>
        public void LogAtLevel(LogLevel level, string format, params object[] arguments)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    DebugFormat(CultureInfo.InvariantCulture, format, arguments);
                    break;
                case LogLevel.Error:
                    ErrorFormat(CultureInfo.InvariantCulture, format, arguments);
                    break;                
                case LogLevel.Info:
                    InfoFormat(CultureInfo.InvariantCulture, format, arguments);
                    break;
                case LogLevel.Fatal:
                    FatalFormat(CultureInfo.InvariantCulture, format, arguments);
                    break;
                case LogLevel.Warn:
                    WarnFormat(CultureInfo.InvariantCulture, format, arguments);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// C# picks this overload over the params form when exactly one non-array argument follows
        /// the format, for example LogAtLevel(LogLevel.Info, "Count {0}", 5).
        /// </summary>
        public void LogAtLevel(LogLevel level, string format, object arg0)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    DebugFormat(CultureInfo.InvariantCulture, format, arg0);
                    break;
                case LogLevel.Error:
                    ErrorFormat(CultureInfo.InvariantCulture, format, arg0);
                    break;
                case LogLevel.Info:
                    InfoFormat(CultureInfo.InvariantCulture, format, arg0);
                    break;
                case LogLevel.Fatal:
                    FatalFormat(CultureInfo.InvariantCulture, format, arg0);
                    break;
                case LogLevel.Warn:
                    WarnFormat(CultureInfo.InvariantCulture, format, arg0);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Two-argument form of the same routing, with invariant-culture formatting.
        /// </summary>
        public void LogAtLevel(LogLevel level, string format, object arg0, object arg1)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    DebugFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
                    break;
                case LogLevel.Error:
                    ErrorFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
                    break;
                case LogLevel.Info:
                    InfoFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
                    break;
                case LogLevel.Fatal:
                    FatalFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
                    break;
                case LogLevel.Warn:
                    WarnFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Three-argument form; four or more arguments go to the params overload instead.
        /// </summary>
        public void LogAtLevel(LogLevel level, string format, object arg0, object arg1, object arg2)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    DebugFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
                    break;
                case LogLevel.Error:
                    ErrorFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
                    break;
                case LogLevel.Info:
                    InfoFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
                    break;
                case LogLevel.Fatal:
                    FatalFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
                    break;
                case LogLevel.Warn:
                    WarnFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The only LogAtLevel overload that honours a caller-supplied culture; the other format
        /// overloads always use the invariant culture.
        /// </summary>
        public void LogAtLevel(LogLevel level, IFormatProvider provider, string format, params object[] arguments)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    DebugFormat(provider, format, arguments);
                    break;
                case LogLevel.Error:
                    ErrorFormat(provider, format, arguments);
                    break;
                case LogLevel.Info:
                    InfoFormat(provider, format, arguments);
                    break;
                case LogLevel.Fatal:
                    FatalFormat(provider, format, arguments);
                    break;
                case LogLevel.Warn:
                    WarnFormat(provider, format, arguments);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns log4net's current setting for the wrapped logger, so callers can skip building
        /// costly messages when debug output is off.
        /// </summary>
        public bool IsDebugEnabled
        {
            get { return _logger.IsDebugEnabled; }
        }

        /// <summary>
        /// Reflects the wrapped logger's configuration at the moment it is read.
        /// </summary>
        public bool IsInfoEnabled
        {
            get { return _logger.IsInfoEnabled; }
        }

        public bool IsWarnEnabled
        {
            get { return _logger.IsWarnEnabled; }
        }

        public bool IsErrorEnabled
        {
            get { return _logger.IsErrorEnabled; }
        }

        /// <summary>
        /// Reads the wrapped logger's current setting for the fatal level.
        /// </summary>
        public bool IsFatalEnabled
        {
            get { return _logger.IsFatalEnabled; }
        }

        /// <summary>
        /// Exposes the underlying log4net logger; calls made directly through it skip this class's
        /// invariant-culture defaulting and LogLevel routing.
        /// </summary>
        public log4net.Core.ILogger Logger
        {
            get { return _logger.Logger; }
        }
    }
}
