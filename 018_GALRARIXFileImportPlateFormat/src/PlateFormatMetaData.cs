/*
 * Builds the read, time-point, wavelength and well-scan metadata objects from one imported plate
 * and exposes them through IImportMetaData. The source path and plate name are copied once when
 * the object is built, while the four sub-metadata objects each keep the same importer and read
 * from it when asked. No name-value pairs or formula values are produced for this format.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.PlateFormat
{
    class PlateFormatMetaData : IImportMetaData
    {
        private readonly string mSourceInformation;
        private readonly string mDataContainerName;

        private readonly IWellScanMetaData mWellScanMetaData;
        private readonly IWavelengthMetaData mWavelengthMetaData;
        private readonly ITimePointMetaData mTimePointMetaData;
        private readonly IReadMetaData mReadMetaData;
        private ISmpPlateImportData mSmpPlateImporter;

        /// <summary>
        /// Each PlateFormatImportedData builds one of these per plate, so every plate in a file
        /// gets its own metadata set sharing that plate's importer.
        /// </summary>
        internal PlateFormatMetaData(ISmpPlateImportData smpPlateImporter)
        {
            mSmpPlateImporter = smpPlateImporter;
            mSourceInformation = smpPlateImporter.ImportFilePath;
            mDataContainerName = smpPlateImporter.PlateName;

            // The read metadata parses the read type string once here; the other three only hold
            // the importer and forward later property reads.
            mReadMetaData = new PlateFormatReadMetaData(smpPlateImporter);
            mTimePointMetaData = new PlateFormatTimePointMetaData(smpPlateImporter);
            mWavelengthMetaData = new PlateFormatWavelengthMetaData(smpPlateImporter);
            mWellScanMetaData = new PlateFormatWellScanMetaData(smpPlateImporter);
        }

        /// <inheritdoc/>
        public string GetSourceInformation()
        {
            return mSourceInformation;
        }

        /// <inheritdoc/>
        public string GetDataContainerName()
        {
            return mDataContainerName;
        }

        /// <inheritdoc/>
        public IReadMetaData GetReadMetaData()
        {
            return mReadMetaData;
        }

        /// <inheritdoc/>
        public ITimePointMetaData GetTimePointMetaData()
        {
            return mTimePointMetaData;
        }

        /// <inheritdoc/>
        public IWavelengthMetaData GetWavelengthMetaData()
        {
            return mWavelengthMetaData;
        }

        /// <inheritdoc/>
        public IWellScanMetaData GetWellScanMetaData()
        {
            return mWellScanMetaData;
        }

        /// <inheritdoc/>
        public IEnumerable<KeyValuePair<string, string>> GetNameValuePairs()
        {
            // A new empty collection is returned on each call rather than null, so callers can
            // enumerate without a null check.
            return new Collection<KeyValuePair<string, string>>();
        }

        /// <inheritdoc/>
        public IEnumerable<KeyValuePair<string, string>> GetFormulaSystemValues()
        {
            return new Collection<KeyValuePair<string, string>>();
        }
    }
}
