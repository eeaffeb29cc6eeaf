/*
 * Reads one tab-separated plate section from an array of text lines. The section starts with a
 * header line beginning "Plate:" and is followed by plate-shaped data blocks that end at a line
 * starting with "~End". ParsePlateDataFromSmpPlateFormat runs the work in order: it copies header
 * fields into raw strings using the field layout for export version 0.3 or 1.3, or for 2.3; it
 * converts and validates those strings; then it parses the data blocks into Measurement arrays
 * according to the read type. Kinetic, endpoint and well-scan blocks go into one time-major
 * collection, and spectrum blocks go into a per-wavelength list. GetImportedMeasurement maps well,
 * scan point, wavelength and time indexes back into those arrays. The export version string, the
 * label flag and the end-of-block flag are static, so all instances share them.
 */
namespace GALRARIX.FileImport.PlateFormat
{
    using GALRARIX.Import.Interfaces;
    using GALRARIX.Import.Interfaces.Utility;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Exported through MEF as ISmpPlateImportData with a non-shared creation policy, so each
    /// import gets its own instance; all parse state below lives in that instance except for the
    /// static members.
    /// </summary>
    [Export(typeof(ISmpPlateImportData))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SmpPlateImporter : ISmpPlateImportData
    {
        /// <summary>
        /// Separator for both header fields and data values; lines are split on it with no quoting
        /// rules.
        /// </summary>
        private const char TAB = '\t';

        //Header Section fields start index
        private const int SectionTypeFieldIndex = 0;
        private const int PlateNameFieldIndex = 1;
        private const int ExportVersionFieldIndex = 2;
        private const int ExportFormatFieldIndex = 3;
        private const int ReadTypeFieldIndex = 4;
        private const int ReadModeFieldIndex = 5;
        /// <summary>
        /// In the 0.3/1.3 layout the data type sits here unless field 7 reads RAW, in which case
        /// ExtractHeaderInfoPre2Point3 takes field 7 and shifts every later index of that layout
        /// right by one.
        /// </summary>
        private const int DataTypeFieldIndex = 6;

        /// <summary>
        /// Kinetic and well-scan settings share indexes 8 to 10 in the older layout; only one group
        /// is read, chosen by the read type.
        /// </summary>
        private const int KineticPointsFieldIndex = 8;
        private const int KineticReadTimeFieldIndex = 9;
        private const int KineticIntervalFieldIndex = 10;

        private const int WellScanPointsFieldIndex = 8;
        private const int WellScanFillPatternFieldIndex = 9;
        private const int WellScanDensityFieldIndex = 10;

        /// <summary>
        /// Spectrum range fields, read only when the read type is Spectrum.
        /// </summary>
        private const int SpectrumStartFieldIndex = 11;
        private const int SpectrumEndFieldIndex = 12;
        private const int SpectrumStepFieldIndex = 13;

        /// <summary>
        /// Fields 14 to 18 are read for every read type in the older layout, each with the RAW
        /// offset added.
        /// </summary>
        private const int NumberOfWavelengthsFieldIndex = 14;
        private const int WavelengthsFieldIndex = 15;
        private const int StartColumnFieldIndex = 16;
        private const int NuberOfColumnsFieldIndex = 17;
        private const int NumberOfWellsFieldIndex = 18;

        /// <summary>
        /// Start row and row count are not read from 19 and 20 directly:
        /// ExtractHeaderInfoPre2Point3 adds 9 for any read mode other than Absorbance, plus the RAW
        /// offset, because fields 19 to 27 then hold the fluorescence settings below.
        /// </summary>
        private const int StartRowFieldIndex = 19;
        private const int NumberOfRowsFieldIndex = 20;
        private const int ExcitationWavelengthsFieldIndex = 19;
        private const int CutoffOptionFieldIndex = 20;
        private const int CutoffFiltersFieldIndex = 21;
        private const int SweepOptionFieldIndex = 22;
        private const int SweepFixedWavelengthFieldIndex = 23;
        private const int ReadsPerWellFieldIndex = 24;
        private const int PmtSettingFieldIndex = 25;
        private const int StartIntegrationTimeFieldIndex = 26;
        private const int EndIntegrationTimeFieldIndex = 27;

        /// <summary>
        /// Indexes for the 2.3 layout, used only by ExtractHeaderInfo2Point3; here the plate
        /// geometry follows right after the data type and no RAW shift applies.
        /// </summary>
        private const int NumberOfWellsFieldIndex_2Point3 = 7;
        private const int StartColumnFieldIndex_2Point3 = 8;
        private const int NuberOfColumnsFieldIndex_2Point3 = 9;
        private const int StartRowFieldIndex_2Point3 = 10;
        private const int NumberOfRowsFieldIndex_2Point3 = 11;
        
        private const int NumberOfWavelengthsFieldIndex_2Point3 = 12;
        private const int WavelengthsFieldIndex_2Point3 = 13;
        private const int SpectrumStartFieldIndex_2Point3 = 14;
        private const int SpectrumEndFieldIndex_2Point3 = 15;
        private const int SpectrumStepFieldIndex_2Point3 = 16;
        private const int ExcitationWavelengthsFieldIndex_2Point3 = 17;
        /// <summary>
        /// A non-blank emission field replaces the wavelengths field at index 13 for read modes
        /// other than Absorbance.
        /// </summary>
        private const int EmissionWavelengthsFieldIndex_2Point3 = 18;
        private const int CutoffFiltersFieldIndex_2Point3 = 19;
        private const int SweepFixedWavelengthFieldIndex_2Point3 = 20;
        private const int SweepOptionFieldIndex_2Point3=21;
        private const int ReadsPerWellFieldIndex_2Point3 = 22;
        private const int PmtSettingFieldIndex_2Point3 = 23;

        /// <summary>
        /// Kinetic and well-scan settings share 24 and 25 again; the 2.3 layout has no field for
        /// the kinetic point count or the well-scan point count, so ParseHeaderStrings derives
        /// both.
        /// </summary>
        private const int KineticReadTimeFieldIndex_2Point3 = 24;
        private const int KineticIntervalFieldIndex_2Point3 = 25;
        private const int WellScanFillPatternFieldIndex_2Point3 = 24;
        private const int WellScanDensityFieldIndex_2Point3 = 25;
        private const int StartIntegrationTimeFieldIndex_2Point3 = 26;
        private const int EndIntegrationTimeFieldIndex_2Point3 = 27;

        /// <summary>
        /// One plate-sized array per spectrum wavelength block, in file order, so index 0 is the
        /// first block; it is created anew on each spectrum parse.
        /// </summary>
        private List<Measurement[]> mValuesForAllSpectralWavelengths;

        /// <summary>
        /// All lines of the source; the header and the data are found by position in it, starting
        /// at the index passed to ParsePlateDataFromSmpPlateFormat.
        /// </summary>
        protected string[] mInputTextLines;

        // Data lines that are true plate-data, begins after header lines.
        // On return this pointer needs to be stored for the multi-chart import.
        private int mLineIndex;

        /// <summary>
        /// Static, so shared by all instances: true when the block's first line is a
        /// Time/Temperature label line, which means every data line carries two leading columns;
        /// reset at the start of each block parse.
        /// </summary>
        private static bool mLabelsFound = false;

        /// <summary>
        /// Raw text of the version header field; its first character decides how many leading
        /// columns the data lines have. Static like mLabelsFound.
        /// </summary>
        private static string ExportVersionString
        {
            get;
            set;
        }

        /// <summary>
        /// Culture for parsing header integers and data values. Only the parameterless constructor
        /// sets it (to the invariant culture); otherwise it stays null until assigned, and a null
        /// provider makes the .NET parse methods use the current culture.
        /// </summary>
        public CultureInfo ConvertCulture { get; set; }

        /// <summary>
        /// Raw header text for the type-specific settings, filled by the Extract methods and
        /// converted by ParseHeaderStrings; fields for read types the header does not use keep
        /// their previous value, null on a new instance.
        /// </summary>
        private string mKineticPointsString;
        private string mKineticReadTimeString;
        private string mKineticIntervalString;

        private string mWellScanPointsString;
        private string mWellScanFillPatternString;
        private string mWellScanDensityString;

        private string mSpectrumStartWavelengthString;
        private string mSpectrumEndWavelengthString;
        private string mSpectrumWavelengthStepString;

        private string mNumberOfWavelengthsString;
        private string mWavelengthsString;
        private string mStartColumnString;
        /// <summary>
        /// Holds the read-area column count, not the plate width; the plate width comes from the
        /// well count.
        /// </summary>
        private string mPlateColumnsString;
        private string mNumberOfWellsString;

        private string mStartRowString;
        private string mPlateRowsString;

        /// <summary>
        /// Fluorescence settings start empty; the 2.3 layout never assigns the cutoff option, so
        /// CutoffOption stays empty for that version.
        /// </summary>
        private string excitationWavelengthsString = string.Empty;
        private string cutOffOptionString = string.Empty;
        private string cutOffFiltersString = string.Empty;
        private string sweepOptionsString = string.Empty;
        private string sweepFixedWavelengthString = string.Empty;
        private string readsPerWellString = string.Empty;
        private string pmtSettingString = string.Empty;
        private string startIntegrationTimeString = string.Empty;
        private string endIntegrationTimeString = string.Empty;

        /// <summary>
        /// Set only at the very end of ParsePlateDataFromSmpPlateFormat; GetImportedMeasurement
        /// refuses to read before that.
        /// </summary>
        protected bool ParseSuccessful
        {
            get;
            private set;
        }

        /// <summary>
        /// Static; set by IsEndOfBlockMarker whenever a checked line starts with ~End and cleared
        /// only by InitializeImportMembers. ParsePlateFormatDataBlock fails unless this is true
        /// after the data loop.
        /// </summary>
        public static bool BlockEndFound
        {
            get;
            private set;
        }

        /// <summary>
        /// AvailableWellPoints contains the to number of scanned points done for EVERY well in each wavelength request.
        /// In other words,  if a measurement was made with 2 wavelengths, and 20 points, the total number of wellPoints
        /// taken for the experiment was 40.
        /// The (AvailableWellPoints / number of WL) is how many points have been saved for EACH WL.
        /// </summary>
        public int AvailableWellPoints
        {
            get;
            private set;
        }

        /// <summary>
        /// Number of spectrum wavelength blocks actually read, as opposed to NumberOfWavelengths,
        /// which is derived from the header range.
        /// </summary>
        public int AvailableSpectralPoints
        {
            get;
            private set;
        }

        /// <summary>
        /// Kept for callers; parsing reads only the lines passed to the constructor.
        /// </summary>
        private readonly string mImportFilePath = string.Empty;
        public string ImportFilePath
        {
            get
            {
                return this.mImportFilePath;
            }
        }

        /// <summary>
        /// True only when an unparseable cell lies inside the header's read area; cells outside
        /// that area may hold NaN without setting it.
        /// </summary>
        public bool DataContainsNaNAndErrors { get; private set; }

        // First header line content
        public string PlateName
        {
            get;
            private set;
        }

        public string ExportFormatString
        {
            get;
            private set;
        }

        // 2nd header line content
        public string ReadModeString
        {
            get;
            private set;
        }

        public string ReadTypeString
        {
            get;
            private set;
        }

        public string DataTypeString
        {
            get;
            private set;
        }

        // For endPoint = number of wells in spectral scan,
        public int NumberOfWavelengths
        {
            get;
            private set;
        }

        /// <summary>
        /// Spectrum range as whole numbers from the header; ParseHeaderStrings derives
        /// NumberOfWavelengths from start, end and step.
        /// </summary>
        public int SpectrumStartWavelength
        {
            get;
            private set;
        }
        public int SpectrumEndWavelength
        {
            get;
            private set;
        }
        public int SpectrumWavelengthStep
        {
            get;
            private set;
        }

        /// <summary>
        /// ParseHeaderStrings replaces these collection objects rather than filling them, so a
        /// reference taken before parsing will not see the new values.
        /// </summary>
        private Collection<double> mWavelengths = new Collection<double>();
        public Collection<double> Wavelengths
        {
            get { return this.mWavelengths; }
        }

        private Collection<double> mExcitationWavelengths = new Collection<double>();
        public Collection<double> ExcitationWavelengths
        {
            get { return this.mExcitationWavelengths; }
        }
        private Collection<double> mFilterWavelengths = new Collection<double>();
        public Collection<double> FilterWavelengths
        {
            get { return this.mFilterWavelengths; }
        }


        /// <summary>
        /// Read area in one-based plate coordinates from the header; PlateRows and PlateColumns
        /// give the full plate size instead.
        /// </summary>
        public int ReadAreaStartColumn
        {
            get;
            private set;
        }
        public int NumberOfReadColumns
        {
            get;
            private set;
        }

        /// <summary>
        /// Well count from the header; it must be a key of the plate-size maps, or PlateRows and
        /// PlateColumns stay 0 and header validation throws.
        /// </summary>
        public int NumberOfWells
        {
            get;
            private set;
        }
        public int ReadAreaStartRow
        {
            get;
            private set;
        }
        public int NumberOfReadRows
        {
            get;
            private set;
        }
        public int PlateColumns
        {
            get;
            private set;
        }
        public int PlateRows
        {
            get;
            private set;
        }


        // For ENDPOINT = number of wells in spectral scan,
        // For KINETIC = number of time points,
        // For spectrum = number of wavelengths,
        public int AvailableTimePoints
        {
            get;
            private set;
        }

        // KINETIC ONLY VALUES
        public int KineticIntervalInSeconds
        {
            get;
            private set;
        }
        /// <summary>
        /// Holds a whole number of seconds even though its type is double; KineticTimePoints is
        /// derived from it and the interval.
        /// </summary>
        public double KineticRunTimeInSeconds
        {
            get;
            private set;
        }
        public int KineticTimePoints
        {
            get;
            private set;
        }

        // WELLSCAN ONLY VALUES
        public int WellScanPoints
        {
            get;
            private set;
        }
        /// <summary>
        /// Raw pattern text; its prefix (Fill, Horizontal, Vertical, Cross or X, in any case) picks
        /// how the scan points are generated.
        /// </summary>
        public string WellScanFillPattern
        {
            get;
            private set;
        }
        /// <summary>
        /// Points per side of the scan grid; must be positive or the header is rejected.
        /// </summary>
        public int WellScanDensity
        {
            get;
            private set;
        }

        /// <summary>
        /// Grid positions of the well-scan points in the order they were generated; the position in
        /// this list is the wellPointIndex used by GetImportedMeasurement and GetXYPosForWellPoint.
        /// </summary>
        private List<XYPair> mScanPoints = new List<XYPair>();

        /// <summary>
        /// Looks up the grid position of a scan point by its index in mScanPoints; an index outside
        /// the list raises the list's ArgumentOutOfRangeException.
        /// </summary>
        public void GetXYPosForWellPoint(int wellPointIndex,
            out int xpos,
            out int ypos)
        {
            xpos = mScanPoints[wellPointIndex].X;
            ypos = mScanPoints[wellPointIndex].Y;
        }

        /// <summary>
        /// Fluorescence settings are filled only when the read mode is not Absorbance; text values
        /// have trailing whitespace trimmed.
        /// </summary>
        public string PmtSetting
        {
            get;
            private set;
        }

        public int IntegrationTimeStart
        {
            get;
            private set;
        }

        /// <summary>
        /// Taken from the reads-per-well header field.
        /// </summary>
        public int FlashesPerRead
        {
            get;
            private set;
        }

        public string SweepOption
        {
            get;
            private set;
        }

        public string CutoffOption
        {
            get;
            private set;
        }

        /// <summary>
        /// Parsed as an integer with the same first-number fallback as the other header numbers.
        /// </summary>
        public int SweepFixedWavelength
        {
            get;
            private set;
        }

        public int IntegrationTimeEnd
        {
            get;
            private set;
        }

        // MULTICHART + MULTICHART_ARRAY SECTION DATA
        // index = [wellXIndex,wellYIndex,WellPointIndex(for WELLSCAN),timepoint, spectralIndex)]

        /// <summary>
        /// This function is similar to GetMeasurement(), but specifically for a WELLSCAN mode, which scans along pt patterns.
        /// </summary>
        /// <param name="wellRowIndex">zero-based row well row index</param>
        /// <param name="wellColumnIndex">zero-based column well column index</param>
        /// <param name="wellPointIndex">Contrasted with wellX,YIndex, this index is used for wellScan points.  A well with a 25 point scan has normal well X/Y indexes and varies the
        /// "wellIndex" value up to 25.  Also allows imager to pick the particular read that it wishes to get (eg pt 13 = x15,y9)</param>
        /// <param name="spectralIndex"> the lambda index of under gather (0 for 1 wavelength)</param>
        /// <param name="timeIndex">the gathered time for this measurement (zero-based index.)</param>
        public Measurement GetImportedMeasurement(int wellRowIndex, int wellColumnIndex, int wellPointIndex, int spectralIndex, int timeIndex)
        {
            // Reading before a successful parse would index empty or stale arrays, so the call is
            // rejected outright.
            if (ParseSuccessful == false)
            {
                throw new ImportException(Properties.Resources.ImportTextFileHadNotBeenSuccessfullyParsed);
            }

            // For example, with 2 wavelengths, timeIndex 3 and spectralIndex 1 the row is 3 * 2 +
            // 1 = 7, and well row 1, column 4 on a 96-well plate gives column 1 * 12 + 4 = 16.
            int measurementRowIndex;
            switch (mReadType)
            {
                case ReadType.Endpoint:
                case ReadType.Kinetic:
                    measurementRowIndex = GetMeasurementRowIndex(spectralIndex, timeIndex);
                    int measurementColumnIndex = GetMeasurementColumnIndex(wellRowIndex, wellColumnIndex);
                    // Indexes past the parsed data return null instead of throwing.
                    if (mTimePointsMeasurements != null && mTimePointsMeasurements.Count > measurementRowIndex && mTimePointsMeasurements[measurementRowIndex].Length > measurementColumnIndex)
                    {
                        return mTimePointsMeasurements[measurementRowIndex][measurementColumnIndex];
                    }
                    return null;
                // Spectrum data are keyed by wavelength block only, so timeIndex and
                // wellPointIndex are ignored; spectralIndex goes straight to the list indexer and
                // must be within the parsed blocks.
                case ReadType.Spectrum:
                    measurementColumnIndex = GetMeasurementColumnIndex(wellRowIndex, wellColumnIndex);
                    if (mValuesForAllSpectralWavelengths[spectralIndex] != null && mValuesForAllSpectralWavelengths[spectralIndex].Length > measurementColumnIndex)
                    {
                        return mValuesForAllSpectralWavelengths[spectralIndex][measurementColumnIndex];
                    }
                    return null;
                // Well-scan blocks were stored like kinetic time points, so the scan point index
                // takes the place of the time index.
                case ReadType.WellScan:
                    measurementRowIndex = GetMeasurementRowIndex(spectralIndex, wellPointIndex);
                    measurementColumnIndex = GetMeasurementColumnIndex(wellRowIndex, wellColumnIndex);
                    if (mTimePointsMeasurements != null && mTimePointsMeasurements.Count > measurementRowIndex && mTimePointsMeasurements[measurementRowIndex].Length > measurementColumnIndex)
                    {
                        return mTimePointsMeasurements[measurementRowIndex][measurementColumnIndex];
                    }

                    return null;
                default:
                    throw new ImportException(Properties.Resources.ImportTextContainsUnsupportedReadTypes);
            }
        }

        /// <summary>
        /// Rows in time-major order. Each parsed block appends NumberOfWavelengths plate arrays, so
        /// row = time * NumberOfWavelengths + wavelength, matching GetMeasurementRowIndex. Used for
        /// Kinetic, Endpoint and WellScan reads and cleared only by InitializeImportMembers.
        /// </summary>
        private Collection<Measurement[]> mTimePointsMeasurements = new Collection<Measurement[]>();

        /// <summary>
        /// Parses one plate section whose header is at plateDataLineIndex and returns the index one
        /// past the last line the data loop reached, so a caller can continue with the next
        /// section. Any header or data problem throws ImportException.
        /// </summary>
        public int ParsePlateDataFromSmpPlateFormat(int plateDataLineIndex)
        {
            // Header parsing reads the line at mLineIndex, so this must be set first.
            this.mLineIndex = plateDataLineIndex;

            // HEADER INFO VALIDATE
            ParseHeaderInformation();

            // Skip Header Line
            this.mLineIndex++;

            // Version 2.3 output may have one blank line between the header and the data; only one
            // is skipped. Text such as "2.30" parses to the same value and also matches.
            if (this._exportVersion.Equals(2.3))
            {
                // check if there's a line of blank
                if (this.mLineIndex < this.mInputTextLines.Length)
                {
                    if (this.mInputTextLines[this.mLineIndex].Trim().Equals(string.Empty))
                    {
                        ++this.mLineIndex;
                    }
                }
            }

            ExportFormat exportFormat = ExportFormat.Unknown;
            // The format field is checked only after the header has been parsed and validated, so
            // header errors take precedence; only PlateFormat, in any case, is accepted.
            if (!Enum.TryParse<ExportFormat>(HeaderField(ExportFormatFieldIndex), true, out exportFormat))
            {
                throw new ImportException(Properties.Resources.ImportTextNotPlateFormat);
            }

            switch (exportFormat)
            {
                case ExportFormat.PlateFormat:
                    ParsePlateFormatDataBlock();
                    break;
                default:
                    throw new ImportException(Properties.Resources.ImportTextNotPlateFormat);
            }

            // Successfully extracted and validated Data
            ParseSuccessful = true;
            // After the block parsers this is one past the ~End line, or past the end of the input
            // if the lines ran out.
            return this.mLineIndex;
        }

        private void ParsePlateFormatDataBlock()
        {
            // Reset for each block, because the flag is static and would otherwise carry over from
            // an earlier block.
            mLabelsFound = false;
            if (mLineIndex < mInputTextLines.Length)
            {
                // A label row starts with Time (any case) or contains Temperature
                // (case-sensitive); if present, it is skipped and every data line is taken to
                // carry two leading columns.
                if (mInputTextLines[mLineIndex].StartsWith("Time", StringComparison.OrdinalIgnoreCase) || mInputTextLines[mLineIndex].Contains("Temperature"))
                {
                    mLabelsFound = true;
                    mLineIndex++;
                }
            }
            switch (mReadType)
            {
                case ReadType.Kinetic:
                    int availableTimePoints;
                    ValidateTextInputAndParsePlateFormatKineticData(mInputTextLines, mLineIndex, out availableTimePoints);
                    AvailableTimePoints = availableTimePoints;
                    break;
                case ReadType.Endpoint:
                    // Endpoint reads have no interval, so every block gets time 0 unless its first
                    // line carries a parseable time stamp.
                    KineticIntervalInSeconds = 0;
                    ValidateTextInputAndParsePlateFormatKineticData(mInputTextLines, mLineIndex, out availableTimePoints);
                    AvailableTimePoints = availableTimePoints;
                    break;
                case ReadType.Spectrum:
                    int wavelengthPoints;
                    ValidateTextInputAndParsePlateFormatSpectrumData(mInputTextLines, mLineIndex, out wavelengthPoints);
                    AvailableSpectralPoints = wavelengthPoints;
                    break;
                // Well scans reuse the kinetic parser: each block is one scan point, and the count
                // lands in AvailableWellPoints.
                case ReadType.WellScan:
                    int availableScanPoints;
                    ValidateTextInputAndParsePlateFormatKineticData(mInputTextLines, mLineIndex, out availableScanPoints);
                    AvailableWellPoints = availableScanPoints;
                    break;
                default:
                    throw new ImportException(Properties.Resources.ImportTextContainsUnsupportedReadTypes);
            }
            // A block that runs out of lines without a ~End marker leaves this false, and the
            // section is rejected.
            if (BlockEndFound == false)
            {
                throw new ImportException(Properties.Resources.MissingStartOrEndOfBlock);
            }

        }

        /// <summary>
        /// Reads plate grids one after another until ~End, each grid being one wavelength of the
        /// spectrum, stores them in mValuesForAllSpectralWavelengths and leaves mLineIndex one past
        /// the line where the loop stopped.
        /// </summary>
        private void ValidateTextInputAndParsePlateFormatSpectrumData(string[] dataLines,
            int startLine, out int numWavelengthPoints)
        {
            numWavelengthPoints = 0;
            // Version 1.x lines, and lines following a label row, have two columns before the well
            // values, the first read as a time stamp; otherwise there is one.
            int columnsBeforeData = ((ExportVersionString.Substring(0, 1) == "1") || mLabelsFound == true)
               ? 2 : 1;
            // Each spectrum row holds one wavelength, so a row needs one value per plate column
            // after the leading columns.
            int expectedNumberOfDatavaluesInLine = PlateColumns + columnsBeforeData;

            int currentLine = startLine;
            mValuesForAllSpectralWavelengths = new List<Measurement[]>();
            while (currentLine < dataLines.Length)
            {
                // Might hit end of valid block
                if (IsEndOfBlockMarker(dataLines[currentLine]))
                {
                    break;
                }
                // A fresh list for each block; the parse call adds one plate array per wavelength
                // in the row, which is always one here.
                var wavelengthValues = new List<Measurement[]>();
                int newCurrentLine;
                // Time 0 is passed because spectrum blocks have no time axis; a parsed time stamp
                // still overrides it.
                if (VerifyFormatAndParseValuesForOnePlateFormatTimePoint(
                    dataLines,
                    currentLine,
                    0,
                    ref wavelengthValues,
                    out newCurrentLine,
                    1,
                    expectedNumberOfDatavaluesInLine,
                    columnsBeforeData) == true)
                {
                    // An empty result would need PlateRows to be 0, which header validation
                    // already rejects.
                    if (wavelengthValues.Any())
                    {
                        foreach (Measurement[] iwavelengthValues in wavelengthValues)
                        {
                            mValuesForAllSpectralWavelengths.Add(iwavelengthValues);
                        }
                        numWavelengthPoints++;
                    }

                }
                else
                {
                    // Any malformed block aborts the whole import; no partial result is kept.
                    throw new ImportException(Properties.Resources.ImportTextContainsTimePointDataError);
                }
                // Skips at most one blank line between blocks; a second blank line reaches the
                // next pass, fails to parse as plate data and throws.
                currentLine = SkipBlankLines(dataLines, newCurrentLine, 1);
            }

            this.mLineIndex = currentLine + 1;
        }

        /// <summary>
        /// Reads consecutive plate blocks until ~End. Each block is one time point (or one
        /// well-scan point) whose lines hold NumberOfWavelengths grids side by side, and each block
        /// is appended to mTimePointsMeasurements.
        /// </summary>
        private void ValidateTextInputAndParsePlateFormatKineticData(string[] dataLines,
            int startLine, out int numberOfTimePoints)
        {
            numberOfTimePoints = 0;
            int columnsBeforeData = ((ExportVersionString.Substring(0, 1) == "1") || mLabelsFound == true)
               ? 2 : 1;
            // For example, a 96-well plate (12 columns) read at 2 wavelengths with two leading
            // columns needs at least 12 * 2 + 2 = 26 fields per line.
            int expectedNumberOfDatavaluesInLine = PlateColumns * NumberOfWavelengths + columnsBeforeData;

            int currentLine = startLine;
            while (currentLine < dataLines.Length)
            {
                // Might hit end of valid block
                if (IsEndOfBlockMarker(dataLines[currentLine]))
                {
                    break;
                }
                // Fallback time for the block when no time stamp parses: the block number times
                // the header interval, so block index 3 at a 30 s interval gets 90 s.
                var currentTime = numberOfTimePoints * KineticIntervalInSeconds;
                var wavelengthValues = new List<Measurement[]>();
                int newCurrentLine;
                if (VerifyFormatAndParseValuesForOnePlateFormatTimePoint(
                    dataLines,
                    currentLine,
                    currentTime,
                    ref wavelengthValues,
                    out newCurrentLine,
                    NumberOfWavelengths,
                    expectedNumberOfDatavaluesInLine,
                    columnsBeforeData) == true)
                {
                    if (wavelengthValues.Any())
                    {
                        foreach (Measurement[] iwavelengthValues in wavelengthValues)
                        {
                            mTimePointsMeasurements.Add(iwavelengthValues);
                        }
                        // Counts blocks, not arrays: one block adds NumberOfWavelengths arrays but
                        // only one time point.
                        numberOfTimePoints++;
                    }

                }
                else
                {
                    throw new ImportException(Properties.Resources.ImportTextContainsTimePointDataError);
                }
                // Same single blank-line allowance as in the spectrum parser.
                currentLine = SkipBlankLines(dataLines, newCurrentLine, 1);
            }

            this.mLineIndex = currentLine + 1;
        }

        /// <summary>
        /// Flattens a zero-based well position row by row over the full plate width; row 2, column
        /// 5 of a 384-well plate (24 columns) is 2 * 24 + 5 = 53.
        /// </summary>
        private int GetMeasurementColumnIndex(int wellRowIndex, int wellColumnIndex)
        {
            return wellRowIndex * PlateColumns + wellColumnIndex;
        }

        /// <summary>
        /// Matches the storage order of mTimePointsMeasurements: time-major, wavelength-minor.
        /// </summary>
        private int GetMeasurementRowIndex(int spectralIndex, int timeIndex)
        {
            return timeIndex * NumberOfWavelengths + spectralIndex;
        }

        /// <summary>
        /// Splits the text on every run of non-digit characters and parses each piece, so "485/535"
        /// and "485 535" both give 485 and 535. Blank input gives an empty collection; a piece that
        /// fails to parse throws an ImportException with no message, which ParseHeaderStrings
        /// replaces with its header error.
        /// </summary>
        private static Collection<double> ConvertStringToWavelengths(string wavelengthsString, IFormatProvider culture)
        {
            var Rvalue = new Collection<double>();

            if ((string.IsNullOrEmpty(wavelengthsString)) || string.IsNullOrEmpty(wavelengthsString.Trim()))
            {
                return Rvalue;
            }

            string[] laserWavelengths = Regex.Split(wavelengthsString.Trim(), "\\D+", RegexOptions.IgnorePatternWhitespace);
            foreach (var l in laserWavelengths)
            {
                // Empty pieces appear when the text starts or ends with a non-digit, and they are
                // skipped.
                if (!string.IsNullOrEmpty(l.TrimEnd(Array.Empty<char>())))
                {
                    double result = 0;
                    if (double.TryParse(l, NumberStyles.Any, culture, out result))
                    {
                        Rvalue.Add(result);
                    }
                    else
                    {
                        throw new ImportException(string.Empty);
                    }
                }
            }

            return Rvalue;
        }

        /// <summary>
        /// Set from the read-type field by the Extract methods; drives both header conversion and
        /// the choice of data block parser.
        /// </summary>
        private ReadType mReadType;

        /// <summary>
        /// Prepares to parse lines already read from importFilePath and resets the parse state,
        /// including the static flags; ConvertCulture is not set here.
        /// </summary>
        public SmpPlateImporter(string importFilePath, string[] inputTextLines)
        {
            this.mImportFilePath = importFilePath;
            this.mInputTextLines = inputTextLines;

            // Initialize all import class members
            InitializeImportMembers();
        }
        /// <summary>
        /// Sets the invariant culture but no input lines, so mInputTextLines stays null and the
        /// other members keep their field initializer values.
        /// </summary>
        public SmpPlateImporter()
        {
            this.ConvertCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Parses one block of PlateRows lines (two lines per row in fluorescence polarization
        /// mode) starting at currentLine and writes each cell to wavelengthValues[wavelength][row *
        /// PlateColumns + column]. Returns false if a needed line is missing or too short;
        /// newCurrentLine reports where parsing moved to.
        /// </summary>
        private bool VerifyFormatAndParseValuesForOnePlateFormatTimePoint(IList<string> dataLines,
            int currentLine,
            double time,
            ref List<Measurement[]> wavelengthValues,
            out int newCurrentLine,
            int numberOfWavelengthsInRow,
            int expectedNumberOfDatavaluesInLine,
            int columnsBeforeData)
        {
            bool wasSuccess = true;
            bool fluorPolarizationWasSuccess = true;
            newCurrentLine = currentLine;
            bool stringIsTimespan = false;
            double timeParsed = 0;

            string[] valuesInLineWithTimeStamp;

            // With two leading columns, the block's first line carries a time stamp in its first
            // field; if it parses, it replaces the passed-in time for every cell of the block.
            if (columnsBeforeData == 2)
            {
                if (newCurrentLine < dataLines.Count && TryParseOneLineOfPlateFormatValues(dataLines[newCurrentLine],
                    out valuesInLineWithTimeStamp, expectedNumberOfDatavaluesInLine))
                {
                    TimeSpan ts;
                    // A value with three colon-separated parts is parsed as it stands; otherwise
                    // "00:" is prefixed so that minutes:seconds works, e.g. "02:30" becomes
                    // "00:02:30", 150 seconds. No culture is passed, so the current culture
                    // applies.
                    stringIsTimespan = TimeSpan.TryParse(valuesInLineWithTimeStamp.Length > 1 ?
                        valuesInLineWithTimeStamp[0].Split(':').Length == 3 ? valuesInLineWithTimeStamp[0] :
                        ("00:" + valuesInLineWithTimeStamp[0]) : string.Empty, out ts);
                    if (stringIsTimespan)
                    {
                        timeParsed =
                            ts.TotalSeconds;
                    }
                }


            }
            if (!stringIsTimespan)
            {
                timeParsed = time;
            }

            // Each pass consumes one plate row: one line, or in polarization mode that line and
            // the next one, whose values go into ValueB.
            for (int rowIndex = 0; rowIndex < PlateRows; rowIndex++)
            {
                if (newCurrentLine >= dataLines.Count)
                {
                    return false;
                }
                string[] valuesInLine;
                // On a bad row outside polarization mode, newCurrentLine moves to where the block
                // would end; failing at row 3 of 8, at line start + 3, moves it to start + 8.
                if (!TryParseOneLineOfPlateFormatValues(dataLines[newCurrentLine], out valuesInLine,
                    expectedNumberOfDatavaluesInLine))
                {
                    if (ReadModeString.Equals("FluorescencePolarization",
                        StringComparison.OrdinalIgnoreCase))
                    {
                        newCurrentLine += (PlateRows * 2) - rowIndex;
                    }
                    else
                    {
                        newCurrentLine += PlateRows - rowIndex;
                    }
                    wasSuccess = false;
                    break;
                }
                string[] valuesInPolarizationLine = new string[0];
                // In polarization mode the following line must also parse with at least the
                // expected number of fields.
                if (ReadModeString.Equals("FluorescencePolarization",
                    StringComparison.OrdinalIgnoreCase) && !TryParseOneLineOfPlateFormatValues(dataLines[newCurrentLine + 1],
                    out valuesInPolarizationLine,
                    expectedNumberOfDatavaluesInLine))
                {
                    newCurrentLine += (PlateRows * 2) - rowIndex;
                    fluorPolarizationWasSuccess = false;
                    break;
                }
                // Wavelength grids sit side by side in each line, each taking PlateColumns values
                // plus one separator column.
                for (int wavelengthIndex = 0; wavelengthIndex < numberOfWavelengthsInRow; ++wavelengthIndex)
                {
                    if (wavelengthIndex >= wavelengthValues.Count)
                    {
                        // Each wavelength gets one full-plate array, sized PlateColumns *
                        // PlateRows, on first use.
                        wavelengthValues.Add(new Measurement[PlateColumns * PlateRows]);
                    }
                    int wlOffsetColumn = wavelengthIndex * (PlateColumns + 1);
                    for (int columnIndex = 0; columnIndex < PlateColumns; ++columnIndex)
                    {

                        // With 12 columns and two leading columns, wavelength 0 reads fields 2 to
                        // 13 and wavelength 1 reads fields 15 to 26.
                        int valueIndex = columnsBeforeData + wlOffsetColumn + columnIndex;
                        Measurement dataValue = ConvertStringToMeasurement(valuesInLine[valueIndex].Trim(), ConvertCulture);
                        // Null here means the text did not parse; an empty cell instead returns a
                        // Measurement from the parameterless constructor.
                        if (dataValue == null || double.IsNaN(dataValue.Value))
                        {
                            // Data region contains NaN. Cell(s) outside read-area may not have data
                            if (IsWellInReadArea(rowIndex, columnIndex))
                            {
                                DataContainsNaNAndErrors = true;
                            }

                            // A null becomes a NaN measurement so that every plate position holds
                            // an object.
                            if (dataValue == null)
                            {
                                dataValue = new Measurement() { Value = double.NaN };
                            }
                        }
                        dataValue.Time = timeParsed;
                        if (ReadModeString.Equals("FluorescencePolarization", StringComparison.OrdinalIgnoreCase))
                        {
                            Measurement secondValue = ConvertStringToMeasurement(valuesInPolarizationLine[valueIndex].Trim(), ConvertCulture);
                            if (secondValue == null || double.IsNaN(secondValue.Value))
                            {

                                // Data region contains NaN. Cell(s) outside read-area may not have data
                                if (IsWellInReadArea(rowIndex, columnIndex))
                                {
                                    DataContainsNaNAndErrors = true;
                                }

                                if (secondValue == null)
                                {
                                    secondValue = new Measurement() { Value = double.NaN };
                                }
                            }
                            // The polarization line's value at the same field position becomes
                            // ValueB of the first line's measurement; only its Value is kept.
                            dataValue.ValueB = secondValue.Value;
                        }
                        dataValue.Time = timeParsed;
                        int offset = GetMeasurementColumnIndex(rowIndex, columnIndex);
                        wavelengthValues[wavelengthIndex][offset] = dataValue;
                    }
                }

                newCurrentLine++;
                if (ReadModeString.Equals("FluorescencePolarization",
                    StringComparison.OrdinalIgnoreCase))
                {
                    // Polarization mode also steps past the second line of the row.
                    newCurrentLine++;
                }
            }

            // Combines both flags without short-circuiting; the callers throw on false.
            return (wasSuccess & fluorPolarizationWasSuccess);
        }

        private static bool IsDataLineValid(int expectedvaluesInLine, string[] valuesInLine)
        {
            int expectedLength = expectedvaluesInLine;
            // A line may carry extra trailing fields; only a shortfall is rejected.
            return (valuesInLine.Length >= expectedLength);
        }

        private bool IsWellInReadArea(int rowIndex, int columnIndex)
        {
            // Converts zero-based indexes to one-based and checks them against the half-open range
            // from start to start + count; start column 3 with 4 columns accepts one-based columns
            // 3 to 6, which are zero-based 2 to 5.
            return (rowIndex + 1 >= ReadAreaStartRow && rowIndex + 1 < (ReadAreaStartRow + NumberOfReadRows) &&
                columnIndex + 1 >= ReadAreaStartColumn && columnIndex + 1 < (ReadAreaStartColumn + NumberOfReadColumns));
        }

        /// <summary>
        /// Check if the line of string contains valid number of valid Plate Format data
        /// </summary>
        /// <param name="lineString">Line to be check</param>
        /// <param name="valuesInLine">All white-space delimited values in line</param>
        /// <param name="expectedvaluesInLine">Valid if line contains values more than this number</param>
        /// <returns>true if no of data in line is more than expectedvaluesInLine
        /// and also setting ExportedEndOfBlock if End of block encountered</returns>
        private static bool TryParseOneLineOfPlateFormatValues(string lineString,
            out string[] valuesInLine,
            int expectedvaluesInLine)
        {
            // An end-marker line counts as a failed parse and also sets BlockEndFound as a side
            // effect.
            if (IsEndOfBlockMarker(lineString))
            {
                valuesInLine = new string[0];
                return false;
            }

            // Only CR and LF are trimmed, so trailing tabs still produce empty fields that count
            // toward the expected total.
            valuesInLine = lineString.TrimEnd('\r', '\n').Split(TAB);
            return IsDataLineValid(expectedvaluesInLine, valuesInLine);
        }

        private void ParseHeaderInformation()
        {
            // Extraction must run first, because it sets mReadType and the raw strings that
            // ParseHeaderStrings converts.
            ExtractHeaderStrings();
            ParseHeaderStrings();
        }

        private void ExtractHeaderStrings()
        {
            mHeaderFields = GetHeaderFields(this.mInputTextLines, this.mLineIndex);
            // At least three fields and a first field equal to "Plate:", ignoring case, are
            // required before any layout is chosen.
            if (mHeaderFields.Length < 3)
            {
                throw new ImportException(Properties.Resources.ImportTextContainsPlateHeaderInformationError);
            }

            if (false == HeaderField(SectionTypeFieldIndex).Equals("Plate:", StringComparison.CurrentCultureIgnoreCase))
            {
                throw new ImportException(Properties.Resources.ImportSupportsOnlyPlateSections);
            }

            // Fields 0 to 5 sit in the same place in every version.
            PlateName = HeaderField(PlateNameFieldIndex).Trim();

            ExportVersionString = HeaderField(ExportVersionFieldIndex);
            ExportFormatString = HeaderField(ExportFormatFieldIndex);

            // Spaces are removed so that, for example, "Well Scan" matches the WellScan read type
            // and read modes compare without regard to spacing.
            ReadTypeString = HeaderField(ReadTypeFieldIndex).Replace(" ", string.Empty);
            ReadModeString = HeaderField(ReadModeFieldIndex).Replace(" ", string.Empty);

            // Both spellings of the polarization mode become the single value that the data parser
            // checks.
            if (ReadModeString.Equals("FluorPolarization",
                StringComparison.OrdinalIgnoreCase) || ReadModeString.Equals("FluorescencePolarization",
                StringComparison.OrdinalIgnoreCase))
            {
                ReadModeString = "FluorescencePolarization";
            }

            // This uses the invariant culture, and only exact matches to 0.3, 1.3 or 2.3 pick a
            // layout. For any other version no type-specific fields are read, and mReadType keeps
            // whatever value it had before.
            if (double.TryParse(ExportVersionString, NumberStyles.Float, CultureInfo.InvariantCulture, out _exportVersion))
            {
                if (_exportVersion.Equals(1.3) || _exportVersion.Equals(0.3))
                {
                    // The 0.3/1.3 layout needs at least 21 fields before any index is read; later
                    // fields that are missing read as empty.
                    if (mHeaderFields.Length < 21)
                        throw new ImportException(Properties.Resources.ImportTextContainsPlateHeaderInformationError);
                    ExtractHeaderInfoPre2Point3();
                }
                else if (_exportVersion.Equals(2.3))
                {
                    // The 2.3 layout has no minimum field count; absent fields read as empty and
                    // are caught by the checks in ParseHeaderStrings.
                    ExtractHeaderInfo2Point3();
                }
            }
        }


        /// <summary>
        /// Converts the raw strings into numbers, derives plate size and wavelength and point
        /// counts, and validates them. NumberOfWavelengths, WellScanPoints and KineticTimePoints
        /// start at 1, so an absent field leaves one wavelength or one point.
        /// </summary>
        private void ParseHeaderStrings()
        {
            NumberOfWavelengths = 1;
            WellScanPoints = 1;
            KineticTimePoints = 1;

            try
            {
                int result;
                // Parse numbers from all string values
                if (ParseStringToInteger(this.mNumberOfWavelengthsString, ConvertCulture, out result))
                {
                    NumberOfWavelengths = result;
                }
                // Each read type converts only its own fields; other values go straight to the
                // common conversions after the switch.
                switch (mReadType)
                {
                    case ReadType.Kinetic:
                        if (ParseStringToInteger(mKineticPointsString, ConvertCulture, out result))
                        {
                            KineticTimePoints = result;
                        }

                        if (ParseStringToInteger(mKineticReadTimeString, ConvertCulture, out result))
                        {
                            KineticRunTimeInSeconds = result;
                        }

                        if (ParseStringToInteger(mKineticIntervalString, ConvertCulture, out result))
                        {
                            KineticIntervalInSeconds = result;
                        }

                        // Verify that the above kinetic values are valid integer values as we
                        // did not use this values earlier in this Case, I am assuming based on design that
                        // a well-formed header shall have valid time-points, interval to allow for parsing
                        // data models.
                        if (KineticIntervalInSeconds <= 0 || KineticRunTimeInSeconds <= 0)
                        {
                            throw new ImportException(Properties.Resources.ImportTextContainsPlateHeaderInformationError);
                        }
                        else
                        {
                            // For example, a 600 s run at a 60 s interval gives 600 / 60 + 1 = 11
                            // points; the cast truncates, so a 650 s run also gives 11.
                            KineticTimePoints = (int)(KineticRunTimeInSeconds / KineticIntervalInSeconds) + 1;
                        }

                        mWavelengths = ConvertStringToWavelengths(this.mWavelengthsString, ConvertCulture);
                        break;
                    case ReadType.Endpoint:
                        mWavelengths = ConvertStringToWavelengths(this.mWavelengthsString, ConvertCulture);
                        break;
                    case ReadType.Spectrum:
                        if (ParseStringToInteger(mSpectrumStartWavelengthString, ConvertCulture, out result))
                        {
                            SpectrumStartWavelength = result;
                        }

                        if (ParseStringToInteger(mSpectrumEndWavelengthString, ConvertCulture, out result))
                        {
                            SpectrumEndWavelength = result;
                        }

                        if (ParseStringToInteger(mSpectrumWavelengthStepString, ConvertCulture, out result))
                        {
                            SpectrumWavelengthStep = result;
                        }

                        // Verify that the above Spectrum values are valid integer values
                        if (SpectrumStartWavelength <= 0 ||
                            SpectrumEndWavelength <= 0 ||
                            SpectrumEndWavelength < SpectrumStartWavelength ||
                            SpectrumWavelengthStep <= 0)
                        {
                            throw new ImportException(Properties.Resources.ImportTextContainsPlateHeaderInformationError);
                        }
                        else
                        {
                            // Replaces any wavelength count from the header: a range of 400 to 700
                            // in steps of 10 gives (700 - 400) / 10 + 1 = 31 wavelengths, and
                            // integer division drops any remainder of the range.
                            NumberOfWavelengths = ((SpectrumEndWavelength - SpectrumStartWavelength) / SpectrumWavelengthStep) + 1;
                        }
                        break;
                    case ReadType.WellScan:
                        if (ParseStringToInteger(mWellScanPointsString, ConvertCulture, out result))
                        {
                            WellScanPoints = result;
                        }
                        WellScanFillPattern = mWellScanFillPatternString;

                        if (ParseStringToInteger(mWellScanDensityString, ConvertCulture, out result))
                        {
                            WellScanDensity = result;
                        }
                        // Scan points are rebuilt from the pattern prefix; an unrecognized pattern
                        // leaves the list empty, and WellScanPoints becomes 0.
                        mScanPoints = new List<XYPair>();
                        // Verify that the above WellScan values are valid integer values
                        if (WellScanFillPattern.StartsWith("Fill", StringComparison.OrdinalIgnoreCase))
                        {
                            FillPointArrayIndicesForFillPattern();
                        }
                        else if (WellScanFillPattern.StartsWith("Horizontal", StringComparison.OrdinalIgnoreCase))
                        {
                            FillPointArrayIndicesForHorizontalLinePattern();
                        }
                        else if (WellScanFillPattern.StartsWith("Vertical", StringComparison.OrdinalIgnoreCase))
                        {
                            FillPointArrayIndicesForVerticalLinePattern();
                        }
                        else if ((WellScanFillPattern.StartsWith("Cross", StringComparison.OrdinalIgnoreCase))
                           || (WellScanFillPattern.StartsWith("X", StringComparison.OrdinalIgnoreCase)))
                        {
                            FillPointArrayIndicesForCrossPattern();
                        }
                        // The header's point count is replaced by the number of points the pattern
                        // produced.
                        WellScanPoints = mScanPoints.Count;

                        mWavelengths = ConvertStringToWavelengths(mWavelengthsString, ConvertCulture);
                        // Checked after the points are built; with a non-positive density the
                        // pattern loops add nothing before this throws.
                        if (WellScanDensity <= 0 || string.IsNullOrEmpty(WellScanFillPattern))
                        {
                            throw new ImportException(Properties.Resources.ImportTextContainsPlateHeaderInformationError);
                        }
                        break;
                    default:
                        // do nothing; done elsewhere after switch block
                        break;
                }

                if (ParseStringToInteger(this.mStartColumnString, ConvertCulture, out result))
                {
                    ReadAreaStartColumn = result;
                }

                // The columns field is the read-area width, not the plate width.
                if (ParseStringToInteger(mPlateColumnsString, ConvertCulture, out result))
                {
                    NumberOfReadColumns = result;
                }

                if (ParseStringToInteger(mNumberOfWellsString, ConvertCulture, out result))
                {
                    NumberOfWells = result;
                }

                if (ParseStringToInteger(this.mStartRowString, ConvertCulture, out result))
                {
                    ReadAreaStartRow = result;
                }

                if (ParseStringToInteger(this.mPlateRowsString, ConvertCulture, out result))
                {
                    NumberOfReadRows = result;
                }

                // Plate dimensions come only from the well count, e.g. 384 wells gives 16 rows and
                // 24 columns; an unknown count gives 0 and fails validation below.
                PlateRows = _plateSizeRowsMap.ContainsKey(NumberOfWells) ? _plateSizeRowsMap[NumberOfWells] : 0;

                PlateColumns = _plateSizeColumnsMap.ContainsKey(NumberOfWells) ? _plateSizeColumnsMap[NumberOfWells] : 0;

                if (!ReadModeString.Equals("Absorbance", StringComparison.OrdinalIgnoreCase))
                {
                    // Excitation and cutoff lists always use the invariant culture, unlike the
                    // other header numbers.
                    mExcitationWavelengths = ConvertStringToWavelengths(excitationWavelengthsString, CultureInfo.InvariantCulture);
                    mFilterWavelengths = ConvertStringToWavelengths(cutOffFiltersString, CultureInfo.InvariantCulture);
                    CutoffOption = cutOffOptionString.TrimEnd(Array.Empty<char>());
                    SweepOption = sweepOptionsString.TrimEnd(Array.Empty<char>());
                    PmtSetting = pmtSettingString.TrimEnd(Array.Empty<char>());

                    if (ParseStringToInteger(sweepFixedWavelengthString, ConvertCulture, out result))
                    {
                        SweepFixedWavelength = result;
                    }
                    if (ParseStringToInteger(readsPerWellString, ConvertCulture, out result))
                    {
                        FlashesPerRead = result;
                    }
                    if (ParseStringToInteger(startIntegrationTimeString, ConvertCulture, out result))
                    {
                        IntegrationTimeStart = result;
                    }
                    if (ParseStringToInteger(endIntegrationTimeString, ConvertCulture, out result))
                    {
                        IntegrationTimeEnd = result;
                    }
                }
            }
            catch (ImportException)
            {
                // Any ImportException from the conversions, including the empty-message one from
                // ConvertStringToWavelengths, is rethrown with the header error message.
                throw new ImportException(Properties.Resources.ImportTextContainsPlateHeaderInformationError);
            }
            if (NumberOfWavelengths <= 0 || PlateRows <= 0 || PlateColumns <= 0 || ReadAreaStartRow <= 0 ||
                ReadAreaStartColumn <= 0 || NumberOfReadRows <= 0 || NumberOfReadColumns <= 0)
            {
                throw new ImportException(Properties.Resources.ImportTextContainsPlateHeaderInformationError);
            }

            // The read area must fit on the plate: on a 96-well plate (8 rows), start row 2 with 8
            // rows ends at row 9 and is rejected.
            if ((ReadAreaStartRow + NumberOfReadRows - 1 > PlateRows)
               || (ReadAreaStartColumn + NumberOfReadColumns - 1 > PlateColumns))
            {
                throw new ImportException(Properties.Resources.ReadAreaInHeaderIsIncorrectForPlateDimensions);
            }
        }

        /// <summary>
        /// Map a well count to the plate's column and row counts; the two maps share keys, and only
        /// these seven plate sizes are accepted.
        /// </summary>
        private readonly Dictionary<int, int> _plateSizeColumnsMap = new Dictionary<int, int>
        { { 1536,48},{96,12},{384,24},{48,8},{24,6},{12,4},{ 6,3 }};
        private readonly Dictionary<int, int> _plateSizeRowsMap = new Dictionary<int, int>
        { { 1536,32},{96,8},{384,16},{48,6},{24,4},{12,3},{ 6,2 }};

        /// <summary>
        /// Copies raw header strings for export versions 0.3 and 1.3. Type-specific fields move
        /// right by one when field 7 is RAW, and the start row and row count move another 9 places
        /// for modes other than Absorbance.
        /// </summary>
        private void ExtractHeaderInfoPre2Point3()
        {
            // Using a column Index Offset. In case of Absorbance read-mode there is no
            // RAW/Ratio header field. So assume the field is at a -1 at absorbance. This offset
            // is added to all index fields that are after the raw/ratio field. but not the
            // ones before the Raw/Ratio field.
            int columnIndexOffset = 0;
            if (HeaderField(DataTypeFieldIndex + 1).Equals("RAW", StringComparison.OrdinalIgnoreCase))
            {
                columnIndexOffset = 1;
            }
            // With RAW present, DataTypeString is the RAW field itself.
            DataTypeString = HeaderField(DataTypeFieldIndex + columnIndexOffset);

            mReadType = ReadType.Unknown;
            // Parse the enumeration value
            if (!Enum.TryParse<ReadType>(ReadTypeString, true, out mReadType))
            {
                throw new ImportException(Properties.Resources.ImportTextContainsUnsupportedReadTypes);
            }


            switch (mReadType)
            {
                case ReadType.Kinetic:
                    mKineticPointsString = HeaderField(KineticPointsFieldIndex + columnIndexOffset);
                    mKineticReadTimeString = HeaderField(KineticReadTimeFieldIndex + columnIndexOffset);
                    mKineticIntervalString = HeaderField(KineticIntervalFieldIndex + columnIndexOffset);
                    break;
                case ReadType.Spectrum:
                    mSpectrumStartWavelengthString = HeaderField(SpectrumStartFieldIndex + columnIndexOffset);
                    mSpectrumEndWavelengthString = HeaderField(SpectrumEndFieldIndex + columnIndexOffset);
                    mSpectrumWavelengthStepString = HeaderField(SpectrumStepFieldIndex + columnIndexOffset);
                    break;
                case ReadType.WellScan:
                    mWellScanPointsString = HeaderField(WellScanPointsFieldIndex + columnIndexOffset);
                    mWellScanFillPatternString = HeaderField(WellScanFillPatternFieldIndex + columnIndexOffset);
                    mWellScanDensityString = HeaderField(WellScanDensityFieldIndex + columnIndexOffset);
                    break;
                case ReadType.Endpoint:
                    // don't parse anything extra for ENDPOINT
                    break;
                default:
                    throw new ImportException(Properties.Resources.ImportTextContainsUnsupportedReadTypes);
            }

            // These five fields are read for every read type and carry the RAW offset.
            mNumberOfWavelengthsString = HeaderField(NumberOfWavelengthsFieldIndex + columnIndexOffset);
            mWavelengthsString = HeaderField(WavelengthsFieldIndex + columnIndexOffset);
            mStartColumnString = HeaderField(StartColumnFieldIndex + columnIndexOffset);
            mPlateColumnsString = HeaderField(NuberOfColumnsFieldIndex + columnIndexOffset);
            mNumberOfWellsString = HeaderField(NumberOfWellsFieldIndex + columnIndexOffset);

            // The nine fluorescence settings occupy fields 19 to 27 plus the RAW offset and are
            // read only for modes other than Absorbance.
            if (!ReadModeString.Equals("Absorbance", StringComparison.OrdinalIgnoreCase))
            {
                excitationWavelengthsString = HeaderField(ExcitationWavelengthsFieldIndex + columnIndexOffset);
                cutOffOptionString = HeaderField(CutoffOptionFieldIndex + columnIndexOffset);
                cutOffFiltersString = HeaderField(CutoffFiltersFieldIndex + columnIndexOffset);
                sweepOptionsString = HeaderField(SweepOptionFieldIndex + columnIndexOffset);
                sweepFixedWavelengthString = HeaderField(SweepFixedWavelengthFieldIndex + columnIndexOffset);
                readsPerWellString = HeaderField(ReadsPerWellFieldIndex + columnIndexOffset);
                pmtSettingString = HeaderField(PmtSettingFieldIndex + columnIndexOffset);
                startIntegrationTimeString = HeaderField(StartIntegrationTimeFieldIndex + columnIndexOffset);
                endIntegrationTimeString = HeaderField(EndIntegrationTimeFieldIndex + columnIndexOffset);
            }

            // For example, a fluorescence header with a RAW field uses 9 + 1 = 10, so the start
            // row and row count come from fields 29 and 30 and at least 31 fields are required.
            int afterSplitOffset = GetAfterSplitOffsetForExportFieldIndex(ReadModeString) + columnIndexOffset;
            if (mHeaderFields.Length < NumberOfRowsFieldIndex + 1 + afterSplitOffset)
                throw new ImportException(Properties.Resources.ImportTextContainsPlateHeaderInformationError);

            mStartRowString = HeaderField(StartRowFieldIndex + afterSplitOffset);
            mPlateRowsString = HeaderField(NumberOfRowsFieldIndex + afterSplitOffset);
        }

        /// <summary>
        /// Copies raw header strings for export version 2.3, which has fixed positions, no RAW
        /// shift and no field for the kinetic or well-scan point count.
        /// </summary>
        private void ExtractHeaderInfo2Point3()
        {
            DataTypeString = HeaderField(DataTypeFieldIndex);
            mStartColumnString = HeaderField(StartColumnFieldIndex_2Point3);
            mPlateColumnsString = HeaderField(NuberOfColumnsFieldIndex_2Point3);
            mStartRowString = HeaderField(StartRowFieldIndex_2Point3);
            mPlateRowsString = HeaderField(NumberOfRowsFieldIndex_2Point3);
            mNumberOfWellsString = HeaderField(NumberOfWellsFieldIndex_2Point3);

            mReadType = ReadType.Unknown;
            // Parse the enumeration value
            if (!Enum.TryParse<ReadType>(ReadTypeString, true, out mReadType))
            {
                throw new ImportException(Properties.Resources.ImportTextContainsUnsupportedReadTypes);
            }


            switch (mReadType)
            {
                case ReadType.Kinetic:
                    mKineticReadTimeString = HeaderField(KineticReadTimeFieldIndex_2Point3);
                    mKineticIntervalString = HeaderField(KineticIntervalFieldIndex_2Point3);
                    break;
                case ReadType.Spectrum:
                    mSpectrumStartWavelengthString = HeaderField(SpectrumStartFieldIndex_2Point3);
                    mSpectrumEndWavelengthString = HeaderField(SpectrumEndFieldIndex_2Point3);
                    mSpectrumWavelengthStepString = HeaderField(SpectrumStepFieldIndex_2Point3);
                    break;
                case ReadType.WellScan:
                    mWellScanFillPatternString = HeaderField(WellScanFillPatternFieldIndex_2Point3);
                    mWellScanDensityString = HeaderField(WellScanDensityFieldIndex_2Point3);
                    break;
                case ReadType.Endpoint:
                    // don't parse anything extra for ENDPOINT
                    break;
                default:
                    throw new ImportException(Properties.Resources.ImportTextContainsUnsupportedReadTypes);
            }

            mNumberOfWavelengthsString = HeaderField(NumberOfWavelengthsFieldIndex_2Point3);
            mWavelengthsString = HeaderField(WavelengthsFieldIndex_2Point3);

            if (!ReadModeString.Equals("Absorbance", StringComparison.OrdinalIgnoreCase))
            {
                excitationWavelengthsString = HeaderField(ExcitationWavelengthsFieldIndex_2Point3);
                var laserWavelengthsString = HeaderField(EmissionWavelengthsFieldIndex_2Point3);
                // A non-blank emission field becomes the wavelength list used for the data;
                // otherwise field 13 stays in use.
                mWavelengthsString = string.IsNullOrEmpty(laserWavelengthsString.Trim()) ?
                   mWavelengthsString : laserWavelengthsString;
                cutOffFiltersString = HeaderField(CutoffFiltersFieldIndex_2Point3);
                sweepOptionsString = HeaderField(SweepOptionFieldIndex_2Point3);
                sweepFixedWavelengthString = HeaderField(SweepFixedWavelengthFieldIndex_2Point3);
                readsPerWellString = HeaderField(ReadsPerWellFieldIndex_2Point3);
                pmtSettingString = HeaderField(PmtSettingFieldIndex_2Point3);
                startIntegrationTimeString = HeaderField(StartIntegrationTimeFieldIndex_2Point3);
                endIntegrationTimeString = HeaderField(EndIntegrationTimeFieldIndex_2Point3);
            }
        }

        private string HeaderField(int dataTypeFieldIndex)
        {
            // Missing fields read as empty strings instead of failing, so short headers show up
            // later as parse or validation errors.
            if (mHeaderFields.Length > dataTypeFieldIndex)
            {
                return mHeaderFields[dataTypeFieldIndex];
            }
            else
            {
                return string.Empty;
            }
        }

        private string[] mHeaderFields;

        private string[] GetHeaderFields(string[] inputTextLines, int plateDataLineIndex)
        {
            // The index is checked against mInputTextLines, so a section start past the last line
            // fails with the plate-settings message.
            if (plateDataLineIndex >= this.mInputTextLines.Length)
            {
                throw new ImportException(Properties.Resources.ImportTextDoesNotMatchPlateSettings);
            }
            // TrimEnd with an empty character array trims trailing whitespace, tabs included, so
            // empty trailing fields disappear and read as empty through HeaderField.
            string[] headerFields = inputTextLines[plateDataLineIndex].TrimEnd(new char[] { }).Split(TAB);
            return headerFields;
        }

        private static bool ParseStringToInteger(string inputText, IFormatProvider culture, out int result)
        {
            // Tries a plain integer parse with NumberStyles.Any first. Failing that, it splits on
            // runs of non-digits and accepts the first piece if the split gave more than one, so
            // "1^32" gives 1 and "12 wells" gives 12, but "A5" fails because its first piece is
            // empty.
            if (int.TryParse(inputText, NumberStyles.Any, culture, out result))
                return true;
            // value could be a string like "1^32" (see MATLAB fcn sscanf)
            if (string.IsNullOrEmpty(inputText)) return false;
            string[] sscanf = Regex.Split(inputText, "\\D+", RegexOptions.IgnorePatternWhitespace);
            if (sscanf.Length > 1 && int.TryParse(sscanf[0], NumberStyles.Any, culture, out result))
                return true;
            return false;
        }

        private double _exportVersion;
        /// <summary>
        /// Returns the extra shift for the start row and row count in the older layout: 9 for any
        /// read mode other than Absorbance, which leaves room for the nine fluorescence fields at
        /// 19 to 27.
        /// </summary>
        private static int GetAfterSplitOffsetForExportFieldIndex(string readMode)
        {
            int valueToAdd = 0;
            if (!readMode.Equals("Absorbance", StringComparison.OrdinalIgnoreCase))
            {
                valueToAdd = 9;
            }
            return valueToAdd;
        }

        private static int SkipBlankLines(IList<string> dataLines, int currentLine, int noOfBlankLines)
        {
            // Returns the index after skipping up to noOfBlankLines whitespace-only lines; it
            // stops early at a non-blank line or the end of the list.
            int noOfBlankLinesSkipped = 0;
            int index = currentLine;
            for (; index < dataLines.Count && (string.IsNullOrEmpty(dataLines[index].Trim()) && noOfBlankLinesSkipped < noOfBlankLines);
                ++index, ++noOfBlankLinesSkipped)
            {
            }
            return index;
        }
        /// <summary>
        /// "This function searches the datafile for the
        /// special character called Endmarker (~END)
        /// that denotes the end of the data.
        /// It returns true or false depending on whether
        /// the special character "~END" is encountered.
        /// </summary>
        private static bool IsEndOfBlockMarker(string text)
        {
            // Prefix match ignoring case, so "~END" and "~End" both count; a true result sets the
            // static BlockEndFound flag, which stays set.
            bool exportedEndOfBlock = text.StartsWith("~End", StringComparison.OrdinalIgnoreCase);
            if (exportedEndOfBlock)
            {
                BlockEndFound = true;
            }

            return exportedEndOfBlock;
        }


        private static Measurement ConvertStringToMeasurement(string valueString, CultureInfo culture)
        {
            // Returns a Measurement from the parameterless constructor for empty text, one holding
            // the value when the text parses as a float in the given culture, and null otherwise;
            // callers turn null into NaN.
            if (string.IsNullOrEmpty(valueString))
            {
                return new Measurement();
            }
            try
            {
                double doubleValue;
                if (double.TryParse(valueString, NumberStyles.Float, culture, out doubleValue))
                {
                    return new Measurement() { Value = doubleValue };
                }
            }
            /*
             * Format exception is always valid; an Import Exception will be raised later
             * if we got some (but not all) of the data.
             */
            catch (FormatException)
            {
                // ignore, will return null, invalid point data
            }
            catch (OverflowException)
            {
                // ignore, will return null, invalid point data
            }
            return null;
        }

        protected void InitializeImportMembers()
        {
            // Resets per-parse state, including the static flags mLabelsFound and BlockEndFound,
            // which every instance shares. Called from the constructor that takes input lines.
            ParseSuccessful = false;
            mLabelsFound = false;
            BlockEndFound = false;
            DataContainsNaNAndErrors = false;
            DataTypeString = string.Empty;
            NumberOfWavelengths = 0;
            mWavelengths = new Collection<double>();
            mExcitationWavelengths = new Collection<double>();
            mFilterWavelengths = new Collection<double>();
            mTimePointsMeasurements = new Collection<Measurement[]>();
            AvailableTimePoints = 0;
            KineticIntervalInSeconds = 0;
            KineticRunTimeInSeconds = 0.0;
            NumberOfWells = 0;
            ReadAreaStartRow = 0;
            ReadAreaStartColumn = 0;
            NumberOfReadRows = 0;
            NumberOfReadColumns = 0;
            SpectrumStartWavelength = 0;
            SpectrumWavelengthStep = 0;
            SpectrumEndWavelength = 0;
        }

        private double GetPointSpacingForDensity(double diameter, int density)
        {
            double spacing;
            // A density of 1 gives spacing 0, so the single point sits at the center; otherwise
            // the spacing is the diameter divided into density steps.
            if (density == 1)
                spacing = 0;//=> 1 point at center for 1x1 well scan
            else
                spacing = diameter / density;
            return spacing;
        }
        /// <summary>
        /// Keeps the points of a density-by-density grid that fall inside its inscribed circle.
        /// Because the spacing is diameter / density and the radius is diameter / 2, the scale
        /// cancels: point (r, c) is kept when (midpoint - c)^2 + (midpoint - r)^2 &lt;= density^2 /
        /// 4. For density 4 (midpoint 1.5) the four corners give 4.5 &gt; 4 and are dropped,
        /// leaving 12; density 3 keeps all 9.
        /// </summary>
        protected virtual void FillPointArrayIndicesForFillPattern()
        {
            var spacing = GetPointSpacingForDensity(int.MaxValue, WellScanDensity);
            var radius = int.MaxValue / 2;
            var midpoint = (WellScanDensity - 1d)/2d;
            for (int r = 0; r < WellScanDensity; r++)
            {
                for (int c = 0; c < WellScanDensity; c++)
                {
                   if (Math.Pow((midpoint - c) * spacing, 2) + Math.Pow((midpoint - r) * spacing, 2) <= Math.Pow(radius, 2))
                    {
                        // Points are added row by row, so this order fixes the scan point
                        // numbering.
                        var point = new XYPair(r, c);
                        mScanPoints.Add(point);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a plus shape: when index reaches density / 2 the whole horizontal line is
        /// inserted, otherwise one point of the vertical line is added. Density 5 gives 2 + 5 + 2 =
        /// 9 points with the center added once; density 4 (midPt 2) gives 3 + 4 = 7.
        /// </summary>
        protected void FillPointArrayIndicesForCrossPattern()
        {
            int midPt = WellScanDensity / 2;
            for (int index = 0; index < WellScanDensity; ++index)
            {
                if (index == WellScanDensity / 2)
                {
                    FillPointArrayIndicesForHorizontalLinePattern();
                }
                else
                {
                    var point = new XYPair(midPt, index);
                    mScanPoints.Add(point);
                }
            }
        }

        /// <summary>
        /// One point per grid step with the middle index as the first XYPair argument; even
        /// densities use the upper of the two middle indexes, e.g. density 4 gives midPt 2.
        /// </summary>
        protected void FillPointArrayIndicesForVerticalLinePattern()
        {
            int midPt = WellScanDensity / 2;
            for (int index = 0; index < WellScanDensity; ++index)
            {
                var point = new XYPair(midPt, index);
                mScanPoints.Add(point);
            }
        }

        /// <summary>
        /// Same as the vertical line with the arguments swapped, so the middle index is the second
        /// XYPair argument.
        /// </summary>
        protected void FillPointArrayIndicesForHorizontalLinePattern()
        {
            int midPt = WellScanDensity / 2;
            for (int index = 0; index < WellScanDensity; ++index)
            {
                var point = new XYPair(index, midPt);
                mScanPoints.Add(point);
            }
        }
    }

}
