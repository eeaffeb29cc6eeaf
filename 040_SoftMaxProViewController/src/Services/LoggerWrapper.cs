/*
 * Adapts the process-wide software log handed in by the caller to the services ILogger interface;
 * every method forwards its message, and the exception where given, unchanged to the method of the
 * same name on the wrapped log.
 */
using System;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController.Services
{
    internal class LoggerWrapper : ILogger
    {
        private readonly ISoftwareLog _log;

        public LoggerWrapper(ISoftwareLog log)
        {
            // No filtering or formatting is added here; levels and output are left entirely to the
            // wrapped log.
            _log = log;
            
        }
        public void Info(string logMessage)
        {
            _log.Info(logMessage);
        }

        public void Debug(string logMessage)
        {
            _log.Debug(logMessage);
        }

        public void Debug(string logMessage, Exception exception)
        {
            _log.Debug(logMessage, exception);
        }

        public void Error(string logMessage, Exception exception)
        {
            _log.Error(logMessage, exception);
        }

        public void Error(string logMessage)
        {
            _log.Error(logMessage);
        }

        public void Fatal(string logMessage, Exception exception)
        {
            _log.Fatal(logMessage, exception);
        }

        public void Fatal(string logMessage)
        {
            _log.Fatal(logMessage);
        }

        public void Warning(string logMessage)
        {
            _log.Warning(logMessage);
        }
    }
}
