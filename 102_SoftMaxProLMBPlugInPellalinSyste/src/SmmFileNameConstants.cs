namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    public static class SmmFileNameConstants
    {
        /// <summary>
        /// SoftMax FW\SMPCustomizeAnalysis
        /// </summary>
        public const string TempImageFolder = "SMPCustomizeAnalysis";

        /// <summary>
        /// SoftMax FW\SMPCustomizeAnalysis\max_channel_(ex_542-em_620).tif
        /// </summary>
        public const string PositiveImageFileName = @"\max_channel_(ex_{0}-em_{1}).tif";

        /// <summary>
        /// SoftMax FW\SMPCustomizeAnalysis\min_channel_(ex_542-em_620).tif
        /// </summary>
        public const string NegativeImageFileName = @"\min_channel_(ex_{0}-em_{1}).tif";

        /// <summary>
        /// SoftMax FW\SMPCustomizeAnalysis\channel_(ex_542-em_620)_Site(row_2 - col_2).tif
        /// </summary>
        public const string SiteImageFileNameFormat = @"\channel_(ex_{2}-em_{3})_Site(row_{0} - col_{1}).tif";

        /// <summary>
        /// Self-Explanatory-File-Extension
        /// </summary>
        public const string ImageExtension = ".tif";

        /// <summary>
        /// SoftMax FW\MiniMax
        /// And then a directory for each instrument by serial number (SMM).
        /// </summary>
        public const string MiniMaxProgramDataSubfolder = "MiniMax";

        /// <summary>
        /// "SMM" part of "SMM00005"
        /// </summary>
        internal const string SerialNnumberPrefix = @"SMM";

        /// <summary>
        /// "SMM" part of "SMM00005"
        /// </summary>
        internal const string USBVolumeNamePrefix = @"SMM";

        /// <summary>
        /// The sub-folder name showing what instrument serial number is attached to the content in the folder above it.
        /// </summary>
        internal const string CurrentMiniMaxCalSubfolder = @"SMMxxxxx";

        /// <summary>
        /// "MiniMax" part of "MiniMax.cal"
        /// </summary>
        internal const string CalibrationFileBaseName = @"MiniMax";

        /// <summary>
        /// "cal" part of "MiniMax.cal"
        /// </summary>
        internal const string CalibrationFileExtension = @"cal";

        /// <summary>
        /// "MiniMax.cal"
        /// </summary>
        internal const string CalibrationFileName = CalibrationFileBaseName + @"." + CalibrationFileExtension;

        /// <summary>
        /// "Version" part of "SMM00003\Version.cal"
        /// </summary>
        internal const string CalibrationGuidFilePrefix = @"Version";

        /// <summary>
        /// "Shading" part of "3CF01B22\Shading_1_1_1_542.raw" and so on
        /// </summary>
        internal const string ShadingFileNamePrefix = @"Shading";

        /// <summary>
        /// "DarkImage" part of "3CF01B22\DarkImage_1_1_1_542.raw" and so on
        /// </summary>
        internal const string DarkImageFileNamePrefix = @"DarkImage";

        /// <summary>
        /// Cache directory name for a serial number, e.g. "SMM00005"
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        internal static string GetCacheDirName(int serialNumber)
        {
            // Pads to five digits: 5 gives "SMM00005"; numbers over 99999 give more digits.
            return string.Format(@"{0}{1}", SerialNnumberPrefix, serialNumber.ToString("D5"));
        }

        internal static string GetFlashDriveVolumeName(int serialNumber)
        {
            // ToUpperInvariant keeps the volume name independent of culture.
            return string.Format(@"{0}{1}", USBVolumeNamePrefix.ToUpperInvariant(), serialNumber.ToString("D5"));
        }

        internal static string GetCalibrationVersionFileName()
        {
            // Gives "Version.cal".
            return CalibrationGuidFilePrefix + @"." + CalibrationFileExtension;
        }
    }
}
