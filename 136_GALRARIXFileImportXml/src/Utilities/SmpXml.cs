/*
 * Central table of the literal names and values that the XML importer matches against: read types
 * and modes, unit labels, and element and attribute names grouped by the part of the document they
 * belong to. Every value is a const string, so comparisons made with them, as in ReadMetaDataXml,
 * are exact and case-sensitive. Changing a value changes which input files are recognised and
 * which labels callers see.
 */
namespace GALRARIX.FileImport.Xml.Utilities
{
	internal static class SmpXml
	{
        /// <summary>
        /// Values expected in the InstrumentSettings ReadType attribute; each of ReadMetaDataXml's
        /// Is methods tests for one of them.
        /// </summary>
        public const string EndPointReadType = "Endpoint";
        public const string KineticReadType = "Kinetic";
        public const string SpectraReadType = "Spectrum";
        public const string WellScanReadType = "WellScan";

        /// <summary>
        /// ReadMode attribute values; GetMeasurementUnit maps absorbance to OD, the three
        /// fluorescence modes to RFU and luminescence to RLU.
        /// </summary>
        public const string AbsorbanceReadMode = "Absorbance";
        public const string FluorescenceReadMode = "Fluorescence";
        public const string LuminescenceReadMode = "Luminescence";
        public const string TimeResolvedFluorescenceReadMode = "TimeResolved";
        public const string FluorescencePolarizationReadMode = "FluorescencePolarization";

        public const string AbsorbanceUnitOfMeasure = "OD";
        public const string FluorescenceUnitOfMeasure = "RFU";
        public const string LuminescenceUnitOfMeasure = "RLU";

        /// <summary>
        /// Returned by GetVariantUnit for kinetic and spectrum reads respectively.
        /// </summary>
        public const string ReadMetadataKineticVariantUnit = "Time (Secs)";
        public const string ReadMetadataSpectrumVariantUnit = "Wavelength (nm)";

        /// <summary>
        /// Element and attribute names for per-well measurement data, temperature data and
        /// wavelengths.
        /// </summary>
        public static class Data
        {
            public const string TemperatureDataElementName = "TemperatureData";

            public const string WavelengthsElementName = "Wavelengths";
            public const string WavelengthElementName = "Wavelength";
            public const string WavelengthIndexAttributeName = "WavelengthIndex";

            public const string WellsElementName = "Wells";
            public const string WellElementName = "Well";
            /// <summary>
            /// Col and Row are attributes on each Well element naming its column and row.
            /// </summary>
            public const string WellColAttributeName = "Col";
            public const string WellRowAttributeName = "Row";

            public const string WellRawDataElementName = "RawData";
            public const string WellPerpendicularDataElementName = "PerpData";
            public const string WellParallelDataElementName = "ParaData";
            public const string WellTimeDataElementName = "TimeData";
        }

        /// <summary>
        /// Names under InstrumentSettings, which MetaDataXml requires as a child of each plate
        /// element.
        /// </summary>
        public static class InstrumentSettings
        {
            public const string InstrumentSettingsName = "InstrumentSettings";
            /// <summary>
            /// Despite its group, Name is read from the plate element itself to give the data
            /// container name, and it is optional.
            /// </summary>
            public const string PlateNameAttributeName = "Name";
            public const string ReadTypeAttributeName = "ReadType";
            /// <summary>
            /// ReadType is required by ReadMetaDataXml, while ReadMode is optional and falls back
            /// to an empty string.
            /// </summary>
            public const string ReadModeAttributeName = "ReadMode";

            public const string SpectrumSettingsElementName = "SpectrumSettings";

            public const string WavelengthSettingsElementName = "WavelengthSettings";
            public const string NumberOfWavelengthsAttributeName = "NumberOfWavelengths";
            public const string WavelengthSettingsWavelengthElementName = "Wavelength";

            /* Spectrum sweep */
            public const string SpectrumSweepStartWavelengthElementName = "StartWavelength";
            public const string SpectrumSweepStopWavelengthElementName = "StopWavelength";
            public const string SpectrumSweepFpStartElementName = "Start";
                // Fluorescence Polarization hijacks these two elements from the emission/excition SpectrumSweepStartWavelengthElementName and SpectrumSweepStopWavelengthElementName for the same purpose
            public const string SpectrumSweepFpStopElementName = "Stop";
            public const string SpectrumSweepEmissionSweepElementName = "EmissionSweep";
            public const string SpectrumSweepExcitationSweepElementName = "ExcitationSweep";
            public const string SpectrumSweepExcitationElementName = "Excitation";
            public const string SpectrumSweepEmissionCutOffElementName = "EmCutOff";
            public const string SpectrumSweepEmissionCutOffNoneValue = "None";
            public const string SpectrumSweepEmissionElementName = "Emission";
            public const string SpectrumSweepStepElementName = "Step";
            public const string SpectrumSweepEmissionCutoffElementName = "EmissionCutoff";

            // This is how "all" light is encoded in spectral sweep records
            public const string SpectrumSweepAllLightValue = "All";

            /* Kinetic reads  */
            public const string KineticSettingsElementName = "KineticSettings";

            public const string KineticRunTimeElementName = "RunTime";
            public const string KineticKineticIntervalElementName = "KineticInterval";

            /* Well Scan Reads */
            public const string WellScanSettingsElementName = "WellScanSettings";
            /// <summary>
            /// WellScanMetaDataXml reads Density as an int and Pattern as a string; both are
            /// required once WellScanSettings exists, while a missing WellScanSettings leaves
            /// density 0 and pattern null.
            /// </summary>
            public const string WellScanDensityElementName = "Density";
            public const string WellScanPatternElementName = "Pattern";
            /// <summary>
            /// Pattern values that a well scan can carry.
            /// </summary>
            public const string WellScanVerticalLineTagValue = "VerticalLine";
            public const string WellScanHorizontalLineTagValue = "HorizontalLine";
            public const string WellScanCrossTagValue = "Cross";
            public const string WellScanFillTagValue = "Fill";
        }

        public static class Metadata
        {
            /// <summary>
            /// Metadata holds Entry children whose Key and Value attributes MetaDataXml turns into
            /// name-value pairs; a missing Metadata element yields no pairs.
            /// </summary>
            public const string RootElementName = "Metadata";
            public const string EntryElementName = "Entry";
            public const string KeyAttributeName = "Key";
            public const string ValueAttributeName = "Value";
        }

        public static class Microplate
        {
            /// <summary>
            /// Plate layout names: a Dimension element with Columns and Rows attributes.
            /// </summary>
            public const string RootElementName = "Microplate";
            public const string DimensionElementName = "Dimension";
            public const string ColumnsAttributeName = "Columns";
            public const string RowsAttributeName = "Rows";
        }

        public static class Root
        {
            /// <summary>
            /// Names for the Experiment root and for the PlateSections and PlateSection elements.
            /// </summary>
            public const string PlateSectionElementName = "PlateSection";
            public const string RootElementName = "Experiment";
            public const string PlateSectionsElementName = "PlateSections";
        }
		
	}
}
