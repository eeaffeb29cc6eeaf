/*
 * Moves one plate section's readings between the live PlateSection model and a
 * SerializableDocumentPlateDataInfo record, and renders that record as tab-delimited text in plate
 * layout or time layout. CopyToSerializableProperties fills the record from a section, passing
 * each time point to SerializableDocumentTimePointData and each well to SerializableWellData;
 * CopyFromDeserializedProperties pushes a loaded record back. The export methods read the record
 * held in mData, and use the plate clone they are given for reduced values, external-measurement
 * lookup and reader settings. The reduced-data writers replace the record's Wells with the clone's
 * wells before reading them, so the record keeps those wells afterward. CurrentReaderSettings,
 * when set, limits which wells get values in the non-external row writers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using GALRARIX.CommonComponents.PlateUtility;
using System.Globalization;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.NaNUtility;
using SoftMaxPro.Utilities;
using SoftMaxPro.Import.ReaderSettings;
namespace SoftMaxPro.ViewController.SerializationModel {
    public class SerializableDocumentPlateData {
        /// <summary>
        /// Cells are separated by a single tab, and every value written by the row builders is
        /// followed by one.
        /// </summary>
        const string TabDelimiter = "\t";
        /// <summary>
        /// Two tabs, used as the empty filler for the two leading columns (time or wavelength, then
        /// temperature) on lines that don't carry them.
        /// </summary>
        const string DoubleDelimiter = "\t" + TabDelimiter;

        /// <summary>
        /// The record that every method reads and writes through Data.
        /// </summary>
        SerializableDocumentPlateDataInfo mData;
        /// <summary>
        /// When null, WellInsideReadArea treats every well as inside the read area, so the row
        /// writers output values for the whole plate. When set, its wells-to-read list bounds which
        /// cells get values.
        /// </summary>
        internal ReaderSettingsBase CurrentReaderSettings { get; set; }

        public SerializableDocumentPlateData(SerializableDocumentPlateDataInfo data) {
            mData = data;
        }

        SerializableDocumentPlateDataInfo Data {
            get {
                return mData;
            }
        }

        /// <summary>
        /// Order matters here. NumberOfWavelengths and AvailableTimePoints are settled first, by
        /// read type and path-check rules, because the time-point loop and each time-point copy use
        /// them as sizes.
        /// </summary>
        internal void CopyToSerializableProperties(PlateSection plateSection, bool serializeForExport) {
            Data.PlateName = plateSection.Name;
            Data.NumberOfWavelengths = plateSection.CurrentReaderSettings.NumberOfSpectralSamples;
            Data.NumberOfColumns = plateSection.CurrentReaderSettings.PlateNumberOfColumns;
            Data.NumberOfRows = plateSection.CurrentReaderSettings.PlateNumberOfRows;
            double wavelength900;
            double wavelength998;
            // Path-check constants come from the first plate clone, not the selected one, and on
            // load they are restored onto the selected clone.
            plateSection.PlateClones[0].GetPathCheckWavelengthConstants(out wavelength900, out wavelength998);
            Data.Wavelength900 = wavelength900;
            Data.Wavelength998 = wavelength998;
            Data.SetExternalData(plateSection.GetExternalData());
            // Kinetic and Endpoint use the number of data-set samples and WellScan uses the points
            // per well. Spectrum uses the configured time samples unless no well read any
            // wavelength point. Any other read type gets a single time point.
            switch (plateSection.CurrentReaderSettings.ReadType) {
                case ReadType.Kinetic:
                case ReadType.Endpoint:
                    Data.AvailableTimePoints = plateSection.GetNumberDataSetSamples();
                    break;
                case ReadType.WellScan:
                    Data.AvailableTimePoints = plateSection.CurrentReaderSettings.PointsPerWell;
                    break;
                case ReadType.Spectrum:
                    // For spectrum reads, the wavelength count is the most points read in any
                    // well, and it replaces the settings value. If that count is 0,
                    // AvailableTimePoints is 0 and no time points are built below.
                    Data.NumberOfWavelengths = plateSection.GetMaximumPointsReadInAllWells();
                    Data.AvailableTimePoints = (Data.NumberOfWavelengths == 0) ? 0 : plateSection.CurrentReaderSettings.NumberOfTimeSamples;
                    break;
                default:
                    Data.AvailableTimePoints = 1;
                    break;
            }
            ReaderDictionary readerDictionary = plateSection.CurrentReaderSettings.GetReaderDictionary();
            // Absorbance plate reads with path check store extra path-check spectral samples after
            // the regular wavelengths, so those are added to the count; for example, 2 wavelengths
            // plus 2 path-check samples gives 4.
            if (plateSection.CurrentReaderSettings.ReadType == ReadType.Plate && readerDictionary.FindBoolItem("IsAbsorbance") && plateSection.CurrentReaderSettings.IsPathCheckUsed) {
                Data.NumberOfWavelengths += plateSection.PlateClones[0].GetNumberOfPathCheckSpectralSamples();
            }
            //The below ensures that we have a time point that corresponds to each sample point
            Data.TimePointData = new Collection<SerializableDocumentTimePointDataInfo>();
            // Builds one time-point record per available time point from the selected clone, each
            // sized by the wavelength, column and row counts fixed above. With 0 time points the
            // collection stays empty rather than null.
            for (int timePoint = 0; timePoint < Data.AvailableTimePoints; timePoint++) {
                SerializableDocumentTimePointDataInfo timePointData = new SerializableDocumentTimePointDataInfo();
                SerializableDocumentTimePointData timeWrapper =
                    new SerializableDocumentTimePointData(timePointData);
                timeWrapper.CopyToSerializableProperties(plateSection.SelectedPlateClone, timePoint, Data.NumberOfWavelengths,
                    Data.NumberOfColumns, Data.NumberOfRows, serializeForExport);
                Data.TimePointData.Add(timePointData);
            }
            // Wells and IsWellsRead are row-major arrays sized as the selected clone's rows times
            // columns. On an 8 by 12 plate that is 96 entries, and row 1, column 2 lands at 1 * 12
            // + 2 = 14.
            Data.Wells = new SerializableWellDataInfo[plateSection.SelectedPlateClone.NumberOfRows *
                plateSection.SelectedPlateClone.NumberOfColumns];
            Data.IsWellsRead = new bool[plateSection.SelectedPlateClone.NumberOfRows *
                plateSection.SelectedPlateClone.NumberOfColumns];
            for (int rowIndex = 0; rowIndex < plateSection.SelectedPlateClone.NumberOfRows; rowIndex++) {
                for (int colIndex = 0; colIndex < plateSection.SelectedPlateClone.NumberOfColumns; colIndex++) {
                    SerializableWellDataInfo wellInfo = new SerializableWellDataInfo();
                    SerializableWellData.CopyToSerializableProperties(rowIndex, colIndex, plateSection.SelectedPlateClone, wellInfo, serializeForExport, true);
                    Data.Wells[rowIndex * plateSection.SelectedPlateClone.NumberOfColumns + colIndex] = wellInfo;
                    int indx = rowIndex * plateSection.SelectedPlateClone.NumberOfColumns + colIndex;
                    Data.IsWellsRead[indx] = plateSection.SelectedPlateClone.Get_IsWellRead(rowIndex, colIndex);
                }
            }
            Data.TimeIntervalIsConstant = plateSection.ModelPlateOrCuvetteSetSection.GetTimeIntervalIsConstant();
        }

        /// <summary>
        /// Pushes a loaded record back onto the section and its selected clone: path-check
        /// constants, external data, the constant-interval flag, time-point values and read flags.
        /// </summary>
        internal void CopyFromDeserializedProperties(PlateSection plateSection) {
            plateSection.SelectedPlateClone.SetPathCheckWavelengthConstants(Data.Wavelength900, Data.Wavelength998);
            plateSection.SetExternalData(Data.GetExternalData());
            plateSection.ModelPlateOrCuvetteSetSection.SetTimeIntervalIsConstant(Data.TimeIntervalIsConstant);
            // Time-point values are restored only when time points exist and the clone's read type
            // is not Endpoint. For Endpoint reads the stored time points are left unused here.
            if (Data.TimePointData != null && plateSection.SelectedPlateClone.ReaderSettings.ReadType != ReadType.Endpoint) {
                foreach (SerializableDocumentTimePointDataInfo timepointData in Data.TimePointData) {
                    SerializableDocumentTimePointData timePointWrapper =
                        new SerializableDocumentTimePointData(timepointData);
                    timePointWrapper.CopyFromDeserializedProperties(plateSection.SelectedPlateClone,
                        Data.NumberOfColumns, Data.NumberOfRows);
                }
            }
            // Read flags are only ever set to true, so a well already marked read on the clone
            // stays read even if the record says false.
            if (Data.IsWellsRead != null) {
                for (int rowIndex = 0; rowIndex < Data.NumberOfRows; rowIndex++) {
                    for (int colIndex = 0; colIndex < Data.NumberOfColumns; colIndex++) {
                        // Just cut out here if IsWellsRead has a length that is different than we expect,
                        // to avoid an index out of range exception.
                        int indx = rowIndex * plateSection.SelectedPlateClone.NumberOfColumns + colIndex;
                        if (indx < Data.IsWellsRead.Length) {
                            bool wasRead = Data.IsWellsRead[indx];
                            if (wasRead == true) {
                                plateSection.SelectedPlateClone.Set_IsWellRead(rowIndex, colIndex, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plate-layout export for non-spectrum reads: for each time point, one text line per plate
        /// row, with each wavelength's columns side by side. External-measurement setups are handed
        /// off to their own layout before any reader-mode flags are read.
        /// </summary>
        internal string ExportNonSpectrumDataAsPlateFormat(int rowFrom, ReaderDictionary readerDictionary, ReadType readType, SerializablePlateCloneData plateClone, ExportOption exportOption) {
            if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(plateClone.CurrentReaderSettings)) {
                return GetExternalMeasurementTabDelimiterPlateFormatData(plateClone, exportOption);
            }
            StringBuilder plateSectionList = new StringBuilder();
            bool isFPMode = readerDictionary.FindBoolItem("IsFluorescencePolarization");
            bool isFlexMode = readerDictionary.FindBoolItem("IsFlexRead");
            bool fastKinMode = readerDictionary.FindBoolItem("IsFastKinetic");
            // The raw section header is an empty first cell, then Temperature, then one block of
            // column numbers per wavelength. Each block is closed by an extra tab, which matches
            // the tab that GetSingleRowData adds after each wavelength.
            if (exportOption.Equals(ExportOption.Raw) || exportOption.Equals(ExportOption.RawAndReduced)) {
                plateSectionList.Append(TabDelimiter + ResourceHelper.GetString("Temperature") + TabDelimiter);
                for (int spectralIndex = 0; spectralIndex < Data.NumberOfWavelengths; spectralIndex++) {
                    plateSectionList.Append(GenerateRowHeadingForPlateFormat());
                    plateSectionList.Append(TabDelimiter);
                }
                plateSectionList.Append(Environment.NewLine);
                for (int timePoint = 0; timePoint < Data.AvailableTimePoints; timePoint++) {
                    // Reading time values are transfered here, stuffed into first column of the first reading mode
                    string col1And2 = GetNonSpectrumColumns1And2(timePoint, readType, fastKinMode);
                    for (int row = 0; row < Data.NumberOfRows; row++) {
                        // Only the row whose index equals rowFrom carries the time and temperature
                        // cells. Other rows get two empty cells so the well columns stay aligned;
                        // with rowFrom 0, each time point's time appears on the first row's line
                        // only.
                        string rowPrefix = (row == rowFrom ? col1And2 : DoubleDelimiter);
                        // Flex reads write two lines per row, measurement times and then values,
                        // instead of one.
                        if (!isFlexMode)
                            GetSingleRowData(plateSectionList, timePoint, row, 0, Data.NumberOfColumns, ValueOrTime.Value, rowPrefix, plateClone);
                        else
                            GetPlateFormatSingleRowFlexData(plateSectionList, timePoint, row, 0, Data.NumberOfColumns, ValueOrTime.Value, rowPrefix, plateClone);
                        // Fluorescence polarization adds a second line per row that holds the B
                        // values, with empty leading cells.
                        if (isFPMode) {
                            GetSingleRowData(plateSectionList, timePoint, row, 0, Data.NumberOfColumns, ValueOrTime.ValueB, DoubleDelimiter, plateClone);
                        }
                    }
                    // A blank line ends each time-point block.
                    plateSectionList.Append(Environment.NewLine);
                }
            }
            // Reduced values follow the raw blocks when both are requested, or stand alone for
            // Reduced.
            if (exportOption.Equals(ExportOption.Reduced) || exportOption.Equals(ExportOption.RawAndReduced)) {
                AddReducedDataForPlateFormat(0, Data.NumberOfRows, plateSectionList, 0, Data.NumberOfColumns, plateClone);
            }
            return plateSectionList.ToString();
        }

        /// <summary>
        /// Label for the first column of the external-measurement time-layout header.
        /// </summary>
        const string ExternalMeasurementsIndexName = "Measurement";
        /// <summary>
        /// Plate-layout export when the clone is set up for external measurements. Only wavelength
        /// 0 and time point 0 are used, and each plate row becomes one line with every selected
        /// measurement's columns side by side. ValidateParameterForExternalData throws
        /// ArgumentException when the clone is not configured that way.
        /// </summary>
        private string GetExternalMeasurementTabDelimiterPlateFormatData(SerializablePlateCloneData plateClone, ExportOption exportOption) {
            var readerSettingsVersion2 = ValidateParameterForExternalData(plateClone);
            StringBuilder plateSectionList = new StringBuilder();
            if (exportOption == ExportOption.Raw || exportOption == ExportOption.RawAndReduced) {
                plateSectionList.Append(TabDelimiter).Append(ResourceHelper.GetString("Temperature")).Append(TabDelimiter);
                // Only measurements marked as selected are exported, in the order Measurements()
                // yields them, and one heading block is written per measurement.
                IReaderAccessorProperties[] measurements = readerSettingsVersion2.Measurements().Where(m => m.IsAccessorSelected).ToArray();
                for (int i = 0; i < measurements.Length; i++) {
                    plateSectionList.Append(GenerateRowHeadingForPlateFormat());
                    plateSectionList.Append(TabDelimiter);
                }
                plateSectionList.Append(Environment.NewLine);
                for (int i = 0; i < Data.NumberOfRows; i++) {
                    // print one line for each row and column for each external measurment
                    plateSectionList.Append(TabDelimiter);
                    const int wavelengthIndex = 0;
                    // The temperature cell is filled on the first row's line only; later lines
                    // leave it empty after the leading tab.
                    if (i == 0)
                        plateSectionList.Append(GetTemperatureAsString(wavelengthIndex, 0));
                    const int timePoint = 0;
                    foreach (var externalMeasurement in measurements) {
                        // Each measurement's position comes from the clone's accessor-name map,
                        // matched case-insensitively.
                        var selectedExternalMeasurement = GetExternalMeasurementIndex(plateClone, externalMeasurement.Accessor.AccessorName);
                        string rowString = GetSingleRowExternalDataAsString(i, 0, Data.NumberOfColumns, wavelengthIndex, timePoint, ValueOrTime.Value, selectedExternalMeasurement);
                        // On the second row's line, each measurement's display name lands in the
                        // cell just before its block. The first name falls in the Temperature
                        // column, and later names fall in the gap cell between blocks.
                        if (i == 1)
                            plateSectionList.Append(externalMeasurement.Accessor.DisplayName);
                        plateSectionList.Append(TabDelimiter).Append(rowString);
                    }

                    plateSectionList.Append(Environment.NewLine);
                }
            }
            // An extra blank line separates the raw and reduced parts only when both are written.
            if (exportOption.Equals(ExportOption.RawAndReduced))
                plateSectionList.Append(Environment.NewLine);
            if (exportOption == ExportOption.Reduced || exportOption == ExportOption.RawAndReduced) {
                AddReducedDataForPlateFormat(0, Data.NumberOfRows, plateSectionList, 0, Data.NumberOfColumns, plateClone);
            }
            return plateSectionList.ToString();
        }

        /// <summary>
        /// Plate-layout export for spectrum reads: one block per wavelength, each with one line per
        /// plate row, using time point 0 only. Wavelength labels come from the caller's array,
        /// indexed by spectral index.
        /// </summary>
        internal string ExportSpectrumDataAsPlateFormat(string[] wavelengths, ExportOption exportOption, SerializablePlateCloneData plateClone) {
            StringBuilder piSectionList = new StringBuilder();
            if (exportOption.Equals(ExportOption.Raw) || exportOption.Equals(ExportOption.RawAndReduced)) {
                piSectionList.Append(TabDelimiter + ResourceHelper.GetString("Temperature") + TabDelimiter);
                piSectionList.Append(GenerateRowHeadingForPlateFormat());
                piSectionList.Append(Environment.NewLine);
                for (int spectralIndex = 0; spectralIndex < Data.NumberOfWavelengths; spectralIndex++) {
                    string col1and2 = GetSpectrumColumns1And2(spectralIndex, wavelengths);
                    for (int row = 0; row < Data.NumberOfRows; row++) {
                        // The first row of each block starts with the wavelength and temperature;
                        // other rows start with two empty cells.
                        piSectionList.Append(row == 0 ? col1and2 : DoubleDelimiter);
                        string data = GetSingleRowDataAsString(row, 0, Data.NumberOfColumns, spectralIndex, 0, ValueOrTime.Value);
                        // The row string is empty only when the column range is empty, because
                        // cells outside the read area still yield a tab. In that case the row's
                        // data, trailing tab and line break are skipped, leaving just its prefix.
                        if (string.IsNullOrEmpty(data)) {
                            continue;
                        }
                        piSectionList.Append(data);
                        piSectionList.Append(TabDelimiter);

                        piSectionList.Append(Environment.NewLine);
                    }
                    // A blank line ends each wavelength block.
                    piSectionList.Append(Environment.NewLine);
                }
            }
            if (exportOption.Equals(ExportOption.Reduced) || exportOption.Equals(ExportOption.RawAndReduced)) {
                AddReducedDataForPlateFormat(0, Data.NumberOfRows, piSectionList, 0, Data.NumberOfColumns, plateClone);
            }
            return piSectionList.ToString();
        }

        /// <summary>
        /// Leading cells for flex time-layout lines. The time cell is left empty because each
        /// well's time is written beside its value, and the temperature comes from wavelength 0 of
        /// the time point.
        /// </summary>
        private string GetFlexColumns1And2(int timeIndex) {
            string timeValueStr = string.Empty;
            string temperature = GetTemperatureAsString(0, timeIndex);
            return string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t", timeValueStr, temperature);
        }

        /// <summary>
        /// Builds the time and temperature cells that lead a line. Plate reads leave the time
        /// empty, and Kinetic uses the stored time of wavelength 0 at that time point, or empty if
        /// that time point is missing. Any other read type prints the 1-based index, so timeIndex 2
        /// gives "3".
        /// </summary>
        private string GetNonSpectrumColumns1And2(int timeIndex, ReadType readType, bool allowFractionOfSecond) {
            string timeValueStr = string.Empty;
            switch (readType) {
                case ReadType.Plate:
                    break;
                case ReadType.Kinetic:
                    if (timeIndex < Data.TimePointData.Count) {
                        timeValueStr = GetTimeAsString(Data.TimePointData[timeIndex].WavelengthsData[0].TimeValue, allowFractionOfSecond);
                    }
                    break;
                default:
                    timeValueStr = (timeIndex + 1).ToString(CultureInfo.InvariantCulture);
                    break;
            }

            // Temperature also comes from wavelength 0, and it is empty past the stored time
            // points.
            string temperature = GetTemperatureAsString(0, timeIndex);

            return string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t", timeValueStr, temperature);
        }

        /// <summary>
        /// Spectrum lines lead with the caller-supplied wavelength label and the temperature of
        /// that wavelength at time point 0.
        /// </summary>
        private string GetSpectrumColumns1And2(int spectralIndex, string[] wavelengths) {
            return string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t", GetWavelengthAsString(wavelengths, spectralIndex), GetTemperatureAsString(spectralIndex, 0));
        }

        /// <summary>
        /// Writes one plate row for flex reads as two lines: first every wavelength's measurement
        /// times, then the requested values, with each wavelength block closed by an extra tab. The
        /// second line starts with two empty cells.
        /// </summary>
        private void GetPlateFormatSingleRowFlexData(StringBuilder plateSectionList, int timePoint, int row, int colFrom, int colTo, ValueOrTime valueOrTime, string linePrefix, SerializablePlateCloneData plateClone) {
            plateSectionList.Append(linePrefix);
            string data;
            for (int i = 0; i < Data.NumberOfWavelengths; i++) {
                data = GetSingleRowDataAsString(row, colFrom, colTo, i, timePoint, ValueOrTime.Time);
                plateSectionList.Append(data);
                plateSectionList.Append(TabDelimiter);
            }
            plateSectionList.Append(Environment.NewLine);
            plateSectionList.Append(DoubleDelimiter);
            for (int i = 0; i < Data.NumberOfWavelengths; i++) {
                data = GetSingleRowDataAsString(row, colFrom, colTo, i, timePoint, valueOrTime);
                plateSectionList.Append(data);
                plateSectionList.Append(TabDelimiter);
            }
            plateSectionList.Append(Environment.NewLine);
        }

        /// <summary>
        /// Writes one plate row as a single line: linePrefix, then for each wavelength that row's
        /// cells followed by a block-closing tab. When the clone is set up for external
        /// measurements, the cells come from the selected external measurement instead of
        /// MeasurementValues.
        /// </summary>
        private void GetSingleRowData(StringBuilder plateSectionList, int timePoint, int row, int colFrom, int colTo, ValueOrTime valueOrTime, string linePrefix, SerializablePlateCloneData plateClone) {
            plateSectionList.Append(linePrefix);
            string data = String.Empty;
            for (int wavelengthIndex = 0; wavelengthIndex < Data.NumberOfWavelengths; wavelengthIndex++) {
                if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(plateClone.CurrentReaderSettings)) {
                    var selectedExternalMeasurement = GetSelectedExternalMeasurementIndex(plateClone);
                    data = GetSingleRowExternalDataAsString(row, colFrom, colTo, wavelengthIndex, timePoint, valueOrTime, selectedExternalMeasurement);
                } else {
                    data = GetSingleRowDataAsString(row, colFrom, colTo, wavelengthIndex, timePoint, valueOrTime);
                }
                plateSectionList.Append(data);
                plateSectionList.Append(TabDelimiter);
            }
            plateSectionList.Append(Environment.NewLine);
        }

        /// <summary>
        /// Returns null when no external measurement is selected or when the selected name is not a
        /// key in the clone's accessor map (matched ignoring case). Otherwise it returns the mapped
        /// index. A null index makes read wells print the NaN built with SMPNaNUtility.
        /// </summary>
        static int? GetSelectedExternalMeasurementIndex(SerializablePlateCloneData plateClone) {
            var selectedExternalMeasurement = plateClone.CurrentDisplayOptions.SelectedExternalMeasurement;
            if (string.IsNullOrEmpty(selectedExternalMeasurement) || !plateClone.AccessorIndexMap.Any(FindPairWithKeyString(selectedExternalMeasurement)))
                return null;
            return GetExternalMeasurementIndex(plateClone, selectedExternalMeasurement);
        }

        /// <summary>
        /// Looks up the index mapped to the given accessor name, ignoring case. If no key matches,
        /// FirstOrDefault yields a default pair whose Value is 0, so the result is 0, not null.
        /// GetSelectedExternalMeasurementIndex checks for a match first so that it can return null
        /// instead.
        /// </summary>
        static int? GetExternalMeasurementIndex(SerializablePlateCloneData plateClone, string selectedExternalMeasurement) {
            return plateClone.AccessorIndexMap.FirstOrDefault(FindPairWithKeyString(selectedExternalMeasurement)).Value;
        }

        /// <summary>
        /// Predicate shared by the presence check and the index lookup, so both match names the
        /// same way.
        /// </summary>
        static Func<KeyValuePair<string, int>, bool> FindPairWithKeyString(string selectedExternalMeasurement) {
            return keyValuepair => keyValuepair.Key.Equals(selectedExternalMeasurement, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// There is no bounds check, so the array needs an entry for every spectral index that is
        /// exported.
        /// </summary>
        private static string GetWavelengthAsString(string[] wavelengths, int wavelength) {
            return wavelengths[wavelength];
        }

        /// <summary>
        /// Returns the invariant-culture temperature stored on the given wavelength of a time
        /// point. It returns an empty string when the time point is past the stored ones; the
        /// wavelength index is not range-checked.
        /// </summary>
        private string GetTemperatureAsString(int wavelength, int timePoint) {
            if (timePoint < Data.TimePointData.Count) {
                return Data.TimePointData[timePoint].WavelengthsData[wavelength].Temperature.ToString(CultureInfo.InvariantCulture);
            }
            return String.Empty;
        }

        /// <summary>
        /// With allowFractionOfSecond set, appends the fractional part with two digits after the
        /// decimal point to the whole-second text; for example, 75.4 s gives 00:01:15 followed by
        /// .40. The fraction is formatted with the current culture's decimal separator.
        /// </summary>
        private static string GetTimeAsString(double seconds, bool allowFractionOfSecond) {
            string timeAsString = GetTimeAsString(seconds);
            if (!allowFractionOfSecond)
                return timeAsString;
            double fraction = seconds - Math.Truncate(seconds);
            return timeAsString + string.Format("{0:.00}", fraction);
        }

        /// <summary>
        /// Formats whole seconds as a TimeSpan, truncating any fraction toward zero, so 75.9 s
        /// becomes 00:01:15. NaN skips the TimeSpan and is printed as the current culture's NaN
        /// text.
        /// </summary>
        private static string GetTimeAsString(double seconds) {
            if (double.IsNaN(seconds))
                return seconds.ToString(CultureInfo.CurrentCulture);
            TimeSpan t = new TimeSpan(0, 0, 0, (int)seconds);
            if (t.TotalHours < 1) {
                // take out trailing 0
                return TimeSpan.Parse(t.ToString(), CultureInfo.CurrentCulture).ToString();
            }
            return t.ToString();
        }

        /// <summary>
        /// Builds one plate row's cells, each followed by a tab, for columns from colFrom up to but
        /// not including colTo. Wells outside the read area get a bare tab so columns stay aligned.
        /// ReducedData and NormalizedData read Data.Wells and ignore the wavelength and time
        /// indexes, so Data.Wells must already hold the clone's wells; any unlisted selector falls
        /// back to NormalizedRawValue.
        /// </summary>
        private string GetSingleRowDataAsString(int rowNumber, int colFrom, int colTo, int wavelength, int timePoint, ValueOrTime valueOrTime) {
            StringBuilder plateSectionList = new StringBuilder();
            for (int col = colFrom; col < colTo; col++) {
                if (!WellInsideReadArea(rowNumber, col)) {
                    plateSectionList.Append(TabDelimiter);
                    continue;
                }
                int wellIndex = SerializableDocumentWavelengthData.GetWellIndex(col, rowNumber, Data.NumberOfColumns);
                string data;
                switch (valueOrTime) {
                    case ValueOrTime.Value:
                        data = ReasonForNaNConversionUtility.ToString(Data.TimePointData[timePoint].WavelengthsData[wavelength].MeasurementValues[wellIndex]);
                        break;
                    case ValueOrTime.Time:
                        data = Data.TimePointData[timePoint].WavelengthsData[wavelength].MeasurementTime[wellIndex].ToString();
                        break;
                    case ValueOrTime.ValueB:
                        data = ReasonForNaNConversionUtility.ToString(Data.TimePointData[timePoint].WavelengthsData[wavelength].MeasurementValueB[wellIndex]);
                        break;
                    case ValueOrTime.TimeB:
                        data = Data.TimePointData[timePoint].WavelengthsData[wavelength].MeasurementTimeB[wellIndex].ToString();
                        break;
                    case ValueOrTime.ReducedData:
                        data = Data.Wells[wellIndex].ReducedValue;
                        break;
                    case ValueOrTime.NormalizedData:
                    default:
                        data = Data.Wells[wellIndex].NormalizedRawValue;
                        break;
                }

                plateSectionList.Append(data);
                plateSectionList.Append(TabDelimiter);
            }
            return plateSectionList.ToString();
        }

        /// <summary>
        /// Looks up one well's value for a named external measurement, and throws ArgumentException
        /// when the clone is not set up for external measurements. A name with no match resolves to
        /// index 0, as in GetExternalMeasurementIndex.
        /// </summary>
        public string GetExternalDataOfSingleWell(SerializablePlateCloneData plateClone, int timePointData, int wavelengthIndex, int wellIndex, string externalMeasurmentName) {
            ValidateParameterForExternalData(plateClone);
            int? externalIndex = GetExternalMeasurementIndex(plateClone, externalMeasurmentName);
            string measuredValue = GetSingleDataPointAsStringFromExternalMeasurment(wavelengthIndex, timePointData, externalIndex, wellIndex);
            return measuredValue;
        }

        /// <summary>
        /// Returns one well's value as text. External setups read it from this record using the
        /// clone's selected measurement; other setups read the clone's own CloneData rather than
        /// this record.
        /// </summary>
        public string GetSingleDataPointAsString(SerializablePlateCloneData plateClone, int timePointData, int wavelengthIndex, int wellIndex) {
            if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(plateClone.CurrentReaderSettings)) {
                var selectedExternalMeasurement = GetSelectedExternalMeasurementIndex(plateClone);
                return GetSingleDataPointAsStringFromExternalMeasurment(wavelengthIndex, timePointData, selectedExternalMeasurement, wellIndex);
            } else
                return ReasonForNaNConversionUtility.ToString(plateClone.CloneData.TimePointData[timePointData].WavelengthsData[wavelengthIndex].MeasurementValues[wellIndex]);
        }

        /// <summary>
        /// External-measurement counterpart of GetSingleRowDataAsString: every column in range gets
        /// a cell, with no read-area check. ValueOrTime.Value reads the external value, and any
        /// other selector returns the well's NormalizedRawValue.
        /// </summary>
        private string GetSingleRowExternalDataAsString(int rowNumber, int colFrom, int colTo, int wavelength, int timePoint, ValueOrTime valueOrTime, int? externalIndex) {
            StringBuilder plateSectionList = new StringBuilder();
            for (int col = colFrom; col < colTo; col++) {
                int wellIndex = SerializableDocumentWavelengthData.GetWellIndex(col, rowNumber, Data.NumberOfColumns);
                string measuredValue = valueOrTime == ValueOrTime.Value
                                           ? GetSingleDataPointAsStringFromExternalMeasurment(wavelength, timePoint, externalIndex, wellIndex)
                                           : Data.Wells[wellIndex].NormalizedRawValue;
                plateSectionList.Append(measuredValue);
                plateSectionList.Append(TabDelimiter);
            }
            return plateSectionList.ToString();
        }

        /// <summary>
        /// Decides what an external cell shows. Wells not flagged as read, or beyond the read-flag
        /// array, print plain NaN. Read wells print the stored value, or the NaN made by
        /// SMPNaNUtility.MakeNAN when no measurement index is given, the array is empty, or the
        /// computed index is out of range.
        /// </summary>
        private string GetSingleDataPointAsStringFromExternalMeasurment(int wavelength, int timePoint, int? externalIndex, int wellIndex) {
            var nan = SMPNaNUtility.MakeNAN(135);
            string returnValue;
            //Indexing a list outside its range generates an exception.
            bool IsWellReadBit = false;
            if (Data.IsWellsRead != null && wellIndex < Data.IsWellsRead.Length) {
                IsWellReadBit = Data.IsWellsRead[wellIndex];
            }
            if (IsWellReadBit) {
                var data = Data.TimePointData[timePoint].WavelengthsData[wavelength].ExternalMeasurementValues;
                bool isSelected = externalIndex != null && data.Length != 0;
                if (isSelected) {
                    // External Data array interleaves the externals for a given well; e.g., [ axis0DataWell0, axis1DataWell0, axis0DataWell1, axis1DataWell1 ]
                    int index = wellIndex * Data.TimePointData[timePoint].WavelengthsData[wavelength].NumberExternalValues + externalIndex.GetValueOrDefault(-1);
                    if (index >= 0 && index < data.Length) {
                        returnValue = ReasonForNaNConversionUtility.ToString(data[index]);
                    } else {
                        returnValue = ReasonForNaNConversionUtility.ToString(nan);
                    }
                } else {
                    returnValue = ReasonForNaNConversionUtility.ToString(nan);
                }
            } else {
                returnValue = ReasonForNaNConversionUtility.ToString(double.NaN);
            }
            return returnValue;
        }

        /// <summary>
        /// Writes the reduced section in plate layout: a heading of column numbers after two empty
        /// cells, then one line per row from rowFrom up to rowTo. The record's Wells is replaced by
        /// the clone's wells first, because GetSingleRowDataAsString reads reduced values from
        /// Data.Wells.
        /// </summary>
        private void AddReducedDataForPlateFormat(int rowFrom, int rowTo, StringBuilder plateSectionList, int colFrom, int colTo, SerializablePlateCloneData plateClone) {
            plateSectionList.Append(DoubleDelimiter);
            plateSectionList.Append(GenerateRowHeadingForPlateFormat());
            plateSectionList.Append(Environment.NewLine);
            Data.Wells = plateClone.Wells;
            for (int row = rowFrom; row < rowTo; row++) {
                plateSectionList.Append(DoubleDelimiter);
                string rowData = GetSingleRowDataAsString(row, colFrom, colTo, 0, 0, ValueOrTime.ReducedData);
                plateSectionList.Append(rowData);
                plateSectionList.Append(Environment.NewLine);
            }
        }

        /// <summary>
        /// Returns the column numbers 1 to NumberOfColumns, each followed by a tab, so 12 columns
        /// give 1 through 12 with tabs. Zero columns give an empty string.
        /// </summary>
        private string GenerateRowHeadingForPlateFormat() {
            string plateSectionList = string.Empty;
            for (int col = 1; col < Data.NumberOfColumns + 1; col++) {
                plateSectionList += col + TabDelimiter;
            }
            return plateSectionList;
        }

        /// <summary>
        /// Time-layout export for non-spectrum reads: a heading line of well labels, then one line
        /// per time point carrying every well of the plate, grouped by wavelength. Reduced data is
        /// appended as requested, and external-measurement setups use their own layout.
        /// </summary>
        internal string ExportNonSpectrumDataAsTimeFormat(ReaderDictionary readerDictionary, ReadType readType, SerializablePlateCloneData plateClone, ExportOption exportOption) {
            if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(plateClone.CurrentReaderSettings)) {
                return GetExternalMeasurementTabDelimitedPlateData(plateClone, exportOption);
            }
            bool isFPMode = readerDictionary.FindBoolItem("IsFluorescencePolarization");
            bool isFlexMode = readerDictionary.FindBoolItem("IsFlexRead");
            bool fastKinMode = readerDictionary.FindBoolItem("IsFastKinetic");

            StringBuilder plateSectionList = new StringBuilder();
            int timePoints = Data.AvailableTimePoints;
            int wavelengthCount = Data.NumberOfWavelengths;

            const int colFrom = 0;
            int colTo = Data.NumberOfColumns;
            if (exportOption.Equals(ExportOption.Raw) || exportOption.Equals(ExportOption.RawAndReduced)) {
                // Flex reads get a heading with two labels per well, matching the time and value
                // cells written for each well.
                string rowHeading = GenerateRowHeading(readType, isFlexMode);
                plateSectionList.Append(rowHeading);
                plateSectionList.Append(Environment.NewLine);
                if (isFPMode == false) {
                    FormatForNonFp(readType, plateSectionList, wavelengthCount, timePoints, colFrom, colTo, plateClone, isFlexMode, fastKinMode);
                } else {
                    // The first argument is always true here, because this call sits inside the
                    // raw-data branch.
                    FormatForFp(exportOption.Equals(ExportOption.Raw) || exportOption.Equals(ExportOption.RawAndReduced), readType, plateSectionList, wavelengthCount, timePoints, colFrom, colTo);
                }
            }
            if (exportOption.Equals(ExportOption.Reduced) || exportOption.Equals(ExportOption.RawAndReduced)) {
                AddReducedDataInTimeFormat(plateSectionList, colFrom, colTo, 0, Data.NumberOfRows, plateClone);
            }
            return plateSectionList.ToString();
        }

        /// <summary>
        /// Time-layout export for external measurements: a heading of Measurement, Temperature and
        /// well labels, then one line per selected measurement. Each line holds the measurement's
        /// display name, the time point 0 temperature, and every well's value across all rows. Only
        /// wavelength 0 and time point 0 are used, and it throws ArgumentException when the clone
        /// is not configured for external measurements.
        /// </summary>
        string GetExternalMeasurementTabDelimitedPlateData(SerializablePlateCloneData plateClone, ExportOption exportOption) {
            var readerSettingsVersion2 = ValidateParameterForExternalData(plateClone);
            int colTo = Data.NumberOfColumns;
            StringBuilder exportString = new StringBuilder();
            if (exportOption == ExportOption.Raw || exportOption == ExportOption.RawAndReduced) {

                exportString.Append(ExternalMeasurementsIndexName).Append(TabDelimiter).Append(ResourceHelper.GetString("Temperature")).Append(TabDelimiter).Append(GenerateWellLabels()).Append(Environment.NewLine);
                foreach (var externalMeasurement in readerSettingsVersion2.Measurements().Where(m => m.IsAccessorSelected)) {
                    exportString.Append(externalMeasurement.Accessor.DisplayName).Append(TabDelimiter);
                    const int wavelengthIndex = 0;
                    const int timePoint = 0;
                    exportString.Append(GetTemperatureAsString(wavelengthIndex, timePoint)).Append(TabDelimiter);
                    for (int row = 0; row < Data.NumberOfRows; row++) {
                        // The index is looked up by accessor name, not display name, and a name
                        // missing from the map resolves to 0.
                        int? selectedExternalMeasurement = GetExternalMeasurementIndex(plateClone, externalMeasurement.Accessor.AccessorName);
                        string rowString = GetSingleRowExternalDataAsString(row, 0, colTo, wavelengthIndex, timePoint, ValueOrTime.Value, selectedExternalMeasurement);
                        exportString.Append(rowString);
                    }
                    exportString.Append(Environment.NewLine);
                }
            }
            if (exportOption.Equals(ExportOption.RawAndReduced))
                exportString.Append(Environment.NewLine);
            if (exportOption == ExportOption.Reduced || exportOption == ExportOption.RawAndReduced)
                AddReducedDataInTimeFormat(exportString, 0, colTo, 0, Data.NumberOfRows, plateClone);
            string returnString = exportString.ToString();
            return returnString;
        }

        /// <summary>
        /// Throws ArgumentException unless the clone's settings are configured for external
        /// measurements. Otherwise it returns them cast with as to IReaderSettingBaseVersion2,
        /// which gives null if they don't implement that interface.
        /// </summary>
        private static IReaderSettingBaseVersion2 ValidateParameterForExternalData(SerializablePlateCloneData plateClone) {
            if (!ReaderSettingsHelper.IsConfiguredForExternalMeasurements(plateClone.CurrentReaderSettings))
                throw new ArgumentException("plateClone is not set up for external measurements");
            IReaderSettingBaseVersion2 plateCloneReaderSettings = plateClone.CurrentReaderSettings as IReaderSettingBaseVersion2;
            return plateCloneReaderSettings;
        }

        /// <summary>
        /// Fluorescence polarization time layout. For each wavelength it writes the Value lines for
        /// all time points, two line breaks, then the ValueB lines for all time points and a
        /// closing line break.
        /// </summary>
        private void FormatForFp(bool isRawDataSelected, ReadType readType, StringBuilder plateSectionList, int wavelengthCount, int timePoints, int colFrom, int colTo) {
            if (isRawDataSelected) {
                for (int wavelength = 0; wavelength < wavelengthCount; wavelength++) {
                    for (int timePoint = 0; timePoint < timePoints; timePoint++) {
                        FormatForFpTimePoint(wavelength, readType, plateSectionList, colFrom, colTo, timePoint, ValueOrTime.Value);
                    }
                    plateSectionList.Append(Environment.NewLine);
                    plateSectionList.Append(Environment.NewLine);
                    for (int timePoint = 0; timePoint < timePoints; timePoint++) {
                        FormatForFpTimePoint(wavelength, readType, plateSectionList, colFrom, colTo, timePoint, ValueOrTime.ValueB);
                    }
                    plateSectionList.Append(Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// Writes one FP line: leading time and temperature cells without fractions of a second,
        /// then every well row by row. The line is built one column at a time, which gives the same
        /// text as building each row whole.
        /// </summary>
        private void FormatForFpTimePoint(int spectralIndex, ReadType readType, StringBuilder plateSectionList, int colFrom, int colTo, int timePoint, ValueOrTime valueOrTime) {
            string col1And2 = GetNonSpectrumColumns1And2(timePoint, readType, false);
            plateSectionList.Append(col1And2);
            for (int rowIndex = 0; rowIndex < Data.NumberOfRows; rowIndex++) {
                for (int j = colFrom; j < colTo; j++) {
                    string rowData = GetSingleRowDataAsString(rowIndex, j, j + 1, spectralIndex, timePoint, valueOrTime);
                    plateSectionList.Append(rowData);
                }
            }
            plateSectionList.Append(Environment.NewLine);
        }

        /// <summary>
        /// Non-FP time layout: for each wavelength, one line per time point, with the leading cells
        /// followed by each plate row's cells back to back, and a blank line after each wavelength.
        /// Flex reads lead with an empty time cell and write a time and value pair per well.
        /// </summary>
        private void FormatForNonFp(ReadType readType, StringBuilder plateSectionList, int wavelengthCount, int timePoints, int colFrom, int colTo, SerializablePlateCloneData plateClone, bool flexMode, bool fastKinMode) {
            bool fastKineticMode = fastKinMode;
            bool shouldDivideByBlank = plateClone.ReductionSettings.GroupBlankMode == DocumentModelWrapper.GroupBlankModes.Blank;
            for (int spectralIndex = 0; spectralIndex < wavelengthCount; spectralIndex++) {
                for (int timePoint = 0; timePoint < timePoints; timePoint++) {
                    string col1And2 = flexMode ? GetFlexColumns1And2(timePoint) : GetNonSpectrumColumns1And2(timePoint, readType, fastKineticMode);
                    plateSectionList.Append(col1And2);
                    for (int rowIndex = 0; rowIndex < Data.NumberOfRows; rowIndex++) {
                        string data = string.Empty;
                        // External setups use the clone's currently selected measurement for every
                        // line.
                        if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(plateClone.CurrentReaderSettings)) {

                            int? selectedExternalMeasurement = GetSelectedExternalMeasurementIndex(plateClone);
                            data = GetSingleRowExternalDataAsString(rowIndex, colFrom, colTo, spectralIndex,
                                                                    timePoint, ValueOrTime.Value,
                                                                    selectedExternalMeasurement);
                        } else {
                            if (!flexMode)
                                data = GetSingleRowDataAsString(rowIndex, colFrom, colTo, spectralIndex, timePoint, ValueOrTime.Value);
                            else
                                data = GetSingleRowFlexDataAsString(rowIndex, colFrom, colTo, spectralIndex, timePoint, ValueOrTime.Value);
                        }
                        plateSectionList.Append(data);
                    }
                    plateSectionList.Append(Environment.NewLine);
                }
                plateSectionList.Append(Environment.NewLine);
            }
        }

        /// <summary>
        /// Writes each in-range well as a measurement-time cell followed by its value cell,
        /// matching the T and plain labels from GenerateFlexDataWellLabels. Wells outside the read
        /// area get two tabs for the same reason. The time is taken for the given time point and
        /// wavelength whatever the selector.
        /// </summary>
        private string GetSingleRowFlexDataAsString(int rowNumber, int colFrom, int colTo, int wavelength, int timePoint, ValueOrTime valueOrTime) {
            StringBuilder plateSectionList = new StringBuilder();
            for (int col = colFrom; col < colTo; col++) {
                if (!WellInsideReadArea(rowNumber, col)) {
                    plateSectionList.Append(TabDelimiter);
                    plateSectionList.Append(TabDelimiter);
                    continue;
                }
                int wellIndex = SerializableDocumentWavelengthData.GetWellIndex(col, rowNumber, Data.NumberOfColumns);
                string result;
                //Time values are transfered here, stuffed into first column of the first reading mode
                switch (valueOrTime) {
                    case ValueOrTime.Value:
                        result = ReasonForNaNConversionUtility.ToString(Data.TimePointData[timePoint].WavelengthsData[wavelength].MeasurementValues[wellIndex]);
                        break;
                    // Any selector other than Value prints the well's ReducedValue.
                    default:
                        result = Data.Wells[wellIndex].ReducedValue;
                        break;
                }
                string time = ReasonForNaNConversionUtility.ToString(Data.TimePointData[timePoint].WavelengthsData[wavelength].MeasurementTime[wellIndex]);
                plateSectionList.Append(time);
                plateSectionList.Append(TabDelimiter);
                plateSectionList.Append(result);
                plateSectionList.Append(TabDelimiter);
            }
            return plateSectionList.ToString();
        }

        /// <summary>
        /// Time-layout export for spectrum reads. Each time point block holds the raw values of
        /// that time point.
        /// </summary>
        internal string ExportSpectrumDataAsTimeFormat(string[] wavelengths, SerializablePlateCloneData plateClone, ExportOption exportOption) {
            StringBuilder plateSectionList = new StringBuilder();
            int timePoints = Data.AvailableTimePoints;
            int wavelengthCount = Data.NumberOfWavelengths;
            const int rowFrom = 0;
            const int colFrom = 0;
            int colTo = Data.NumberOfColumns;
            int rowTo = Data.NumberOfRows;
            if (exportOption.Equals(ExportOption.Raw) || exportOption.Equals(ExportOption.RawAndReduced)) {
                string rowHeading = GenerateRowHeading(ReadType.Spectrum, false);
                plateSectionList.Append(rowHeading);
                plateSectionList.Append(Environment.NewLine);
                // Time point is the outer loop, so each block lists every wavelength of one time
                // point, with a blank line between blocks.
                for (int timePoint = 0; timePoint < timePoints; timePoint++) {
                    for (int spectralIndex = 0; spectralIndex < wavelengthCount; spectralIndex++) {
                        string col1And2 = GetSpectrumColumns1And2(spectralIndex, wavelengths);
                        plateSectionList.Append(col1And2);
                        for (int i = rowFrom; i < rowTo; i++) {
                            string rowData = string.Empty;
                            rowData = GetSingleRowDataAsString(i, colFrom, colTo, spectralIndex, timePoint, ValueOrTime.Value);
                            plateSectionList.Append(rowData);
                        }
                        plateSectionList.Append(Environment.NewLine);
                    }
                    plateSectionList.Append(Environment.NewLine);
                }
            }
            if (exportOption.Equals(ExportOption.Reduced) || exportOption.Equals(ExportOption.RawAndReduced)) {
                AddReducedDataInTimeFormat(plateSectionList, colFrom, colTo, rowFrom, rowTo, plateClone);
            }
            return plateSectionList.ToString();
        }

        /// <summary>
        /// The first header cell depends on read type: Time for non-flex Kinetic, Wavelength for
        /// Spectrum, and empty otherwise. Temperature and the well labels follow, and flex reads
        /// get a time label and a value label per well.
        /// </summary>
        protected string GenerateRowHeading(ReadType readType, bool flexMode) {
            string rowHeading = string.Empty;
            switch (readType) {
                case ReadType.Kinetic:
                    if (!flexMode)
                        rowHeading += ResourceHelper.GetString("Time");
                    rowHeading += TabDelimiter;
                    break;
                case ReadType.Spectrum:
                    rowHeading += ResourceHelper.GetString("Wavelength") + TabDelimiter;
                    break;
                default:
                    rowHeading += TabDelimiter;
                    break;
            }
            rowHeading += ResourceHelper.GetString("Temperature") + TabDelimiter;
            rowHeading += flexMode ? GenerateFlexDataWellLabels() : GenerateWellLabels();
            return rowHeading;
        }

        /// <summary>
        /// Treats the first and last entries of the wells-to-read list as opposite corners of a
        /// rectangle and reports whether the well is inside it, bounds included. For example, a
        /// first entry at row 1, column 1 and a last at row 3, column 4 accept rows 1 to 3 and
        /// columns 1 to 4. Without reader settings, every well is inside.
        /// </summary>
        private bool WellInsideReadArea(int rowIndex, int colIndex) {
            if (CurrentReaderSettings == null)
                return true;
            IList<RowColumnBase> wellList = CurrentReaderSettings.GetWellsToRead();
            RowColumnBase firstWell = wellList[0];
            RowColumnBase lastWell = wellList[wellList.Count - 1];
            return rowIndex >= firstWell.RowIndex && rowIndex <= lastWell.RowIndex && colIndex >= firstWell.ColumnIndex && colIndex <= lastWell.ColumnIndex;
        }

        /// <summary>
        /// One label per well in row-major order: the WellLabelGenerator row name, followed by the
        /// 1-based column number and a tab.
        /// </summary>
        protected string GenerateWellLabels() {
            StringBuilder tempData = new StringBuilder();
            int rows = Data.NumberOfRows;
            for (int rowIndex = 0; rowIndex < rows; rowIndex++) {
                for (int colIndex = 1; colIndex < Data.NumberOfColumns + 1; colIndex++) {
                    tempData.Append(WellLabelGenerator.GetRowName(rowIndex)).Append(colIndex).Append(TabDelimiter);
                }
            }
            return tempData.ToString();
        }

        /// <summary>
        /// Two labels per well: the row name and column with a trailing T for the measurement-time
        /// cell, then the plain label for the value cell.
        /// </summary>
        protected string GenerateFlexDataWellLabels() {
            StringBuilder tempData = new StringBuilder();
            int rows = Data.NumberOfRows;
            for (int rowIndex = 0; rowIndex < rows; rowIndex++) {
                for (int colIndex = 1; colIndex < Data.NumberOfColumns + 1; colIndex++) {
                    string rowName = WellLabelGenerator.GetRowName(rowIndex);
                    tempData.Append(rowName).Append(colIndex).Append("T").Append(TabDelimiter);
                    tempData.Append(rowName).Append(colIndex).Append(TabDelimiter);
                }
            }
            return tempData.ToString();
        }

        /// <summary>
        /// Reduced time-layout heading: two empty cells, then one label per well in row-major
        /// order.
        /// </summary>
        private string GenerateRowHeadingForReducedData() {
            string rowHeading = DoubleDelimiter;
            int rows = Data.NumberOfRows;
            for (int rowIndex = 0; rowIndex < rows; rowIndex++) {
                for (int colIndex = 1; colIndex < Data.NumberOfColumns + 1; colIndex++) {
                    rowHeading += WellLabelGenerator.GetRowName(rowIndex) + colIndex + TabDelimiter;
                }
            }
            return rowHeading;
        }

        /// <summary>
        /// Writes the reduced section in time layout: the heading line, then the reduced cells of
        /// all rows joined on a single line after two empty cells. Data.Wells is swapped for the
        /// clone's wells before reading, as in the plate layout.
        /// </summary>
        private void AddReducedDataInTimeFormat(StringBuilder plateSectionList, int colFrom, int colTo, int rowFrom, int rowTo, SerializablePlateCloneData plateClone) {
            plateSectionList.Append(GenerateRowHeadingForReducedData());
            plateSectionList.Append(Environment.NewLine);
            plateSectionList.Append(DoubleDelimiter);
            Data.Wells = plateClone.Wells;
            for (int row = rowFrom; row < rowTo; row++) {
                string rowData = GetSingleRowDataAsString(row, colFrom, colTo, 0, 0, ValueOrTime.ReducedData);
                // Skipped only when the column range is empty.
                if (string.IsNullOrEmpty(rowData)) {
                    continue;
                }
                plateSectionList.Append(rowData);
            }
            plateSectionList.Append(Environment.NewLine);
        }
    }
}
