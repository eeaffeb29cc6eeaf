/*
 * Sends the shared LoggerFactory.Logger output into the status-output logger named
 * "MiniMax.Analysis". Initialize installs a new redirector as the factory's logger, and each
 * ISoftwareLog method passes its arguments straight to the matching IStatusLog call.
 */
using System;
using GALRARIX.CommonComponents.Logging;
using BelleRo.StatusOutput;

namespace Pellalin.Analysis.Application
{
    public class MDLoggingRedirector : ISoftwareLog
    {
        public static void Initialize()
        {
            LoggerFactory.Logger = new MDLoggingRedirector();
        }

        #region ISoftwareLog Members

        private MDLoggingRedirector()
        {
            // Specify that we're just the redirector
        }

        /// <summary>
        /// Fetched from StatusOutputManager during type initialization and shared by every
        /// instance, so each forwarding method writes through this one logger.
        /// </summary>
        private static readonly IStatusLog _logger = StatusOutputManager.GetLoggerByName("MiniMax.Analysis");

        public void Info(String logMessage)
        {
            _logger.Info(logMessage);
        }

        public void Debug(String logMessage)
        {
            _logger.Debug(logMessage);
        }

        public void Debug(String logMessage, Exception exception)
        {
            _logger.Debug(logMessage, exception);
        }

        public void Error(String logMessage, Exception exception)
        {
            _logger.Error(logMessage, exception);
        }

        public void Error(String logMessage)
        {
            _logger.Error(logMessage);
        }

        public void Fatal(String logMessage, Exception exception)
        {
            _logger.Fatal(logMessage, exception);
        }

        public void Fatal(String logMessage)
        {
            _logger.Fatal(logMessage);
        }

        /// <summary>
        /// Maps to Warn, the status logger's name for this level.
        /// </summary>
        public void Warning(String logMessage)
        {
            _logger.Warn(logMessage);
        }

        #endregion

    }
}
