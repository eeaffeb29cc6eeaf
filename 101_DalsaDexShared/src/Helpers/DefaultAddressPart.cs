namespace DalsaDex.Shared.Helpers
{
    /// <summary>
    /// Address parts that AddressHelper fills in when an address leaves them out.
    /// </summary>
    public static class DefaultAddressPart
    {
        public const string DeviceScheme = "http";
        public const string DevicePath = "";
        public const string DevicePort = "80";

        public const string AnalysisServiceScheme = "akka.tcp";
        public const string AnalysisServiceActorSystemName = "AnalysisService";
        public const string AnalysisServicePort = "2552";

        public const string StorageServiceScheme = "akka.tcp";
        public const string StorageServiceActorSystemName = "StorageService";
        public const string StorageServicePort = "2553";
    }
}
