namespace DalsaDex.Shared
{
    /// <summary>
    /// Constants
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// Not available value aka "N/A" - the same in all cultures.
        /// </summary>
        public const string NotAvailable = "N/A";

        /// <summary>
        /// Solo mode color.
        /// </summary>
        public const string SoloModeColor = "#789DE5";

        /// <summary>
        /// Pyramid tile size.
        /// </summary>
        public const int PyramidTileSize = 256;

        /// <summary>
        /// Related labware types dictionary key
        /// </summary>
        public const string RelatedLabwareTypesKey = "RelatedLabwareTypes";

        /// <summary>
        /// User culture dictionary key
        /// </summary>
        public const string UserCultureContextKey = "userCulture";

        /// <summary>
        /// Analysis service simulator id dictionary key
        /// </summary>
        public const string AnalysisServiceSimulatorId = "Simulator";

        /// <summary>
        /// Assay parameter value for unknown objects
        /// </summary>
        public const string Unknown = "unknown";

        /// <summary>
        /// Assay parameter value for untyped objects
        /// </summary>
        public const string Untyped = "untyped";

        /// <summary>
        /// White color name
        /// </summary>
        public const string White = "WHITE";

        /// <summary>
        /// Transmitted light channel name
        /// </summary>
        public const string Tl = "TL";

        /// <summary>
        /// CSV file separator
        /// </summary>
        public const char CsvSeparator = ',';

        /// <summary>
        /// Float low boundary for comparison
        /// </summary>
        public const float Epsilon = 0.000001f;

        /// <summary>
        /// Running state
        /// </summary>
        public const string Running = "running";

        /// <summary>
        /// Completed state
        /// </summary>
        public const string Completed = "completed";

        /// <summary>
        /// Failed state
        /// </summary>
        public const string Failed = "failed";

        /// <summary>
        /// Cancelled state
        /// </summary>
        public const string Cancelled = "cancelled";

        /// <summary>
        /// Unavailable state
        /// </summary>
        public const string Unavailable = "unavailable";

        /// <summary>
        /// Pyramid levels
        /// </summary>
        public static readonly decimal[] PyramidLevelFactors =
{
                                                                  1M,
                                                                  2M,
                                                                  4M,
                                                                  8M,
                                                                  16M,
                                                                  32M,
                                                                  64M,
                                                                  128M,
                                                                  256M,
                                                                  512M,
                                                                  1024M
                                                              };

        /// <summary>
        /// Logaritm base
        /// </summary>
        public const double LogarithBase = 2.0;

        /// <summary>
        /// Float point format digits
        /// </summary>
        public const string GFormatDigits = "5";

        /// <summary>
        /// Format digits configuration key.
        /// </summary>
        public const string GFormatDigitsStr = "moldevhost:GFormatDigits";

        /// <summary>
        /// Image quality
        /// </summary>
        public const long ImageQuality = 90L;

        /// <summary>
        /// Image codec type
        /// </summary>
        public const string ImageFormat = "image/jpeg";
    }
}
