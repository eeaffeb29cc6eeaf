namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// Helper methods for read modes.
    /// </summary>
    public static class ReadModeHelper
    {
        /// <summary>
        /// True if the read mode is an imaging or image analysis mode.
        /// </summary>
        public static bool IsImagingKind(this ReadMode readMode)
        {
            // Only these two modes count as imaging. A new imaging mode must be added here.
            return readMode == ReadMode.Imaging || readMode == ReadMode.ImageAnalysis;
        }
    }

    /// <summary>
    /// Helper methods for read types.
    /// </summary>
    public static class ReadTypeHelper
    {
        /// <summary>
        /// True if the read type is a membrane scan.
        /// </summary>
        public static bool IsMembraneScanKind(this ReadType readType)
        {
            // Only MembraneScan counts.
            return readType == ReadType.MembraneScan;
        }
    }
}
