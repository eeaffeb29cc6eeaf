namespace GALRARIX.CommonComponents.Logging
{
    /// <summary>
    /// Holds the process-wide logger. The program sets it at start (for example to the logger of
    /// the "MDLogger" plug-in); until then entries go to the trace output.
    /// </summary>
    public static class LoggerFactory
    {
        private static volatile ISoftwareLog s_logger = new TraceLogger();

        public static ISoftwareLog Logger
        {
            get { return s_logger; }
            set { s_logger = value; }
        }
    }
}
