/*
 * Hands out one shared message formatter, created under a lock on first request.
 */
namespace GALRARIX.EnterpriseLoggingFramework
{
    public static class MessageFormatterFactory
    {
        private static readonly object s_lockObject = new object();
        private static ILoggerMessageFormatter s_formatter;

        /// <summary>
        /// Only the first call's testComposer value counts; later calls return that formatter
        /// whatever they pass.
        /// </summary>
        public static ILoggerMessageFormatter GetMessageFormatter(bool testComposer)
        {
            if (s_formatter == null)
            {
                lock (s_lockObject)
                {
                    if (s_formatter == null)
                    {
                        s_formatter = new LoggerMessageFormatter(testComposer);
                    }
                }
            }

            return s_formatter;
        }
    }
}
