using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Apex.Remoting
{
    /// <summary>
    /// Represents a simple logger used to log to a simple string
    /// </summary>
    [ComVisible(true)]
    public interface ISimpleLogger
    {
        /// <summary>
        /// Log an entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        void LogEntry(string entry);
    }
}
