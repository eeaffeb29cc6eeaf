namespace SoftMaxPro
{
    /// <summary>
    /// Where the document database services are and how long their calls may take (timeouts in
    /// milliseconds), as the GxP plug-in configures them at start; the database open/save service
    /// reads them.
    /// </summary>
    public static class ServicesImpl
    {
        public static string DataServiceUri { get; set; }

        public static string WebServiceUri { get; set; }

        public static int ConnectionStateTime { get; set; }

        public static int DataTime { get; set; }

        public static int GeneralTime { get; set; }

        public static int PingTime { get; set; }

        public static bool ActivateDatabaseLogging { get; set; }

        public static bool IsGxP { get; set; }
    }
}
