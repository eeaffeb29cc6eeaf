/*
 * A logging contract with one method per severity level; Debug, Error and Fatal also have
 * overloads that accept an exception.
 */
using System.Diagnostics;

namespace SoftMaxPro.Services
{
    public interface ILogger
    {
        void Info(string logMessage);
        void Debug(string logMessage);
        void Debug(string logMessage, System.Exception exception);
        void Error(string logMessage, System.Exception exception);
        void Error(string logMessage);
        void Fatal(string logMessage, System.Exception exception);
        void Fatal(string logMessage);
        void Warning(string logMessage);
    }
}
