namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// Section versions (SerializationUtilities.VersionNumber of the writing assembly) at which
    /// items were added to the written layout.
    /// </summary>
    public static class Constants
    {
        public const int SERIAL_VERSION_60500 = 60500;
        public const int SERIAL_VERSION_60502 = 60502;
        public const int SERIAL_VERSION_60503 = 60503;
        public const int SERIAL_VERSION_60504 = 60504;
        public const int SERIAL_VERSION_60540 = 60540;
        public const int SERIAL_VERSION_60552 = 60552;
    }
}
