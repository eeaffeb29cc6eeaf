using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.PlateFormat
{
    /// <summary>
    /// Provides access to metadata relating to the time points in a plate imported from SoftMax Pro .SPP format files.
    /// </summary>
    class PlateFormatTimePointMetaData : ITimePointMetaData
    {
        private readonly ISmpPlateImportData mSmpPlateImporter;

        /// <summary>
        /// Constructs an instance of the object.
        /// </summary>
        /// <param name="smpPlateImporter"> imported SoftMax Pro plate data</param>
        public PlateFormatTimePointMetaData(ISmpPlateImportData smpPlateImporter)
        {
            mSmpPlateImporter = smpPlateImporter;
        }


        /// <inheritdoc/>
        public double GetRunTimeInSeconds()
        {
            // Both kinetic values are in seconds and are passed through unchanged, with no check
            // that they fit together.
            return mSmpPlateImporter.KineticRunTimeInSeconds;
        }

        /// <inheritdoc/>
        public double GetTimeIntervalInSeconds()
        {
            // The interval is passed through as parsed, and no check is made here that it is
            // positive.
            return mSmpPlateImporter.KineticIntervalInSeconds;
        }
    }
}
