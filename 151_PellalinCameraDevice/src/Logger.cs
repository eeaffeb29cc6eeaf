/*
 * Decorates the shared LoggerFactory logger, adding a "Camera: " prefix to every message so camera
 * entries can be told apart. The constructor is private, so instances come only from
 * CreateCameraLogger. Each call reads LoggerFactory.Logger at the time of the call, so if the
 * factory's logger is replaced, the new one is used from then on.
 */
using System;
using GALRARIX.CommonComponents.Logging;

namespace Pellalin.CameraDevice
{
    /// <summary>
    /// Decorator for the LoggerFactory
    /// </summary>
    internal class Logger : ISoftwareLog
    {
        private const string Prefix = "Camera: ";

        public static ISoftwareLog CreateCameraLogger()
        {
            return new Logger();
        }

        private Logger()
        {}
        
        public void Info(string logMessage)
        {
            LoggerFactory.Logger.Info(Prefix + logMessage);
        }

        /// <summary>
        /// Debug(string) and both Error overloads are explicit interface implementations, so they
        /// can be called only through an ISoftwareLog reference, not on a Logger-typed variable.
        /// </summary>
        void ISoftwareLog.Debug(string logMessage)
        {
            LoggerFactory.Logger.Debug(Prefix + logMessage);
        }

        public void Debug(string logMessage, Exception exception)
        {
            LoggerFactory.Logger.Debug(Prefix + logMessage, exception);
        }

        void ISoftwareLog.Error(string logMessage, Exception exception)
        {
            LoggerFactory.Logger.Error(Prefix + logMessage, exception);
        }

        void ISoftwareLog.Error(string logMessage)
        {
            LoggerFactory.Logger.Error(Prefix + logMessage);
        }

        public void Fatal(string logMessage, Exception exception)
        {
            LoggerFactory.Logger.Fatal(Prefix + logMessage, exception);
        }

        public void Fatal(string logMessage)
        {
            LoggerFactory.Logger.Fatal(Prefix + logMessage);
        }

        public void Warning(string logMessage)
        {
            LoggerFactory.Logger.Warning(Prefix + logMessage);
        }
    }
}
