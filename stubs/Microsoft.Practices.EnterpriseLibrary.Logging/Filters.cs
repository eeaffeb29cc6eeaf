// Stands in for the log filter contract of the Enterprise Library logging block
// (Microsoft.Practices.EnterpriseLibrary.Logging.Filters).
namespace Microsoft.Practices.EnterpriseLibrary.Logging.Filters
{
    public interface ILogFilter
    {
        /// <summary>
        /// False keeps the entry out of the log.
        /// </summary>
        bool Filter(LogEntry log);
    }
}
