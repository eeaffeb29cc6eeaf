/*
 * Writes debug and error messages to the logger from LoggerFactory when one is set, and always to
 * System.Diagnostics.Trace, so trace output still appears when no logger is configured. Error adds
 * a stack trace by default and Debug does not, but both use the same message prefix.
 */
using System.Diagnostics;
using System.Globalization;
using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.ParadigmPlugIn
{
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

		internal static void Error(string message, bool includeStackTrace = true)
		{
			var logger = LoggerFactory.Logger;
			var logMessage = GetLogMessage(includeStackTrace, message);
			if (logger != null)
				logger.Error(logMessage);
			Trace.WriteLine(logMessage);
		}

		private static string GetLogMessage(bool includeStackTrace, string message)
		{
			string logMessage;
			if (includeStackTrace)
			{
				// Skipping one frame drops GetLogMessage itself, so the trace starts at Debug or
				// Error; true requests file and line information.
				var stackTrace = new StackTrace(1, true);
				logMessage = string.Format(CultureInfo.InvariantCulture, "Error Message: {0}\nStack: {1}", message, stackTrace);
			}
			else
			{
				logMessage = string.Format(CultureInfo.InvariantCulture, "Error Message: {0}", message);
			}
			return logMessage;
		}
	}
}
