using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using GALRARIX.ImagingDeviceInterface;

namespace Pellalin.ImageProcessingClientTestApp
{
    /// <summary>
    /// Simple extension for the Data Set processing data params class
    /// </summary>
    internal static class DatasetProcessingDataParamsExtension
    {
        #region Implementation of the DatasetProcessingDataParamsExtension class

        /// <summary>
        /// Formats the well position of a dataset processing data params object.
        /// </summary>
        /// <param name="param">Input dataset processing data params</param>
        /// <returns>Well information</returns>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string ToString(DatasetProcessingDataParams param)
        {
            // This is a static method, not an override or extension, so it is only used when
            // called explicitly, formatting as "X:Y", e.g. "3:5".
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", param.WellX, param.WellY);
        }

        #endregion Implementation of the DatasetProcessingDataParamsExtension class
    }
}
