/*
 * Wraps the shared LoggerFactory.Logger and prefixes every message with "SMM: " before passing it
 * on at the same level. Every read of Logger builds a new wrapper, and the private constructor
 * leaves that property as the only way to get one.
 */
using System;
using System.Globalization;
using GALRARIX.CommonComponents.Logging;

namespace Hw.Communication.MiniMax
{
    internal class MiniMaxLoggerFactory : ISoftwareLog
    {
        public static ISoftwareLog Logger
        {
            get { return new MiniMaxLoggerFactory();} 
        }

        private readonly ISoftwareLog _logger;

        private MiniMaxLoggerFactory()
        {
            // The underlying logger is captured once, when this wrapper is constructed.
            _logger = LoggerFactory.Logger;
        }

        public void Info(string logMessage)
        {
            _logger.Info(FormatMessage(logMessage));
        }

        public void Debug(string logMessage)
        {
            _logger.Debug(FormatMessage(logMessage));
        }

        public void Debug(string logMessage, Exception exception)
        {
            _logger.Debug(FormatMessage(logMessage), exception);
        }

        public void Error(string logMessage, Exception exception)
        {
            _logger.Error(FormatMessage(logMessage), exception);
        }

        public void Error(string logMessage)
        {
            _logger.Error(FormatMessage(logMessage));
        }

        public void Fatal(string logMessage, Exception exception)
        {
            _logger.Fatal(FormatMessage(logMessage), exception);
        }

        public void Fatal(string logMessage)
        {
            _logger.Fatal(FormatMessage(logMessage));
        }

        public void Warning(string logMessage)
        {
            _logger.Warning(FormatMessage(logMessage));
        }

        private static string FormatMessage(string logMessage)
        {
            // Uses the current culture, which only matters for how the format string is applied,
            // because the message is inserted as given.
            return string.Format(CultureInfo.CurrentCulture, "SMM: {0}", logMessage);
        }
        
    }
}
