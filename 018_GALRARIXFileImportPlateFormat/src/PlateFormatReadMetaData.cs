/*
 * Reports a plate's read settings by parsing the importer's read type string once,
 * case-insensitively, into a ReadType and comparing against it. The read mode text is passed
 * through as given, and the unit of measure and variant unit are chosen from that mode and type
 * using the names in ReadMetadataConstants.
 */
using System;
using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.PlateFormat
{
    /// <summary>
    /// Provides access to metadata relating to the read settings of a plate imported from SoftMax Pro .SPP format files.
    /// </summary>
    class PlateFormatReadMetaData : IReadMetaData
    {
        private readonly ISmpPlateImportData mSmpPlateImporter;
        private readonly ReadType mReadType;

        /// <summary>
        /// Constructs an instance of the object.
        /// </summary>
        /// <param name="smpPlateImporter"> imported SoftMax Pro plate data</param>
        public PlateFormatReadMetaData(ISmpPlateImportData smpPlateImporter)
        {
            mSmpPlateImporter = smpPlateImporter;
            mReadType = ReadType.Unknown;
            // Enum.TryParse ignores case here, so "kinetic" and "Kinetic" both give
            // ReadType.Kinetic; the four Is… checks below all read this stored result.
            Enum.TryParse(smpPlateImporter.ReadTypeString, true, out mReadType);
        }

        /// <inheritdoc/>
        public string GetReadMode()
        {
            return mSmpPlateImporter.ReadModeString;
        }

        /// <inheritdoc/>
        public bool IsEndPointData()
        {
            return mReadType == ReadType.Endpoint;
        }

        /// <inheritdoc/>
        public bool IsKineticData()
        {
            return mReadType == ReadType.Kinetic;
        }

        /// <inheritdoc/>
        public bool IsSpectralData()
        {
            return mReadType == ReadType.Spectrum;
        }

        /// <inheritdoc/>
        public bool IsWellScan()
        {
            return mReadType == ReadType.WellScan;
        }

        /// <inheritdoc/>
        public string GetMeasurementUnit()
        {
            // Modes match case-insensitively; absorbance maps to OD, the three fluorescence modes
            // all share RFU, luminescence maps to RLU, and any other mode gives an empty string.
            // For example "timeresolved" returns RFU.
            if (mSmpPlateImporter.ReadModeString.Equals(ReadMetadataConstants.AbsorbanceReadMode, StringComparison.OrdinalIgnoreCase))
                return ReadMetadataConstants.AbsorbanceUnitOfMeasure;
            if (mSmpPlateImporter.ReadModeString.Equals(ReadMetadataConstants.FluorescenceReadMode, StringComparison.OrdinalIgnoreCase) ||
                mSmpPlateImporter.ReadModeString.Equals(ReadMetadataConstants.TimeResolvedFluorescenceReadMode, StringComparison.OrdinalIgnoreCase) ||
                mSmpPlateImporter.ReadModeString.Equals(ReadMetadataConstants.FluorescencePolarizationReadMode, StringComparison.OrdinalIgnoreCase))
                return ReadMetadataConstants.FluorescenceUnitOfMeasure;
            if (mSmpPlateImporter.ReadModeString.Equals(ReadMetadataConstants.LuminescenceReadMode, StringComparison.OrdinalIgnoreCase))
                return ReadMetadataConstants.LuminescenceUnitOfMeasure;
            return string.Empty;
        }

        /// <inheritdoc/>
        public string GetVariantUnit()
        {
            // Only kinetic and spectrum reads have a variant axis, time or wavelength; endpoint
            // and well-scan reads get an empty string.
            if (IsKineticData())
                return ReadMetadataConstants.ReadMetadataKineticVariantUnit;
            if (IsSpectralData())
                return ReadMetadataConstants.ReadMetadataSpectrumVariantUnit;
            return string.Empty;
        }
    }
}
