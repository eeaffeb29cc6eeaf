using System;

namespace GALRARIX.CommonComponents.Logging
{
    /// <summary>
    /// The logging interface shared by the common libraries; the program hands its logger to
    /// <see cref="LoggerFactory.Logger"/>.
    /// </summary>
    public interface ISoftwareLog
    {
        void Info(string logMessage);

        void Debug(string logMessage);

        void Debug(string logMessage, Exception exception);

        void Error(string logMessage, Exception exception);

        void Error(string logMessage);

        void Fatal(string logMessage, Exception exception);

        void Fatal(string logMessage);

        void Warning(string logMessage);
    }
}
