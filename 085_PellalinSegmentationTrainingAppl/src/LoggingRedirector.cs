/*
 * Adapts the shared logging interface to one named status-output logger, so every call through
 * LoggerFactory.Logger is written by the configured status-output subsystem.
 */
using System;
using BelleRo.StatusOutput;
using GALRARIX.CommonComponents.Logging;

namespace Pellalin.SegmentationTraining.Application
{
    /// <summary>
    /// Redirects to BelleRo.StatusOutput.
    /// </summary>
    class LoggingRedirector : ISoftwareLog
    {
        /// <summary>
        /// Replaces the global logger. Anything logged before this call goes to whatever logger was
        /// set earlier.
        /// </summary>
        public static void Initialize()
        {
            LoggerFactory.Logger = new LoggingRedirector();
        }

        /// <summary>
        /// Private, so Initialize is the only way to create an instance.
        /// </summary>
        private LoggingRedirector()
        {
        }

        public void Info(string logMessage)
        {
            s_logger.Info(logMessage);
        }

        public void Debug(string logMessage)
        {
            s_logger.Debug(logMessage);
        }

        public void Debug(string logMessage, Exception exception)
        {
            s_logger.Debug(logMessage, exception);
        }

        public void Error(string logMessage, Exception exception)
        {
            s_logger.Error(logMessage, exception);
        }

        public void Error(string logMessage)
        {
            s_logger.Error(logMessage);
        }

        public void Fatal(string logMessage, Exception exception)
        {
            s_logger.Fatal(logMessage, exception);
        }

        public void Fatal(string logMessage)
        {
            s_logger.Fatal(logMessage);
        }

        /// <summary>
        /// The interface's Warning maps to the status logger's Warn.
        /// </summary>
        public void Warning(string logMessage)
        {
            s_logger.Warn(logMessage);
        }

        /// <summary>
        /// Fetched by name once, when the type initializes, and shared by every call.
        /// </summary>
        private static readonly IStatusLog s_logger = StatusOutputManager.GetLoggerByName("MiniMax.SegmentationTraining");
    }
}
