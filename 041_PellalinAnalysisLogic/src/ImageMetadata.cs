using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;

namespace Pellalin.Analysis.Logic
{
    public static class ImageMetadata
    {
        /// <summary>
        /// Adds Pellalin metadata to image plane as it is acquired by MiniMax Image Server.
        /// </summary>
        /// <param name="planeMetadata">Metadata to add to</param>
        /// <param name="siteX">SiteX value for analysis</param>
        /// <param name="siteY">SiteY value for analysis</param>
        /// <param name="wavelength">Current wavelength</param>
        /// <exception cref="System.ArgumentNullException">planeMetadata</exception>
        public static void AddPellalinMetadata([SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "it's correct.")]PlaneMetadata planeMetadata, int siteX, int siteY, double wavelength)
        {
            if (planeMetadata == null)
                throw new ArgumentNullException("planeMetadata");

            // Every plane gets the same fixed pixel size in micrometres, no matter what the
            // instrument reports.
            const double SpatialCalibrationX = 1.875;
            const double SpatialCalibrationY = 1.875;
            const string SpatialCalibrationUnitName = "um";

            // The indexer assignment overwrites any existing entries under these keys, so calling
            // again is harmless.
            planeMetadata.Data["SiteX"] = siteX;
            planeMetadata.Data["SiteY"] = siteY;
            planeMetadata.Data["Wavelength"] = wavelength;
            planeMetadata.Data["SpatialCalibrationX"] = SpatialCalibrationX;
            planeMetadata.Data["SpatialCalibrationY"] = SpatialCalibrationY;
            planeMetadata.Data["SpatialCalibrationUnitName"] = SpatialCalibrationUnitName;
        }
    }
}
