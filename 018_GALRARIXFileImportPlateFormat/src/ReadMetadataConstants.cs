/*
 * Holds the read mode names that PlateFormatReadMetaData matches case-insensitively against the
 * importer's read mode, plus the unit labels it returns for each mode and read type.
 */
namespace GALRARIX.FileImport.PlateFormat
{
    class ReadMetadataConstants
    {
        public const string AbsorbanceReadMode = "Absorbance";
        public const string FluorescenceReadMode = "Fluorescence";
        public const string LuminescenceReadMode = "Luminescence";
        public const string TimeResolvedFluorescenceReadMode = "TimeResolved";
        public const string FluorescencePolarizationReadMode = "FluorescencePolarization";

        /// <summary>
        /// Returned by GetMeasurementUnit; all three fluorescence modes share the fluorescence
        /// unit.
        /// </summary>
        public const string AbsorbanceUnitOfMeasure = "OD";
        public const string FluorescenceUnitOfMeasure = "RFU";
        public const string LuminescenceUnitOfMeasure = "RLU";

        public const string ReadMetadataKineticVariantUnit = "Time (Secs)";
        public const string ReadMetadataSpectrumVariantUnit = "Wavelength (nm)";
    }
}
