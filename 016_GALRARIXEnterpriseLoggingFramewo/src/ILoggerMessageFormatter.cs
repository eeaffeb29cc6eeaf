/*
 * Declares how a log message, category, priority and event id become text.
 */
namespace GALRARIX.EnterpriseLoggingFramework
{
    public interface ILoggerMessageFormatter
    {
        string FormatLogMessage(string message, string category, int priority, int eventId);
    }
}
