/*
 * Wraps an NLog logger that is resolved lazily by name on first use and writes every message
 * prefixed with its category. Each method checks the level's enabled flag before formatting, so a
 * disabled level costs no string work. A message either goes through string.Format with the
 * caller's arguments, is paired with a separate details text, or is passed to NLog alongside an
 * exception.
 */
using System;
using NLog;

namespace DalsaDex.Common.Logger
{
	public class LogService : ILogService
	{
		private const string MSG_DETAILS_TEMPLATE = "{0}: {1}\nDetails: {2}";
		private const string MSG_CATEGORY_TEMPLATE = "{0}: {1}";
		/// <summary>
		/// Set once, on first access through Log.
		/// </summary>
		private ILogger log;
		private readonly string loggerName;
		private readonly object locker = new object();

		public LogService(string loggerName)
		{
			this.loggerName = loggerName;
		}

		private string LoggerName => loggerName;

		private ILogger Log
		{
			get
			{
				// Double-checked locking: the outer check avoids the lock once the logger is set,
				// and the inner one stops two threads that both saw null from resolving it twice.
				if (log == null)
					lock (locker)
						if (log == null)
							log = LogManager.GetLogger(LoggerName);
				return log;
			}
		}

		public void Debug(LogCategoryEnum category, string message, params object[] formatArgs)
		{
			if (Log.IsDebugEnabled)
			{
				// The message is always treated as a format string, even with no args, so literal
				// braces in it make string.Format throw FormatException.
				var innerMessage = string.Format(message, formatArgs);
				Log.Debug(string.Format(MSG_CATEGORY_TEMPLATE, category, innerMessage));
			}
		}

		public void Debug(LogCategoryEnum category, string message, string details)
		{
			if (Log.IsDebugEnabled)
			{
				// The output is the category's enum name, a colon, the message, a newline, then
				// "Details: " and the details text.
				Log.Debug(string.Format(MSG_DETAILS_TEMPLATE, category, message, details));
			}
		}

		public void Error(LogCategoryEnum category, string message, params object[] formatArgs)
		{
			if (Log.IsErrorEnabled)
			{
				var innerMessage = string.Format(message, formatArgs);
				Log.Error(string.Format(MSG_CATEGORY_TEMPLATE, category, innerMessage));
			}
		}

		public void Error(LogCategoryEnum category, string message, Exception exception)
		{
			if (Log.IsErrorEnabled)
			{
				// Here the message is inserted as a format argument, not parsed as a format
				// string, so braces in it are kept literally; the exception goes to NLog as a
				// separate argument.
				var innerMessage = string.Format(MSG_CATEGORY_TEMPLATE, category, message);
				Log.Error(exception, innerMessage);
			}
		}

		public void Info(LogCategoryEnum category, string message, params object[] formatArgs)
		{
			if (Log.IsInfoEnabled)
			{
				var innerMessage = string.Format(message, formatArgs);
				Log.Info(string.Format(MSG_CATEGORY_TEMPLATE, category, innerMessage));
			}
		}

		public void Warning(LogCategoryEnum category, string message, string details)
		{
			if (Log.IsWarnEnabled)
			{
				Log.Warn(string.Format(MSG_DETAILS_TEMPLATE, category, message, details));
			}
		}

		public void Fatal(LogCategoryEnum category, string message, Exception exception)
		{
			if (Log.IsFatalEnabled)
			{
				var innerMessage = string.Format(MSG_CATEGORY_TEMPLATE, category, message);
				Log.Fatal(exception, innerMessage);
			}
		}
	}
}
