/*
 * Declares logging at five levels, each tagged with a category. Some levels take format arguments,
 * others a details string or an exception. Warning and Fatal have no format-argument overload.
 */
using System;

namespace DalsaDex.Common.Logger
{
	/// <summary>
	/// Logging by category; LogService writes it to NLog.
	/// </summary>
	public interface ILogService
	{
		void Debug(LogCategoryEnum category, string message, params object[] formatArgs);

		void Debug(LogCategoryEnum category, string message, string details);

		void Error(LogCategoryEnum category, string message, params object[] formatArgs);

		void Error(LogCategoryEnum category, string message, Exception exception);

		void Info(LogCategoryEnum category, string message, params object[] formatArgs);

		void Warning(LogCategoryEnum category, string message, string details);

		void Fatal(LogCategoryEnum category, string message, Exception exception);
	}
}
