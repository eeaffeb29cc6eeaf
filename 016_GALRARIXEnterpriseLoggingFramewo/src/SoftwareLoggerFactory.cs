/*
 * Plugin factory that hands out one process-wide logger, creating it on the first request.
 */
using GALRARIX.CommonComponents.Logging;
using GALRARIX.CommonComponents.PluginFramework;

namespace GALRARIX.EnterpriseLoggingFramework
{
    [Plugin(Category = "MDLogger")]
    public class SoftwareLoggerFactory : ILogCreator
    {
        private static readonly object s_lockObject = new object();
        /// <summary>
        /// Volatile, because it is read after the lock is released.
        /// </summary>
        private static volatile MDEnterpriseLogger s_softwareLogger;

        [PluginFactory(Metadata = "MDLogger")]
        public ISoftwareLog GetLogger(string logFileName)
        {
            return GetEnterpriseLogger(logFileName);
        }

        public static ISoftwareLog GetEnterpriseLogger(string logFileName)
        {
            lock (s_lockObject)
            {
                if (s_softwareLogger == null)
                {
                    s_softwareLogger = new MDEnterpriseLogger(logFileName);
                }
            }

            // Later calls only store the new name; the folders and writer built from the first
            // call's name stay in use.
            s_softwareLogger.SetLogName(logFileName);
            return s_softwareLogger;
        }
    }
}
