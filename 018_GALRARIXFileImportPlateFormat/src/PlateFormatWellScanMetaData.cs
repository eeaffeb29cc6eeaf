using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.PlateFormat
{
    /// <summary>
    /// Provides access to metadata describing the type of well scan used to read a plate imported from SoftMax Pro .SPP format files.
    /// </summary>
    class PlateFormatWellScanMetaData : IWellScanMetaData
    {
        private readonly ISmpPlateImportData mSmpPlateImporter;

        /// <summary>
        /// Constructs an instance of the object.
        /// </summary>
        /// <param name="smpPlateImporter"> imported SoftMax Pro plate data</param>
        public PlateFormatWellScanMetaData(ISmpPlateImportData smpPlateImporter)
        {
            mSmpPlateImporter = smpPlateImporter;
        }

        /// <inheritdoc/>
        public int GetWellPointsDensity()
        {
            // The value is passed through unchanged from the parsed plate, with no range check.
            return mSmpPlateImporter.WellScanDensity;
        }

        /// <inheritdoc/>
        public string GetWellScanPattern()
        {
            // The fill pattern string is returned exactly as it was parsed, with no mapping to any
            // fixed set of values.
            return mSmpPlateImporter.WellScanFillPattern;
        }
    }
}
