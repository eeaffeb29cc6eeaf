using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.PlateFormat
{
    /// <summary>
    /// Provides access to metadata describing plate read imported from SoftMax Pro .SPP format files and provides access to the read data.
    /// </summary>
    class PlateFormatImportedData : IImportData
    {
        private IImportMetaData mMetaData;
        private readonly IImportPlateData mImportedPlateData;

        /// <summary>
        /// Constructs an instance of <see cref="PlateFormatImportedData"/>.
        /// </summary>
        /// <param name="smpPlateImporter"> imported SoftMax Pro plate data</param>
        internal PlateFormatImportedData(ISmpPlateImportData smpPlateImporter)
        {
            // Metadata and plate data are both built from the same parsed plate object, so they
            // describe one plate.
            MetaData = new PlateFormatMetaData(smpPlateImporter);
            mImportedPlateData = new PlateFormatPlateData(smpPlateImporter);
        }

        private IImportMetaData MetaData
        {
            // The property is write-only and is set only in the constructor, so the metadata is
            // fixed once the object is built.
            set => mMetaData = value;
        }

        /// <inheritdoc/>
        public IImportMetaData GetMetaData()
        {
            return mMetaData;
        }

        /// <inheritdoc/>
        public IImportPlateData GetImportedPlateData()
        {
           return mImportedPlateData;
        }
    }
}
