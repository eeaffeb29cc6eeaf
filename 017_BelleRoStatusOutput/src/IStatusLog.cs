/*
 * Declares logging calls at five levels, Debug through Fatal, each taking either a message object
 * with an optional exception or a composite format string with its arguments. The LogAtLevel
 * overloads repeat that same set of seven shapes with the level passed as a value, for callers
 * that pick the level at run time. The interface holds no state and does not fix how a message is
 * written; that is left to the implementing class.
 */
using System;

namespace BelleRo.StatusOutput
{
    /// <summary>
    /// Status log of the BelleRo suite: one method per level, each with format overloads, and
    /// LogAtLevel to choose the level at run time.
    /// </summary>
    public interface IStatusLog
    {
        /// <summary>
        /// The message is typed as object, so a non-string value can be passed as it is, without
        /// formatting it at the call site.
        /// </summary>
        void Debug(object message);
        void Debug(object message, Exception exception);

        /// <summary>
        /// With one to three arguments, C# picks the fixed overloads below over this params form,
        /// because it prefers a method that applies without expanding the params array; those calls
        /// build no argument array.
        /// </summary>
        void DebugFormat(string format, params object[] arguments);
        void DebugFormat(string format, object arg0);
        void DebugFormat(string format, object arg0, object arg1);
        void DebugFormat(string format, object arg0, object arg1, object arg2);
        /// <summary>
        /// The provider controls culture-dependent formatting of the arguments, such as the decimal
        /// separator, as in string.Format with an IFormatProvider.
        /// </summary>
        void DebugFormat(IFormatProvider provider, string format, params object[] arguments);

        void Info(object message);
        void Info(object message, Exception exception);

        void InfoFormat(string format, params object[] arguments);
        void InfoFormat(string format, object arg0);
        void InfoFormat(string format, object arg0, object arg1);
        void InfoFormat(string format, object arg0, object arg1, object arg2);
        void InfoFormat(IFormatProvider provider, string format, params object[] arguments);

        void Warn(object message);
        void Warn(object message, Exception exception);

        void WarnFormat(string format, params object[] arguments);
        void WarnFormat(string format, object arg0);
        void WarnFormat(string format, object arg0, object arg1);
        void WarnFormat(string format, object arg0, object arg1, object arg2);
        void WarnFormat(IFormatProvider provider, string format, params object[] arguments);

        void Error(object message);
        void Error(object message, Exception exception);

        void ErrorFormat(string format, params object[] arguments);
        void ErrorFormat(string format, object arg0);
        void ErrorFormat(string format, object arg0, object arg1);
        void ErrorFormat(string format, object arg0, object arg1, object arg2);
        void ErrorFormat(IFormatProvider provider, string format, params object[] arguments);

        void Fatal(object message);
        void Fatal(object message, Exception exception);

        void FatalFormat(string format, params object[] arguments);
        void FatalFormat(string format, object arg0);
        void FatalFormat(string format, object arg0, object arg1);
        void FatalFormat(string format, object arg0, object arg1, object arg2);
        void FatalFormat(IFormatProvider provider, string format, params object[] arguments);

        /// <summary>
        /// A call such as LogAtLevel(level, "text") with a plain string binds to the params format
        /// overload below, not to this one, because string to string is a closer conversion than
        /// string to object; its arguments array is then empty.
        /// </summary>
        void LogAtLevel(LogLevel level, object message);
        void LogAtLevel(LogLevel level, object message, Exception exception);
        void LogAtLevel(LogLevel level, string format, params object[] arguments);
        void LogAtLevel(LogLevel level, string format, object arg0);
        void LogAtLevel(LogLevel level, string format, object arg0, object arg1);
        void LogAtLevel(LogLevel level, string format, object arg0, object arg1, object arg2);
        void LogAtLevel(LogLevel level, IFormatProvider provider, string format, params object[] arguments);
    }
}
