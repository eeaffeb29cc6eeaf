/*
 * Holds the reader settings for plate data that was imported rather than measured. It checks the
 * imported metadata and turns it into the plate layout, read type, wavelengths, timing and
 * well-scan values that the rest of the program reads. The importing constructor checks the values
 * each read type needs and throws ImportException on bad input. That constructor, the clone path
 * and SetSerializedSettings each end by calling InitializeSettings, which fills the reader
 * dictionary and rebuilds the displayed parameter summary. Serialize and Deserialize share one
 * positional field order, which GetSerializedSettings and SetSerializedSettings wrap in a binary
 * "ReaderSettings" section. Configure then sizes and labels a data-access object from these
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DocumentModelInterface;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Import.Interfaces;
using GALRARIX.Import.Interfaces.Utility;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Import.ReaderSettings
{
    /// <summary>
    /// Members marked new hide the ReaderSettingsBase ones of the same name. They run only when
    /// called through an ImportedPlateDataSettings reference, not through a base-class reference.
    /// </summary>
    public class ImportedPlateDataSettings : ReaderSettingsBase, ICloneable, ISerializableObject, IReaderExportHeaders
    {

        /// <summary>
        /// BuildParameterSummary uses these two texts: an outer suite with the first header wraps a
        /// single inner suite with the second.
        /// </summary>
        private const string ParameterSuiteHeaderText = "Imported Data";
        private const string ParameterSuiteSubHeaderText = "Settings";

        /// <summary>
        /// These are keys of the boolean flags that InitializeSettings writes into the reader
        /// dictionary, one per read mode.
        /// </summary>
        private const string IsAbsorbanceValueKey = "IsAbsorbance";
        private const string IsLuminescenceValueKey = "IsLuminescence";
        private const string IsFluorescenceValueKey = "IsFluorescence";
        private const string IsTimeResolvedValueKey = "IsTimeResolved";
        private const string IsFluorescencePolarizationValueKey = "IsFluorescencePolarization";

        /// <summary>
        /// Non-spectrum imports with more wavelengths than this are rejected in the importing
        /// constructor.
        /// </summary>
        private const int MaxSmpWavelengthsToImport = 6;



        /// <summary>
        /// This is created once per instance, so the copy constructor gets a fresh, empty
        /// dictionary that InitializeSettings then fills.
        /// </summary>
        private readonly ReaderDictionary _readerDictionary = new ReaderDictionary();
        private double _spectrumStart;
        private double _spectrumEnd;
        private double _spectrumStep;
        /// <summary>
        /// Emission wavelengths, in import order. BuildParameterSummary pairs entry i with entry i
        /// of the excitation and cutoff lists when those lists are long enough.
        /// </summary>
        private Collection<double> _wavelengths = new Collection<double>();
        private Collection<double> _excitationWavelengths = new Collection<double>();
        private bool _isEmissionSweep;
        private double _spectrumSweepFixedWavelength;
        private Collection<double> _cutOffWavelengths = new Collection<double>();

        /// <summary>
        /// The parsed form of _readModeString. It is also changed by SetReadMode, which does not
        /// rebuild the dictionary or the summary.
        /// </summary>
        internal ReadMode ReadMode;

        /// <summary>
        /// Free-form name/value pairs from the import metadata. They are shown in the summary and
        /// written to the "Parameters" section on serialize.
        /// </summary>
        private Collection<KeyValuePair<string, string>> _importedParameters = new Collection<KeyValuePair<string, string>>();
        /// <summary>
        /// Formula system values from the import. Configure pushes them onto the data-access object
        /// as "!"-prefixed properties.
        /// </summary>
        private Collection<KeyValuePair<string, string>> _formulaValues = new Collection<KeyValuePair<string, string>>();

        /// <summary>
        /// This stays null until InitializeSettings has run BuildParameterSummary.
        /// </summary>
        private ParameterSuite _settingsParameters;

        /// <summary>
        /// Filled by InitializeReadArea, CopySettings, Deserialize or SetNumberOfWellsInPlate.
        /// </summary>
        private List<RowColumn> _wellsToRead;
        /// <summary>
        /// Well-scan point positions. For a well-scan import their count equals PointsPerWell, and
        /// they are indexed by GetPositionInformationForWellScanPoint.
        /// </summary>
        private List<XYPair> _wellScanPoints = new List<XYPair>();

        private string _wellScanPattern;
        private double _wellScanDensity;
        private string _readModeString = string.Empty;
        private string _measurementUnit = string.Empty;
        private string _variantUnit = string.Empty;

        #region constructors

        public ImportedPlateDataSettings()
        {
        }

        /// <summary>
        /// Used by Clone. The copied fields feed InitializeSettings, which rebuilds this instance's
        /// own dictionary and summary.
        /// </summary>
        private ImportedPlateDataSettings(ImportedPlateDataSettings copySettings)
        {
            CopySettings(copySettings);
            InitializeSettings();
        }

        /// <summary>
        /// Builds settings from imported data. Checks run in a fixed order: plate size, read type
        /// and mode, wavelengths, timing, then well scan. The first failing check logs the reason
        /// and throws ImportException.
        /// </summary>
        public ImportedPlateDataSettings(IImportData importedData)
        {
            if (importedData == null || importedData.GetMetaData() == null || importedData.GetImportedPlateData() == null)
            {
                LoggerFactory.Logger.Debug("Imported data is null.");
                throw new ImportException(Properties.Resources.GenericImportedDataError);
            }

            var metaData = importedData.GetMetaData();
            var plateData = importedData.GetImportedPlateData();

           // The plate size must be set before InitializeReadArea, because SelectWholePlate loops
           // over these counts when no read positions are given.
           PlateNumberOfRows = plateData.GetNumRows();
           PlateNumberOfColumns = plateData.GetNumCols();

            if (PlateNumberOfRows <= 0 || PlateNumberOfColumns <= 0)
            {
                LoggerFactory.Logger.Debug("Imported data does not specify plate of rows or columns");
                throw new ImportException(Properties.Resources.GenericImportedDataError);
            }
            InitializeReadArea(plateData);

            NumberOfSpectralSamples = plateData.GetNumWavelengths();
            NumberOfTimeSamples = plateData.GetNumTimePoints();
            PointsPerWell = plateData.GetNumWellPoints();

            var measurementMetaData = metaData.GetReadMetaData();
            if (measurementMetaData != null)
            {
                // The strings are trimmed, so " Absorbance " still parses to a ReadMode below.
                _readModeString = measurementMetaData.GetReadMode().Trim();
                _measurementUnit = measurementMetaData.GetMeasurementUnit().Trim();
                _variantUnit = measurementMetaData.GetVariantUnit().Trim();
                // ReadType is set here, before any of the type-specific checks further down that
                // depend on it.
                SetReadTypeFromMetaData(measurementMetaData);
            }
            else
            {
                LoggerFactory.Logger.Debug("Imported data GetReadMetaData is null");
                throw new ImportException(Properties.Resources.GenericImportedDataError);
            }

            _readModeString = string.IsNullOrEmpty(_readModeString) ? string.Empty : _readModeString;
            _measurementUnit = string.IsNullOrEmpty(_measurementUnit) ? string.Empty : _measurementUnit;
            _variantUnit = string.IsNullOrEmpty(_variantUnit) ? string.Empty : _variantUnit;

            // A mode string that is empty or not an enum name falls back to default(ReadMode)
            // rather than throwing.
            ReadMode = ParseAndGetValue<ReadMode>(_readModeString);

            var wavelengthMetaData = metaData.GetWavelengthMetaData();
            if (wavelengthMetaData != null)
            {
                var measureWavelengths = wavelengthMetaData.GetMeasureWavelengths();
                // Each list is copied into a new collection, so the settings keep their own lists
                // apart from the metadata object.
                this._wavelengths = new Collection<double>(measureWavelengths.ToArray());
                _spectrumStart = wavelengthMetaData.GetSpectrumSweepStartWavelength();
                _spectrumEnd = wavelengthMetaData.GetSpectrumSweepEndWavelength();
                _spectrumStep = wavelengthMetaData.GetSpectrumSweepStepValue();
                var exitationWavelengths = wavelengthMetaData.GetExcitationWavelengths();
                _excitationWavelengths = new Collection<double>(exitationWavelengths.ToArray());
                var cuttOffWavelengths = wavelengthMetaData.GetCutOffWavelengths();
                _cutOffWavelengths = new Collection<double>(cuttOffWavelengths.ToArray());
                _isEmissionSweep = wavelengthMetaData.IsEmissionSweep();
                _spectrumSweepFixedWavelength = wavelengthMetaData.GetSpectrumSweepFixedWavelength();
            }

            // A spectrum read needs a positive start, end and step. A zero or negative value in
            // any of them rejects the import.
            if (ReadType == ReadType.Spectrum)
            {
                if (_spectrumStart <= 0 || _spectrumEnd <= 0 || _spectrumStep <= 0)
                {
                    LoggerFactory.Logger.Debug("Imported data does not contain right values for wavelength spectrum data.");
                    throw new ImportException(Properties.Resources.GenericImportedDataError);
                }
            }
            // Example: an endpoint import with 8 wavelengths fails here because 8 > 6. A spectrum
            // import with 8 samples passes.
            if (ReadType != ReadType.Spectrum && NumberOfSpectralSamples > MaxSmpWavelengthsToImport)
            {
                LoggerFactory.Logger.Debug(string.Format("Imported data contains more than {0} wavelength measurements." , MaxSmpWavelengthsToImport));
                throw new ImportException (string.Format(Properties.Resources.ImportedWavelengtsExceedMaxSmpWavelengthError, MaxSmpWavelengthsToImport));
            }

            // Without time-point metadata both values keep 0, which the kinetic check below
            // rejects.
            var timePointMetaData = metaData.GetTimePointMetaData();
            if (timePointMetaData != null)
            {
                RunTimeInSeconds = timePointMetaData.GetRunTimeInSeconds();
                TimeIntervalInSeconds = timePointMetaData.GetTimeIntervalInSeconds();
            }
            if (ReadType == ReadType.Kinetic)
            {
                if (RunTimeInSeconds <= 0 || TimeIntervalInSeconds <= 0)
                {
                    LoggerFactory.Logger.Debug("Imported data does not contain right values for kinetic data.");
                    throw new ImportException(Properties.Resources.GenericImportedDataError);
                }
                // Configure casts NumberOfTimeSamples to ushort, so counts above 65535 are refused
                // here instead.
                if (NumberOfTimeSamples > ushort.MaxValue)
                {
                    LoggerFactory.Logger.Debug(string.Format("Imported data contains {0} timepoints.", NumberOfTimeSamples));
                    throw new ImportException(String.Format(Properties.Resources.MaxTimePointsExceededError, NumberOfTimeSamples, ushort.MaxValue));
                }
            }

            if (ReadType == ReadType.WellScan)
            {
                // The position list must match PointsPerWell exactly. For example, 9 points per
                // well need 9 positions, one for each index passed to
                // GetPositionInformationForWellScanPoint.
                if (plateData.GetWellPointPositions() != null && plateData.GetWellPointPositions().Count() == PointsPerWell)
                {
                    _wellScanPoints = new List<XYPair>(plateData.GetWellPointPositions());
                }
                else
                {
                    LoggerFactory.Logger.Debug("Imported data does not contain same number of well scan positions.");
                    throw new ImportException(Properties.Resources.GenericImportedDataError);
                }
            }

            var wellScanMetaData = metaData.GetWellScanMetaData();
            if (wellScanMetaData != null)
            {
                _wellScanDensity = wellScanMetaData.GetWellPointsDensity();
                _wellScanPattern = wellScanMetaData.GetWellScanPattern();
            }
            if (ReadType == ReadType.WellScan)
            {
                // Density must be positive and the pattern must not be blank or only trailing
                // whitespace.
                if (_wellScanDensity <= 0 || string.IsNullOrEmpty(_wellScanPattern.TrimEnd()))
                {
                    LoggerFactory.Logger.Debug("Imported data does not contain right values for wellscan data.");
                    throw new ImportException(Properties.Resources.GenericImportedDataError);
                }
                // PointsPerWell is also cast to ushort in Configure, hence the 65535 limit.
                if (PointsPerWell > ushort.MaxValue)
                {
                    LoggerFactory.Logger.Debug(String.Format("Imported data contains {0} wellPoints.", PointsPerWell));
                    throw new ImportException(String.Format(Properties.Resources.MaxWellPointsExceededError, PointsPerWell, ushort.MaxValue));
                }
            }

            // Null lists leave the empty collections from the field initializers in place.
            if (metaData.GetNameValuePairs() != null)
            {
                _importedParameters = new Collection<KeyValuePair<string, string>>(metaData.GetNameValuePairs().ToList());
            }

            if (metaData.GetFormulaSystemValues() != null)
            {
                _formulaValues = new Collection<KeyValuePair<string, string>>(metaData.GetFormulaSystemValues().ToList());
            }

            InitializeSettings();
        }
    

        #endregion

        #region private methods

        /// <summary>
        /// Copies every field from the source. Lists are rebuilt as new collections and well-scan
        /// points as new XYPair objects, so adding to or removing from a clone's lists leaves the
        /// source unchanged.
        /// </summary>
        private void CopySettings(ImportedPlateDataSettings copySettings)
        {
            ReadType = copySettings.ReadType;
            ReadMode = copySettings.ReadMode;
            SettingsType = copySettings.SettingsType;

            PlateNumberOfColumns = copySettings.PlateNumberOfColumns;
            PlateNumberOfRows = copySettings.PlateNumberOfRows;
            _wellsToRead = new List<RowColumn>(copySettings._wellsToRead);

            NumberOfSpectralSamples = copySettings.NumberOfSpectralSamples;
            NumberOfTimeSamples = copySettings.NumberOfTimeSamples;
            TimeIntervalInSeconds = copySettings.TimeIntervalInSeconds;
            RunTimeInSeconds = copySettings.RunTimeInSeconds;
            PointsPerWell =  copySettings.PointsPerWell;

            _wellScanPoints = new List<XYPair>();
            foreach (var wellScanPoint in copySettings._wellScanPoints)
            {
                _wellScanPoints.Add(new XYPair(wellScanPoint.X,wellScanPoint.Y));
            }

            _readModeString = copySettings._readModeString;
            _measurementUnit = copySettings._measurementUnit;
            _variantUnit = copySettings._variantUnit;
            _spectrumStart = copySettings._spectrumStart;
            _spectrumEnd = copySettings._spectrumEnd;
            _spectrumStep = copySettings._spectrumStep;
            _wavelengths = new Collection<double>(copySettings._wavelengths);
            _excitationWavelengths = new Collection<double>(copySettings._excitationWavelengths);
            _cutOffWavelengths = new Collection<double>(copySettings._cutOffWavelengths);
            _isEmissionSweep = copySettings._isEmissionSweep;
            _spectrumSweepFixedWavelength = copySettings._spectrumSweepFixedWavelength;

            // These two repeat the assignments made above. The values are the same either way.
            RunTimeInSeconds = copySettings.RunTimeInSeconds;
            TimeIntervalInSeconds = copySettings.TimeIntervalInSeconds;

            _wellScanDensity = copySettings._wellScanDensity;
            _wellScanPattern = copySettings._wellScanPattern;

            _importedParameters = new Collection<KeyValuePair<string, string>>(copySettings._importedParameters);
            _formulaValues = new Collection<KeyValuePair<string, string>>(copySettings._formulaValues);
        }

        /// <summary>
        /// Fills the reader dictionary and rebuilds the summary from the current field values. At
        /// most one of the five mode flags is true, the one matching ReadMode.
        /// </summary>
        private void InitializeSettings()
        {
            _readerDictionary.AddItem("ModeName", _readModeString);
            _readerDictionary.AddItem(IsAbsorbanceValueKey, ReadMode == ReadMode.Absorbance);
            _readerDictionary.AddItem(IsLuminescenceValueKey, ReadMode == ReadMode.Luminescence);
            _readerDictionary.AddItem(IsTimeResolvedValueKey, ReadMode == ReadMode.TimeResolved);
            _readerDictionary.AddItem(IsFluorescenceValueKey, ReadMode == ReadMode.Fluorescence);
            _readerDictionary.AddItem(IsFluorescencePolarizationValueKey, ReadMode == ReadMode.FluorescencePolarization);

            // SettingsType is forced to Plate whatever was copied or deserialized.
            SettingsType = SettingsType.Plate;
            IsFluorescencePolarization = (ReadMode == ReadMode.FluorescencePolarization);
            BuildParameterSummary();
        }

        /// <summary>
        /// Gives a wavelength its summary text. NaN becomes empty, -1 "None", 0 "All", and any
        /// other value is in invariant culture, so 485.5 gives "485.5".
        /// </summary>
        private string WavelengthToString(double wavelength)
        {
            if (double.IsNaN(wavelength))
            {
                return string.Empty;
            }

            if (wavelength == -1)
            {
                return "None";
            }

            if (wavelength == 0)
            {
                return "All";
            }

            return wavelength.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds the "Imported Data" suite holding one "Settings" sub-suite. That sub-suite holds
        /// the read type, read mode, a wavelength legend, one Lm entry per wavelength, the
        /// type-specific values and then all imported parameters.
        /// </summary>
        private void BuildParameterSummary()
        {
            _settingsParameters = new ParameterSuite(ParameterSuiteHeaderText);
            var parameterSuite = new ParameterSuite(ParameterSuiteSubHeaderText)
            {
                DisplayName = ParameterSuiteSubHeaderText
            };
            parameterSuite.AddParameter(new ValueParameter(null, "ReadType", "", ReadType.ToString(), ""));
            if (!string.IsNullOrEmpty(_readModeString))
            {
                parameterSuite.AddParameter(new ValueParameter(null, "ReadMode", "", _readModeString, ""));
            }

            // A legend row is added only when emission and excitation lists each hold at least one
            // real value. It reads "Ex, Cutoff, Em" when cutoffs exist too. With no excitation
            // values no legend is added.
            if (_wavelengths.Any(value => !double.IsNaN(value)))
            {
                if (_excitationWavelengths.Any(value => !double.IsNaN(value)))
                {
                    if (_cutOffWavelengths.Any(value => !double.IsNaN(value)))
                    {
                        parameterSuite.AddParameter(new ValueParameter(null, string.Empty, string.Empty,  "Ex, Cutoff, Em", ""));
                    }
                    else
                    {
                        parameterSuite.AddParameter(new ValueParameter(null, string.Empty, string.Empty , "Ex, Em", ""));
                    }
                }
            }
            var index = 1;
            // Example: excitation [485], no cutoffs, wavelengths [520, 590]. Lm1 has loopIndex 0 <
            // 1 excitation, giving "485, 520". Lm2 has loopIndex 1, past the excitation list,
            // giving just "590".
            foreach (var wavelength in _wavelengths)
            {
                var loopIndex = index - 1;
                var key = "Lm" + index;
                string wavelengthDescription;
                if (loopIndex < _excitationWavelengths.Count() && loopIndex < _cutOffWavelengths.Count())
                {
                    var ex = _excitationWavelengths.ElementAt(loopIndex);
                    var cutOff = _cutOffWavelengths.ElementAt(loopIndex);
                    wavelengthDescription = WavelengthToString(ex) + ", " + WavelengthToString(cutOff) + ", " + WavelengthToString(wavelength);

                }
                else if (loopIndex < _excitationWavelengths.Count())
                {
                    var ex = _excitationWavelengths.ElementAt(loopIndex);
                    wavelengthDescription = WavelengthToString(ex) + ", " + WavelengthToString(wavelength);
                }
                else
                {
                    wavelengthDescription = WavelengthToString(wavelength); 
                }

                // Trimming removes the separators left by empty parts. For example, a NaN
                // excitation gives ", 520", which becomes "520".
                wavelengthDescription = wavelengthDescription.Trim(new[] { ',', ' ' });
                parameterSuite.AddParameter(new ValueParameter(null, key, key, wavelengthDescription, ""));
                index++;
            }

            switch (ReadType)
            {
                case ReadType.Kinetic:
                    // The "hh" format shows only the hours part, so 5400 s shows as "01:30:00". A
                    // run of 25 hours shows "01:00:00" because days are not shown.
                    parameterSuite.AddParameter(new ValueParameter(null, "Time", "Time", TimeSpan.FromSeconds(RunTimeInSeconds).ToString(@"hh\:mm\:ss"), ""));
                    parameterSuite.AddParameter(new ValueParameter(null, "Interval", "Interval", TimeSpan.FromSeconds(TimeIntervalInSeconds).ToString(@"hh\:mm\:ss"), ""));
                    break;
                case ReadType.Spectrum:
                    // With a fixed wavelength, the swept kind is listed before Start/Stop/Step and
                    // the fixed kind after, with its value. An emission sweep gives "Emission",
                    // the range, then "Excitation" = the fixed wavelength.
                    if (_spectrumSweepFixedWavelength > 0)
                    {
                        var description = _isEmissionSweep ? "Emission" : "Excitation";
                        parameterSuite.AddParameter(new ValueParameter(null, description, description, string.Empty, ""));
                    }

                    parameterSuite.AddParameter(new ValueParameter(null, "Start", "Start", _spectrumStart.ToString(CultureInfo.InvariantCulture), ""));
                    parameterSuite.AddParameter(new ValueParameter(null, "Stop", "Stop", _spectrumEnd.ToString(CultureInfo.InvariantCulture), ""));
                    parameterSuite.AddParameter(new ValueParameter(null, "Step", "Step", _spectrumStep.ToString(CultureInfo.InvariantCulture), ""));

                    if (_spectrumSweepFixedWavelength > 0)
                    {
                        var description = _isEmissionSweep ? "Excitation" : "Emission";
                        parameterSuite.AddParameter(new ValueParameter(null, description, description, _spectrumSweepFixedWavelength, ""));
                    }
                    break;
                case ReadType.WellScan:
                    parameterSuite.AddParameter(new ValueParameter(null, "Density", "Density", _wellScanDensity.ToString(CultureInfo.InvariantCulture), ""));
                    parameterSuite.AddParameter(new ValueParameter(null, "Pattern", "Pattern", _wellScanPattern.ToString(CultureInfo.InvariantCulture), ""));
                    parameterSuite.AddParameter(new ValueParameter(null, "Total Points", "Total Points", PointsPerWell.ToString(CultureInfo.InvariantCulture), ""));
                    break;
                case ReadType.Endpoint:
                    break;
            }


            // An imported key that already exists in the suite gets a GUID suffix on its name so
            // it can be added. The shown name stays the original key, so both entries read the
            // same.
            foreach (var keyValuePair in _importedParameters)
            {
                var keyChecked = parameterSuite.ContainsKey(keyValuePair.Key)
                    ? string.Format("{0}-{1}", keyValuePair.Key, Guid.NewGuid())
                    : keyValuePair.Key;
                var valueparameter = new ValueParameter(null, keyChecked, keyValuePair.Key, keyValuePair.Value, "");
                parameterSuite.AddParameter(valueparameter);
            }

            _settingsParameters.AddParameter(parameterSuite);
        }

        /// <summary>
        /// Flags are tested in priority order: endpoint, kinetic, spectral, then well scan. The
        /// first true one wins. If none is true, ReadType keeps whatever value it already had.
        /// </summary>
        private void SetReadTypeFromMetaData(IReadMetaData readMetaData)
        {
            if (readMetaData.IsEndPointData())
            {
                ReadType = ReadType.Endpoint;
                return;
            }
            if (readMetaData.IsKineticData())
            {
                ReadType = ReadType.Kinetic;
                return;
            }
            if (readMetaData.IsSpectralData())
            {
                ReadType = ReadType.Spectrum;
                return;
            }
            if (readMetaData.IsWellScan())
            {
                ReadType = ReadType.WellScan;
            }
        }

        /// <summary>
        /// Each imported position's X becomes the row and Y the column of a RowColumn. A null
        /// position list selects the whole plate instead.
        /// </summary>
        private void InitializeReadArea(IImportPlateData importedPlateData)
        {
            _wellsToRead = new List<RowColumn>();

            if (importedPlateData.GetReadWellPositions() != null)
            {
                foreach (var xyPair in importedPlateData.GetReadWellPositions())
                {
                    _wellsToRead.Add(new RowColumn(xyPair.X, xyPair.Y));
                }
            }
            else
            {
                SelectWholePlate();
            }
        }

        /// <summary>
        /// Adds every well of the plate to the read area in row-major order.
        /// </summary>
        private void SelectWholePlate()
        {
            // Wells are appended to the existing list, so each caller first sets _wellsToRead to a
            // fresh list.
            for (var row = 0; row < PlateNumberOfRows; row++)
            {
                for (var column = 0; column < PlateNumberOfColumns; column++)
                {
                    _wellsToRead.Add(new RowColumn(row, column));
                }
            }
        }

        #endregion

        #region IReaderExportHeaders

        public XElement GetSettingsHeaderForXmlExport()
        {
            // No XML settings header is produced for imported data.
            return null;
        }

        public string GetTabDelimitedSettingsHeaderForTextExport()
        {
            // The text header is built by the helper from this instance's settings.
            var creator = new MaxlineSettingsExportHelper();

            return creator.GetTabDelimitedSettingsHeader(this);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Deserialize reads these items back by position with GetNext, not by name. Adding,
        /// removing or reordering an item here needs the same change there, or every later field
        /// reads the wrong value.
        /// </summary>
        public void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(ReadType, "ReadType");
            sectionWriter.WriteItem(ReadMode, "ReadMode");
            sectionWriter.WriteItem(_readModeString, "ReadModeString");
            sectionWriter.WriteItem(_measurementUnit, "MeasurementUnit");
            sectionWriter.WriteItem(_variantUnit, "VariantUnit");

            // Parameters and formula values go into their own nested sections. Each item is
            // written under its key, with the value as content.
            var nameValueTupleSection = sectionWriter.GetSectionWriter(new SectionObject("Parameters"));
            foreach (var keyValuePair in _importedParameters)
            {
                nameValueTupleSection.WriteItem(keyValuePair.Value, keyValuePair.Key);
            }
            nameValueTupleSection.Done();

            var formulaSection = sectionWriter.GetSectionWriter(new SectionObject("FormulaValues"));
            foreach (var keyValuePair in _formulaValues)
            {
                formulaSection.WriteItem(keyValuePair.Value, keyValuePair.Key);
            }
            formulaSection.Done();

            sectionWriter.WriteItem(SettingsType, "SettingsType");
            sectionWriter.WriteItem(PlateNumberOfColumns, "PlateNumberOfColumns");
            sectionWriter.WriteItem(PlateNumberOfRows, "PlateNumberOfRows");
            sectionWriter.WriteItem(NumberOfSpectralSamples, "NumberOfSpectralSamples");
            sectionWriter.WriteItem(NumberOfTimeSamples, "NumberOfTimeSamples");
            sectionWriter.WriteItem(PointsPerWell, "PointsPerWell");
            sectionWriter.WriteList(_wellsToRead, "SelectedRowColumns");
            sectionWriter.WriteList(_wellScanPoints, "WellScanPoints");
            sectionWriter.WriteList(_wavelengths, "Wavelengths");
            sectionWriter.WriteList(_excitationWavelengths, "Ex_Wavelengths");
            sectionWriter.WriteList(_cutOffWavelengths, "Cutoff_Wavelengths");
            sectionWriter.WriteItem(_spectrumStart, "SpectrumStart");
            sectionWriter.WriteItem(_spectrumEnd, "SpectrumEnd");
            sectionWriter.WriteItem(_spectrumStep, "SpectrumStep");
            sectionWriter.WriteItem(_isEmissionSweep, "SweepOption");
            sectionWriter.WriteItem(_spectrumSweepFixedWavelength, "SweepFixedWavelength");
            sectionWriter.WriteItem(RunTimeInSeconds, "RunTime");
            sectionWriter.WriteItem(TimeIntervalInSeconds, "TimeInterval");
            sectionWriter.WriteItem(_wellScanDensity, "WellScanDensity");
            sectionWriter.WriteItem(_wellScanPattern, "WellScanPattern");
        }

        /// <summary>
        /// Reads fields in exactly the order Serialize writes them. It rebuilds every list from
        /// scratch and does not rebuild the dictionary or summary; SetSerializedSettings calls
        /// InitializeSettings afterwards for that.
        /// </summary>
        public bool Deserialize(ISectionReader sectionReader)
        {
            ReadType = sectionReader.GetFirst().ReadItem<ReadType>();
            ReadMode = sectionReader.GetNext().ReadItem<ReadMode>();
            _readModeString = sectionReader.GetNext().ReadItem<string>();
            _measurementUnit = sectionReader.GetNext().ReadItem<string>();
            _variantUnit = sectionReader.GetNext().ReadItem<string>();

            _importedParameters = new Collection<KeyValuePair<string, string>>();
            var nameValueTupleSection = sectionReader.GetNext().ReadSection();
            var element = nameValueTupleSection.GetFirst();
            // Reads nested items until GetNext returns null, so an empty section gives an empty
            // collection.
            while (element != null)
            {
                _importedParameters.Add(new KeyValuePair<string, string>(element.Name, element.ReadString()));
                element = nameValueTupleSection.GetNext();
            }

            _formulaValues = new Collection<KeyValuePair<string, string>>();
            var formulaValuesSection = sectionReader.GetNext().ReadSection();
            var formulaElement = formulaValuesSection.GetFirst();
            while (formulaElement != null)
            {
                _formulaValues.Add(new KeyValuePair<string, string>(formulaElement.Name, formulaElement.ReadString()));
                formulaElement = formulaValuesSection.GetNext();
            }
            SettingsType = sectionReader.GetNext().ReadItem<SettingsType>();
            PlateNumberOfColumns = sectionReader.GetNext().ReadItem<int>();
            PlateNumberOfRows = sectionReader.GetNext().ReadItem<int>();
            NumberOfSpectralSamples = sectionReader.GetNext().ReadItem<int>();
            NumberOfTimeSamples = sectionReader.GetNext().ReadItem<int>();
            PointsPerWell = sectionReader.GetNext().ReadItem<int>();
            _wellsToRead = new List<RowColumn>();
            sectionReader.GetNext().ReadList(_wellsToRead);
            _wellScanPoints = new List<XYPair>();
            sectionReader.GetNext().ReadList(_wellScanPoints);
            _wavelengths = new Collection<double>();
            sectionReader.GetNext().ReadList(_wavelengths);
            _excitationWavelengths = new Collection<double>();
            sectionReader.GetNext().ReadList(_excitationWavelengths);
            _cutOffWavelengths = new Collection<double>();
            sectionReader.GetNext().ReadList(_cutOffWavelengths);
            _spectrumStart = sectionReader.GetNext().ReadItem<double>();
            _spectrumEnd = sectionReader.GetNext().ReadItem<double>();
            _spectrumStep = sectionReader.GetNext().ReadItem<double>();
            _isEmissionSweep = sectionReader.GetNext().ReadItem<bool>();
            _spectrumSweepFixedWavelength = sectionReader.GetNext().ReadItem<double>();
            RunTimeInSeconds = sectionReader.GetNext().ReadItem<double>();
            TimeIntervalInSeconds = sectionReader.GetNext().ReadItem<double>();
            _wellScanDensity = sectionReader.GetNext().ReadItem<double>();
            _wellScanPattern = sectionReader.GetNext().ReadItem<string>();

            // This always returns true. Read errors surface as exceptions, which
            // SetSerializedSettings catches.
            return true;
        }
        #endregion

        #region properties

        public int Version { get; private set; }

        public ReadType ReadType { get; set; }

        public SettingsType SettingsType { get; private set; }

        /// <summary>
        /// The stored density is a double. This property truncates it, so 3.7 reads as 3.
        /// </summary>
        public new int WellScanDensity
        {
            get { return (int)_wellScanDensity; }
        }

        public new string WellScanPattern { get { return _wellScanPattern; } }

        public int PointsPerWell { get; private set; }

        public int NumberOfSpectralSamples { get; private set; }

        public int NumberOfTimeSamples { get; private set; }

        public double TimeIntervalInSeconds { get; private set; }

        public double RunTimeInSeconds { get; private set; }

        public int PlateNumberOfRows { get; private set; }

        public int PlateNumberOfColumns { get; private set; }

        /// <summary>
        /// This is always false, so Configure never takes the path-check branch.
        /// </summary>
        public new bool IsPathCheckUsed
        {
            get
            {
                return false;
            }
        }

        public new bool IsPreReadUsed
        {
            get
            {
                return false;
            }
        }

        public new bool IsFluorescencePolarization { get; private set; }

        /// <summary>
        /// Returns the first well in the read area, or null when the read area is empty.
        /// </summary>
        public new RowColumnBase FirstWell
        {
            get
            {
                return GetWellsToRead().FirstOrDefault();
            }
        }

        #endregion

        #region reader settings
        /// <summary>
        /// The index must be below the stored point count. Larger indexes throw here, and a
        /// negative index throws from the list indexer.
        /// </summary>
        public new void GetPositionInformationForWellScanPoint(int pointIndex, out int xPosition, out int yPosition)
        {
            if (pointIndex >= _wellScanPoints.Count)
            {
                throw new Exception("Position info for Well scan point missing.");
            }

            xPosition = _wellScanPoints[pointIndex].X;
            yPosition = _wellScanPoints[pointIndex].Y;
        }

        public new IList<RowColumnBase> GetWellsToRead()
        {
            // A new list is built on each call. Changing the returned list leaves _wellsToRead
            // unchanged.
            return _wellsToRead.Select(readwell => readwell).Cast<RowColumnBase>().ToList();
        }

        /// <summary>
        /// The step count is NumberOfSpectralSamples as imported. It is not computed from start,
        /// end and step.
        /// </summary>
        public new void GetSpectralWavelengthRange(out double startWavelength, out double spectralStep, out int spectralSteps)
        {
            startWavelength = _spectrumStart;
            spectralStep = _spectrumStep;
            spectralSteps = NumberOfSpectralSamples;
        }

        public new Collection<double> GetWavelengths()
        {
            // Returns the internal collection itself, so changes made by the caller change these
            // settings.
            return _wavelengths;
        }

        public new ParameterSuite GetSettingsParameters()
        {
            return _settingsParameters;
        }

        public string[] GetMeasurementLabels()
        {
            // The measurement unit comes first, then the variant unit. Either is an empty string
            // when the import gave none.
            return new[] { _measurementUnit, _variantUnit };
        }

        public double GetSpectrumStartWavelength()
        {
            return _spectrumStart;
        }

        public double GetSpectrumEndWavelength()
        {
            return _spectrumEnd;
        }

        public double GetSpectrumStepWavelength()
        {
            return _spectrumStep;
        }

        public bool IsReadFromBottom()
        {
            return false;
        }

        public new ReaderSettingsBase ExtractValuesFromExistingReaderSettings(ReaderSettingsBase settingsToClone)
        {
            // Returns the given settings unchanged; nothing is taken from them.
            return settingsToClone;
        }

        public new bool IsExistingReaderSettingsValuesCompatible(ReaderSettingsBase settingsBaseToCompare)
        {
            // Imported settings are never reported compatible with other settings.
            return false;
        }

        public new ReaderDictionary GetReaderDictionary()
        {
            return _readerDictionary;
        }

        /// <summary>
        /// Returns null when CreateMemoryWriter does not return 0. Otherwise it returns the bytes
        /// of a "ReaderSettings" section tagged with this assembly's version number.
        /// </summary>
        public new byte[] GetSerializedSettings(bool removeRuntimeInfo)
        {
            byte[] serializedSettings = null;
            var settingsWriter = new BinaryDataWriter();
            if (settingsWriter.CreateMemoryWriter() == 0)
            {
                var sectionObject = new SectionObject("ReaderSettings")
                {
                    Version = SerializationUtilities.VersionNumber(GetType().Assembly)
                };
                var sectionWriter = settingsWriter.GetSectionWriter(sectionObject);
                // With this flag set, the section writer is told to drop runtime-only information
                // while Serialize runs.
                sectionWriter.RemoveRuntimeInfo = removeRuntimeInfo;
                Serialize(sectionWriter);
                var serializeStream = settingsWriter.GetWriter().GetStream() as System.IO.MemoryStream;
                serializeStream.Flush();

                sectionWriter.Done();
                settingsWriter.Done();

                // The bytes are taken after both writers are done, so the array holds the closed
                // section.
                serializedSettings = serializeStream.ToArray();
            }

            return serializedSettings;
        }

        /// <summary>
        /// A failure at any step is logged and swallowed. The fields read before the failure stay
        /// changed, and the dictionary and summary are rebuilt only when deserializing succeeds.
        /// </summary>
        public new void SetSerializedSettings(byte[] serializedSettings)
        {
            try
            {
                IComponentError error;
                var reader = BinaryDataReader.CreateBinaryReader(new System.IO.MemoryStream(serializedSettings), out error, true);
                var sectionReader = reader.GetSectionReader("ReaderSettings");
                Deserialize(sectionReader);
                InitializeSettings();
                reader.Done();
            }
            catch (Exception ex)
            {
                LoggerFactory.Logger.Debug(ex.Message);
            }
        }

        public new bool IsInterruptOrAppendSupported()
        {
            // Only kinetic reads may be interrupted or appended.
            return ReadType == ReadType.Kinetic;
        }

        /// <summary>
        /// Display maxima for the y scale: absorbance data gets a short list up to 4, every other
        /// mode a longer list up to 2000000. Index 0 is the bottom of the scale.
        /// </summary>
        public double[] GetMaximumDataDisplayValueList()
        {
            return ReadMode == ReadMode.Absorbance
                ? new double[] { 0, 1.0, 2.0, 4.0 }
                : new double[] { 0, 10, 100, 1000, 10000, 100000, 2000000 };
        }

        /// <summary>
        /// Imported plate data holds no cuvettes, so there is nothing to configure.
        /// </summary>
        public void ConfigureCuvetteForRead(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess, int readingCuvetteIndex)
        {
        }

        /// <summary>
        /// Imported plate data holds no cuvettes, so there is nothing to configure.
        /// </summary>
        public void ConfigureCuvettesForReadRef(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess, Collection<int> cuvettesToRead)
        {
        }

        /// <summary>
        /// Plates keep rows to columns at 2:3 (96 wells give 8 by 12); the whole new plate is read.
        /// </summary>
        public void SetNumberOfWellsInPlate(int plateSize)
        {
            // Example for 384 wells: sqrt(384 * 2 / 3) = 16 rows and 384 / 16 = 24 columns. For
            // 1536: 32 rows, 48 columns. plateSize must be large enough that the rows round to at
            // least 1, or the division has no rows to divide by.
            PlateNumberOfRows = (int)Math.Round(Math.Sqrt(plateSize * 2 / 3.0));
            PlateNumberOfColumns = plateSize / PlateNumberOfRows;
            _wellsToRead = new List<RowColumn>();
            SelectWholePlate();
        }

        public void SetReadMode(ReadMode readMode)
        {
            // Only the field changes. The reader dictionary flags, IsFluorescencePolarization and
            // the summary keep the previous mode until InitializeSettings runs again.
            ReadMode = readMode;
        }

        public new void Configure(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
        {
            // Properties are cleared first, so nothing left from an earlier configuration remains.
            plateOrCuvetteDataAccess.ClearProperties();

            var plateDataAccess = plateOrCuvetteDataAccess as IPlateDataAccess;
            bool isPlateDataAccess = plateDataAccess != null;
            if (isPlateDataAccess)
            {
                // Dimensions are set only when the target is a plate data access; other targets
                // skip this step.
                plateDataAccess.SetDimensions((ushort)PlateNumberOfRows, (ushort)PlateNumberOfColumns);
                plateDataAccess.SetNumPointsRead(0);
            }

            plateOrCuvetteDataAccess.SetDataSpectral(ReadType == ReadType.Spectrum);
            plateOrCuvetteDataAccess.SetDataIsFP(ReadMode == ReadMode.FluorescencePolarization);
            plateOrCuvetteDataAccess.SetDataIsWellScan(ReadType == ReadType.WellScan);
            plateOrCuvetteDataAccess.SetDataTimed(ReadType == ReadType.Kinetic);
            plateOrCuvetteDataAccess.SetProperty("!ReadMode", (double)ReadType);
            plateOrCuvetteDataAccess.SetProperty("!ReadType", ReadMode.ToString());

            // Each case sizes the well data as a count of points and a count of wavelengths.
            // Kinetic uses time samples by spectral samples plus the interval. Spectrum uses one
            // point by spectral steps. Well scan uses points per well by spectral samples.
            // Endpoint uses time samples by spectral samples.
            switch (ReadType)
            {
                case ReadType.Kinetic:
                    plateOrCuvetteDataAccess.InitializeNumericalWellData((ushort)NumberOfTimeSamples, (ushort)NumberOfSpectralSamples, TimeIntervalInSeconds);
                    plateOrCuvetteDataAccess.SetTimeInterval(TimeIntervalInSeconds);
                    break;
                case ReadType.Spectrum:
                    var numSpectralSteps = (ushort)NumberOfSpectralSamples;
                    plateOrCuvetteDataAccess.InitializeNumericalWellData((ushort)1, numSpectralSteps);
                    plateOrCuvetteDataAccess.SetProperty("!StartSweep", _spectrumStart);
                    plateOrCuvetteDataAccess.SetProperty("!StepSweep", _spectrumStep);
                    plateOrCuvetteDataAccess.SetProperty("!EndSweep", _spectrumEnd);
                    break;
                case ReadType.WellScan:
                    var numWellPoints = (ushort)PointsPerWell;
                    var numWellScanSteps = (ushort)NumberOfSpectralSamples;
                    plateOrCuvetteDataAccess.InitializeNumericalWellData(numWellPoints, numWellScanSteps);
                    break;
                default:
                    if (isPlateDataAccess && IsPathCheckUsed)
                    {
                        plateDataAccess.InitializeNumericalWellDataWithPathCheck((ushort)NumberOfTimeSamples, (ushort)NumberOfSpectralSamples);
                    }
                    else
                    {
                        plateOrCuvetteDataAccess.InitializeNumericalWellData((ushort)NumberOfTimeSamples, (ushort)NumberOfSpectralSamples);
                    }
                    break;
            }

            if (_formulaValues != null)
            {
                foreach (var keyValuePair in _formulaValues)
                {
                    // Each formula value becomes a property named with a leading "!", so key "Key"
                    // is set as "!Key".
                    plateOrCuvetteDataAccess.SetProperty(string.Concat("!", keyValuePair.Key), keyValuePair.Value);
                }
            }
        }

        public object Clone()
        {
            // The copy goes through the private constructor, giving a new instance with separate
            // lists and its own dictionary.
            return new ImportedPlateDataSettings(this);
        }

        /// <summary>
        /// Returns default(T) when the list is null or no pair has exactly this key; matching is
        /// case-sensitive. The first matching pair wins, and its value is parsed as T.
        /// </summary>
        private T GetValue<T>(IEnumerable<KeyValuePair<string, string>> nameValuePairs, string settingsKey)
        {
            if (nameValuePairs == null)
            {
                return default(T);
            }

            var valuePair = nameValuePairs.FirstOrDefault(keyvaluePair => keyvaluePair.Key.Equals(settingsKey));
            // A missing key yields the default pair, whose key and value are null. Comparing
            // against default(KeyValuePair) detects that case.
            if (valuePair.Equals(default(KeyValuePair<string, string>)))
            {
                return default(T);
            }

            return ParseAndGetValue<T>(valuePair.Value);
        }

        /// <summary>
        /// Enum types parse by name or number; other types go through Convert.ChangeType. For
        /// example, "Absorbance" gives ReadMode.Absorbance, while null, "abc" or any other failure
        /// gives default(T).
        /// </summary>
        private static T ParseAndGetValue<T>(string stringValue)
        {
            try
            {
                if (stringValue != null)
                {
                    if (typeof(T).IsEnum)
                    {
                        return (T)Enum.Parse(typeof(T), stringValue);
                    }

                    return (T)Convert.ChangeType(stringValue, typeof(T));
                }
            }
            catch (Exception)
            {
                // its fine, just return default value of type.
            }

            return default(T);
        }

        #endregion
    }
}
