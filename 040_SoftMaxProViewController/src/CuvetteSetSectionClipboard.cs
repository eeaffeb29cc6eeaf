using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using DocumentModelWrapper;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.DisplayModel;
using SoftMaxPro.ViewController.Properties;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// This class handles the copy paste functionality between different Cuvette Sets or even different instances of SoftMax.
    /// </summary>
    internal static class CuvetteSetSectionClipboard
    {
        /// <summary>
        /// Format Identifier for the hidden extra data.
        /// </summary>
        private static readonly String mHiddenFormatName = "SMPCuvette" + Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture);

        #region Buffers

        /// <summary>
        /// Holds the data for Raw and ref wells. Wl x TimePoints are the first dimension with all kinetic times for
        /// wl1 and then kinetic times for wl 2 etc. For endpoint mode, it is Wl x 1. For other rows it is the cuvette index.
        /// </summary>
        private static List<SoftMaxPro.Utilities.Measurement>[,] mWellMeasurements;

        /// <summary>
        /// Holds the ref data for Raw and ref wells. Wl x TimePoints are the first dimension with all kinetic times for
        /// wl1 and then kinetic times for wl 2 etc. For endpoint mode, it is Wl x 1. For other rows it is the cuvette index.
        /// </summary>
        private static List<SoftMaxPro.Utilities.Measurement>[,] mRefWellMeasurements;

        /// <summary>
        /// Holds the data reduction for each cuvette.
        /// </summary>
        private static string[] mReducedValues;
        #endregion

        private static int mWavelengths = 1; // this is set to 1 at start but will be updated as soon as the Clipboard is used at all
        private static int mTimePoints = 1; // this is set to 1 at start but will be updated as soon as the Clipboard is used at all

        private static bool mIsRefReadDataAvailableInClipboard;

        /// <summary>
        /// Reader settings at the time of the copy. Used to detect compatibility between the copy/paste and called by the CuvetteSetSection other methods.
        /// </summary>
        private static ReaderSettingsBase mCopyReaderSettings;

        /// <summary>
        /// Copy of the display options a the time of the copy.
        /// </summary>
        private static DisplayOptions mCopyDisplayOptions;

        /// <summary>
        /// Returns the copied DataReduction settings.
        /// </summary>
        public static DataReductionSettings CopyDataReductionSettings
        {
            get { return mCopyDataReductionSettings; }
        }

        /// <summary>
        /// Data Reduction used to reduce the data.
        /// </summary>
        private static DataReductionSettings mCopyDataReductionSettings;

        /// <summary>
        /// Gets the copy display options.
        /// </summary>
        /// <value>
        /// The copy display options.
        /// </value>
        public static DisplayOptions CopyDisplayOptions
        {
            get { return mCopyDisplayOptions; }
        }

        /// <summary>
        /// Reader Settings of the copied data.
        /// </summary>
        internal static ReaderSettingsBase CopyReaderSettings
        {
            get
            {
                return mCopyReaderSettings;
            }
        }

        /// <summary>
        /// Name of the format identifier.
        /// </summary>
        public static string HiddenFormatName
        {
            get
            {
                return mHiddenFormatName;
            }
        }
        // these fields are necessary to hold onto the cuvette indices and names copied from the source plate so they are available after the Clipboard
        // class data is cleared in the CopyInternallyAndGetClipboardString.
        // do not use these fields outside this class.
        private static Collection<int> mCopiedSelectedCuvetteIndex;
        private static String[] mCuvetteNames;
        private static int[] mSelectedCuvetteIndices;
        private static int[] mSelectedCuvetteIds;
        private static int[] mAvailableTimePoints;
        private static bool[] mSelectedCuvetteHasData;
        private static float[] mReadTemperature;
        private static bool[] mTemperatureSet;

        private const int MaxCuvettes = 96;

        private static readonly Collection<int> mPastedCuvetteIndices = new Collection<int>();

        /// <summary>
        /// Gets the pasted cuvette indices.
        /// </summary>
        /// <value>
        /// The pasted cuvette indices.
        /// </value>
        internal static Collection<int> PastedCuvetteIndices
        {
            get { return mPastedCuvetteIndices; }
        }

        private static IClipboardService Clipboard = new ClipboardService();
        private static CultureInfo mConvertCulture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Copies the plate section data to clipboard and returns Clipboard data.
        /// </summary>
        /// <param name="cuvetteSet">The cuvette set.</param>
        /// <returns></returns>
        internal static string CopyInternallyAndGetClipboardContent(ICuvetteSection cuvetteSet)
        {
            CreateInternalCopyOfCuvetteData(cuvetteSet);
            return GenerateExternalClipboardString(cuvetteSet);
        }

        /// <summary>
        /// Creates the internal copy of plate data.
        /// </summary>
        /// <param name="cuvetteSetSection">The cuvette set section including the Cuvette Set View (ViewModel) and the Document Model Data</param>
        private static void CreateInternalCopyOfCuvetteData(ICuvetteSection cuvetteSetSection)
        {
            // Reader settings are kept by reference, while display options and reduction settings
            // are cloned, so later edits to the latter in the source section do not change the
            // copy.
            mCopyReaderSettings = cuvetteSetSection.GetReaderDataSectionConfiguration().CurrentReaderSettings;
            mCopyDisplayOptions = cuvetteSetSection.GetReaderDataSectionConfiguration().CurrentDisplayOptions.DeepClone();
            mCopyDataReductionSettings = cuvetteSetSection.GetReaderDataSectionConfiguration().ReductionSettings.Clone();
            // Recorded at copy time; pasting uses this flag, not the target's, to decide whether
            // ref values are written.
            mIsRefReadDataAvailableInClipboard = cuvetteSetSection.CuvetteSetHasRef;

            // Only cuvettes whose label data is non-empty are listed here, while the per-selection
            // arrays below cover every selected cuvette.
            mCopiedSelectedCuvetteIndex = new Collection<int>();

            var selectedCuvettesCount = cuvetteSetSection.SelectedCuvetteIndices.Count;

            mSelectedCuvetteIndices = new int[selectedCuvettesCount];
            mSelectedCuvetteIds = new int[selectedCuvettesCount];
            mCuvetteNames = new String[selectedCuvettesCount];
            mSelectedCuvetteHasData = new bool[cuvetteSetSection.SelectedCuvetteIndices.Count];
            mAvailableTimePoints = new int[selectedCuvettesCount];

            for (int i = 0; i < selectedCuvettesCount; i++)
            {
                int cuvetteIndex = cuvetteSetSection.SelectedCuvetteIndices[i];
                var cuvetteViewModel = cuvetteSetSection.CuvetteSet[cuvetteIndex];

                mCuvetteNames[i] = cuvetteViewModel.Name;
                mSelectedCuvetteIndices[i] = cuvetteIndex;
                mSelectedCuvetteIds[i] = cuvetteViewModel.ID;
                if (!string.IsNullOrEmpty(cuvetteViewModel.WellVM.LabelData))
                {
                    mCopiedSelectedCuvetteIndex.Add(cuvetteIndex);
                }
                // Cuvettes without label data are treated as empty: raw values are neither copied
                // nor pasted for them, and they supply no temperature.
                mSelectedCuvetteHasData[i] = !string.IsNullOrEmpty(cuvetteViewModel.WellVM.LabelData);
                // The read count is stored per cuvette so a paste can restore how many reads the
                // destination shows.
                mAvailableTimePoints[i] = cuvetteSetSection.GetLastReadCount(cuvetteViewModel);
            }

            // Spectrum reads loop time outside wavelength and store temperatures per wavelength,
            // so they need their own fill routine.
            if (cuvetteSetSection.GetReaderDataSectionConfiguration().CurrentReaderSettings.ReadType == ReadType.Spectrum)
            {
                FillClipboardWithSpectrumCuvetteData(cuvetteSetSection);
            }
            else
            {
                FillClipboardWithCuvetteData(cuvetteSetSection);
            }

            // Reduced values are gathered only when the display options export reduced data;
            // otherwise mReducedValues stays as allocated with null entries.
            var exportOption = PlateSectionClipboard.GetDisplayOptionBasedExportOption(cuvetteSetSection.GetReaderDataSectionConfiguration().CurrentDisplayOptions);
            if (exportOption == ExportOption.Reduced ||
              exportOption == ExportOption.RawAndReduced)
            {
                // Must run after the fill routine above, because that routine allocates
                // mReducedValues through InitializeMeasurementStruct.
                FillClipboardWithReducedCuvetteData(cuvetteSetSection);
            }

        }

        #region publicmembers

        /// <summary>
        /// Returns the number of cuvettes copied.
        /// </summary>
        public static int NumberOfCuvettesCopied
        {
            // Zero until a first copy has run.
            get { return mCuvetteNames != null ? mCuvetteNames.Count() : 0; }
        }

        /// <summary>
        /// Gets the clipboard values.
        /// </summary>
        /// <param name="useInternalData">if set to <c>true</c> [use internal data].</param>
        /// <returns>Value in the link</returns>
        public static string GetClipboardValues(out bool useInternalData)
        {
            useInternalData = false;
            // The cast throws if the clipboard returns a data object that is not a WPF DataObject.
            DataObject dataObject = Clipboard.GetDataObject();
            if (dataObject == null)
            {
                return string.Empty;
            }

            // Check if the data stored in the Clipboard is suitable to be decoded by this control
            useInternalData = dataObject.GetDataPresent(HiddenFormatName);
            // Throws if there is a data object but no text format; trailing whitespace and line
            // breaks are removed before parsing.
            string currentClipboardText = dataObject.GetData(DataFormats.Text).ToString().TrimEnd();
            return currentClipboardText;
        }

        /// <summary>
        /// Sets the clipboard.
        /// </summary>
        /// <param name="text">Sets the clipboard text.</param>
        /// <returns>
        /// true if setting data to clipboard was successfull.
        /// </returns>
        public static bool SetClipboard(String text)
        {
            DataObject dataObject = new DataObject();
            dataObject.SetData(text);
            // The marker value is ignored; only the presence of the process-specific format is
            // tested when pasting.
            dataObject.SetData(HiddenFormatName, "HiddenFormat");
            // The second argument asks that the data not remain on the clipboard after the
            // application exits.
            return Clipboard.TrySetClipboard(dataObject, false);
        }

        /// <summary>
        /// Generates the external clipboard string.
        /// </summary>
        /// <param name="cuvetteSet">The cuvette set.</param>
        /// <returns></returns>
        internal static string GenerateExternalClipboardString(ICuvetteSection cuvetteSet)
        {
            var sb = new StringBuilder();
            var exportOption = PlateSectionClipboard.GetDisplayOptionBasedExportOption(cuvetteSet.GetReaderDataSectionConfiguration().CurrentDisplayOptions);
            if (exportOption == ExportOption.Raw ||
              exportOption == ExportOption.RawAndReduced)
            {
                sb.Append(GenerateExternalClipboardString(
                                cuvetteSet.GetReaderDataSectionConfiguration().InstrumentSettingsWellType));
            }
            if (exportOption == ExportOption.Reduced ||
              exportOption == ExportOption.RawAndReduced)
            {
                // A blank line separates the raw tables from the reduced table when both are
                // exported.
                if (exportOption == ExportOption.RawAndReduced) sb.Append(NewLine);
                // Every well type except endpoint gets a leading empty column so reduced values
                // line up under the cuvette columns of the raw tables, which start with a time
                // column.
                bool hasTimeColumn = cuvetteSet.GetReaderDataSectionConfiguration().InstrumentSettingsWellType != SMPWellType.EndpointWell;
                sb.Append(CuvetteSetSectionClipboard.ClipboardDataGenerator.MakeReducedDataClipboardStrings(hasTimeColumn));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Generates the external clipboard string.
        /// </summary>
        /// <param name="wellType">Type of the well.</param>
        /// <returns></returns>
        private static string GenerateExternalClipboardString(SMPWellType wellType)
        {
            var result = string.Empty;
            var dataGenerator = new ClipboardDataGenerator(mWellMeasurements, mRefWellMeasurements, mWavelengths, mTimePoints);
            // Other well types fall through with an empty string, so no raw table is emitted for
            // them.
            switch (wellType)
            {
                case SMPWellType.EndpointWell:
                    result = dataGenerator.MakeEndpointClipboardStrings();
                    break;
                // Kinetic and well-scan share one generator, which chooses kinetic or spectrum
                // layout from the copied read type.
                case SMPWellType.KineticWell: // kinetic and abs spectrum use the same tables
                case SMPWellType.WellScanWell:
                    result = dataGenerator.MakeGraphWellsClipboardStrings();
                    break;
            }
            return result;
        }

        #endregion publicmembers

        /// <summary>
        /// Fills the clipboard Data with reduced data.
        /// </summary>
        /// <param name="cuvetteSetSection">The cuvette set section.</param>
        private static void FillClipboardWithReducedCuvetteData(ICuvetteSection cuvetteSetSection)
        {
            var selectedCuvettesCount = cuvetteSetSection.SelectedCuvetteIndices.Count;
            for (int i = 0; i < selectedCuvettesCount; i++)
            {
                // The selection index is narrowed to ushort, so indices above 65535 would wrap;
                // cuvette sets are capped by MaxCuvettes.
                ushort cuvetteIndex = (ushort)cuvetteSetSection.SelectedCuvetteIndices[i];
                var cuvetteViewModel = cuvetteSetSection.CuvetteSet[cuvetteIndex];
                // Reduced data is looked up by the cuvette's row and column, not by its index in
                // the set.
                mReducedValues[i] = cuvetteSetSection.GetReducedData((ushort)cuvetteViewModel.RowColumn.RowIndex,
                                           (ushort)cuvetteViewModel.RowColumn.ColumnIndex);
            }
        }

        /// <summary>
        /// Fills the clipboard Data with raw and reference measurements.
        /// </summary>
        /// <param name="cuvetteSetSection">The cuvette set section.</param>
        private static void FillClipboardWithCuvetteData(ICuvetteSection cuvetteSetSection)
        {

            int wavelengths, timePoints;
            bool cuvetteSetHasRefRead;
            GetCuvetteParameters(
              cuvetteSetSection,
              out wavelengths, out timePoints,
              out cuvetteSetHasRefRead);

            int selectedCuvettesCount = cuvetteSetSection.SelectedCuvetteIndices.Count;
            InitializeMeasurementStruct(selectedCuvettesCount, wavelengths, timePoints);

            // Outside spectrum mode temperatures are kept per read; the first wavelength of a
            // cuvette that has data and a valid reading sets the value for that read.
            mReadTemperature = new float[timePoints];
            mTemperatureSet = new bool[timePoints];

            for (int i = 0; i < selectedCuvettesCount; i++)
            {
                LoadDataForCuvette(cuvetteSetSection, wavelengths, timePoints, i, cuvetteSetHasRefRead);
            }
        }

        private static void LoadDataForCuvette(ICuvetteSection cuvetteSetSection, int wavelengths, int timePoints, int selectionIndex, bool cuvetteSetHasRefRead)
        {
            for (ushort wavelengthIndex = 0; wavelengthIndex < wavelengths; wavelengthIndex++)
            {
                for (ushort readIndex = 0; readIndex < timePoints; readIndex++)
                {
                    FillClipboardWithRawMeasurements(cuvetteSetSection, selectionIndex, wavelengthIndex, readIndex);
                    // Ref values are fetched for every selected cuvette when the set has a ref
                    // read, even if the cuvette has no raw data.
                    if (cuvetteSetHasRefRead) FillClipboardWithRefMeasurements(cuvetteSetSection, selectionIndex, wavelengthIndex, readIndex);

                    //Fetch the temperature of  an actual cuvette
                    ushort cuvetteIndex = (ushort)cuvetteSetSection.SelectedCuvetteIndices[selectionIndex];
                    // Only cuvettes with data supply a temperature, and the first non-NaN value
                    // found for a read wins; later cuvettes do not overwrite it.
                    if (mSelectedCuvetteHasData[selectionIndex] && !mTemperatureSet[readIndex])
                    {
                        float temp = cuvetteSetSection.GetMeasurementTemperature(cuvetteIndex, readIndex, wavelengthIndex);
                        // A NaN temperature leaves the slot unset so a later cuvette can still
                        // provide it.
                        if (!float.IsNaN(temp))
                        {
                            mReadTemperature[readIndex] = temp;
                            mTemperatureSet[readIndex] = true;
                        }
                    }
                }
            }
        }

        private static void FillClipboardWithSpectrumCuvetteData(ICuvetteSection cuvetteSetSection)
        {
            int wavelengths, timePoints;
            bool cuvetteSetHasRefRead;
            GetCuvetteParameters(
              cuvetteSetSection,
              out wavelengths, out timePoints,
              out cuvetteSetHasRefRead);

            int selectedCuvettesCount = cuvetteSetSection.SelectedCuvetteIndices.Count;
            InitializeMeasurementStruct(selectedCuvettesCount, wavelengths, timePoints);

            // In spectrum mode temperatures are kept per wavelength step rather than per read, so
            // the arrays are sized by wavelengths and indexed by wavelengthIndex below.
            mReadTemperature = new float[wavelengths];
            mTemperatureSet = new bool[wavelengths];

            for (int i = 0; i < selectedCuvettesCount; i++)
            {
                for (ushort readIndex = 0; readIndex < timePoints; readIndex++)
                {
                    for (ushort wavelengthIndex = 0; wavelengthIndex < wavelengths; wavelengthIndex++)
                    {
                        FillClipboardWithRawMeasurements(cuvetteSetSection, i, wavelengthIndex, readIndex);
                        if (cuvetteSetHasRefRead) FillClipboardWithRefMeasurements(cuvetteSetSection, i, wavelengthIndex, readIndex);

                        //Fetch the temperature of  an actual cuvette
                        ushort cuvetteIndex = (ushort)cuvetteSetSection.SelectedCuvetteIndices[i];
                        // Same rule as the per-read case, but keyed by wavelength step: the first
                        // cuvette with data and a non-NaN temperature sets it.
                        if (mSelectedCuvetteHasData[i] && !mTemperatureSet[wavelengthIndex])
                        {
                            float temp = cuvetteSetSection.GetMeasurementTemperature(cuvetteIndex, readIndex, wavelengthIndex);
                            if (!float.IsNaN(temp))
                            {
                                mReadTemperature[wavelengthIndex] = temp;
                                mTemperatureSet[wavelengthIndex] = true;
                            }
                        }
                    }
                }
            }
        }

        private static void FillClipboardWithRawMeasurements(ICuvetteSection cuvetteSetSection, int selectionIndex, ushort spectralIndex, ushort timeIndex)
        {
            ushort cuvetteIndex = (ushort)cuvetteSetSection.SelectedCuvetteIndices[selectionIndex];
            // Raw slots of cuvettes without data keep the default Measurement created at
            // initialisation.
            if (mSelectedCuvetteHasData[selectionIndex])
            {
                SoftMaxPro.Utilities.Measurement measurementValues = GetMeasurementValuesForClipboard(cuvetteSetSection, cuvetteIndex, timeIndex, spectralIndex);
                SetClipboardMeasurement(selectionIndex, spectralIndex, timeIndex, measurementValues, true);
            }
        }

        private static void FillClipboardWithRefMeasurements(ICuvetteSection cuvetteSetSection, int selectionIndex, ushort spectralIndex, ushort timeIndex)
        {
            ushort cuvetteIndex = (ushort)cuvetteSetSection.SelectedCuvetteIndices[selectionIndex];
            SoftMaxPro.Utilities.Measurement measurementRefValues = GetMeasurementRefValuesForClipboard(cuvetteSetSection, cuvetteIndex, timeIndex, spectralIndex);
            SetClipboardMeasurement(selectionIndex, spectralIndex, timeIndex, measurementRefValues, false);
        }

        private static SoftMaxPro.Utilities.Measurement GetMeasurementValuesForClipboard(ICuvetteSection cuvetteSetSection, ushort cuvetteIndex, ushort timeIndex, ushort spectralIndex)
        {
            DocumentModelWrapper.Measurement measurement = cuvetteSetSection.GetMeasurementRaw(cuvetteIndex, timeIndex, spectralIndex);
            return CreateMeasurementValues(measurement);
        }

        private static SoftMaxPro.Utilities.Measurement GetMeasurementRefValuesForClipboard(ICuvetteSection cuvetteSetSection, ushort cuvetteIndex, ushort timeIndex, ushort spectralIndex)
        {
            DocumentModelWrapper.Measurement measurement = cuvetteSetSection.GetMeasurementRef(cuvetteIndex, timeIndex, spectralIndex);
            return CreateMeasurementValues(measurement);
        }

        private static SoftMaxPro.Utilities.Measurement CreateMeasurementValues(DocumentModelWrapper.Measurement docModelMeasurement)
        {
            var result = new SoftMaxPro.Utilities.Measurement();
            result.Value = docModelMeasurement.mValue;
            result.Time = docModelMeasurement.mTime;
            return result;
        }

        private static void SetClipboardMeasurement(int selectionIndex, int spectralIndex, int timeIndex, SoftMaxPro.Utilities.Measurement inValue, bool isRawData)
        {
            List<SoftMaxPro.Utilities.Measurement>[,] measurements = isRawData ? mWellMeasurements : mRefWellMeasurements;
            int internalIndex = GetMeasurementIndex(timeIndex, spectralIndex);
            // Indices at or beyond the list size are silently dropped, so a read count larger than
            // the copied wavelengths x time points never throws here.
            if (internalIndex < measurements[0, selectionIndex].Count)
            {
                measurements[0, selectionIndex][internalIndex] = inValue;
            }
        }

        private const string NewLine = "\r\n";
        private const string NewColumn = "\t";

        #region Pasting

        /// <summary>
        /// Pastes the data from clipboard to plate.
        /// </summary>
        /// <param name="cuvetteSet">The cuvette set.</param>
        /// <param name="useInternalData">if set to <c>true</c> [use internal data].</param>
        /// <param name="clipboardString">The clipboard string.</param>
        /// <param name="pastedCuvetteIndeces">The pasted cuvette indeces.</param>
        /// <returns>true if data was pasted to the plate successfully</returns>
        internal static bool PasteDataFromClipboardToCuvette(ICuvetteSection cuvetteSet, bool useInternalData, string clipboardString, out IEnumerable<int> pastedCuvetteIndeces)
        {
            var result = true;

            if (useInternalData)
            {
                result = PasteInternalClipboardData(cuvetteSet);
            }
            else
            {
                result = PasteExternalClipboardData(cuvetteSet, clipboardString);
            }

            pastedCuvetteIndeces = PastedCuvetteIndices;
            return result;
        }

        /// <summary>
        /// Only endpoint sections accept text; every other well type returns false without changing
        /// anything.
        /// </summary>
        private static bool PasteExternalClipboardData(ICuvetteSection cuvetteSet, string clipboardString)
        {
            var success = false;
            // Endpoint well
            if (cuvetteSet.GetReaderDataSectionConfiguration().InstrumentSettingsWellType == SMPWellType.EndpointWell)
            {
                // only one value and no ref value, so the definition is 1 well type, 1 ref type
                const int numberOfCuvettes = 1;
                const int wavelengths = 1;
                const int timepoints = 1;

                // Empty text yields a default Measurement, while text that is not a number in the
                // current culture yields null and leaves the buffers untouched.
                var newMeasurementValue = ConvertStringToMeasurement(clipboardString);

                if (newMeasurementValue != null)
                {
                    InitializeMeasurementStruct(numberOfCuvettes, wavelengths, timepoints);
                    mWellMeasurements[0, 0][0] = newMeasurementValue;
                    // The method reports true once the value was parsed and stored in the
                    // buffer.
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Determines whether [is copied data exceeds maximum cuvette] [the specified cuvette set section].
        /// </summary>
        /// <param name="cuvetteSetSection">The cuvette set section.</param>
        /// <returns>
        ///   <c>true</c> if [is copied data exceeds maximum cuvette] [the specified cuvette set section]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsCopiedDataExceedsMaxCuvette(ICuvetteSection cuvetteSetSection)
        {
            var copiedDataCount = mCuvetteNames.Length;
            var firstCuvetteIndexToPaste = GetFirstCuvetteIndexToPaste(cuvetteSetSection);
            // Example: with 96 allowed, pasting 5 copied cuvettes starting at index 93 gives 98,
            // which exceeds the limit.
            return (firstCuvetteIndexToPaste + copiedDataCount) > MaxCuvettes;
        }

        private static bool PasteInternalClipboardData(ICuvetteSection cuvetteSet)
        {
            int wavelengths, timePoints;
            bool cuvetteSetHasRefRead;
            GetCuvetteParameters(
              cuvetteSet,
              out wavelengths, out timePoints,
              out cuvetteSetHasRefRead);

            // Every copied cuvette is pasted, including ones without data, so empty sources still
            // occupy a destination slot.
            var copiedDataCount = mCuvetteNames.Length;
            var firstCuvetteIndexToPaste = GetFirstCuvetteIndexToPaste(cuvetteSet);

            // Cleared per paste so PastedCuvetteIndices reports only this paste's destinations.
            mPastedCuvetteIndices.Clear();
            for (int cnt = 0; cnt < copiedDataCount; cnt++)
            {
                var pasteIndex = firstCuvetteIndexToPaste + cnt;
                // Destinations past the end of the set are created on demand; the returned
                // identifier is converted back to an index, since AddCuvette does not return one.
                if (pasteIndex >= cuvetteSet.CuvetteSet.Count)
                {
                    var newIndex = cuvetteSet.AddCuvette();
                    pasteIndex = cuvetteSet.GetCuvetteIndex(newIndex);
                }
                mPastedCuvetteIndices.Add(pasteIndex);
                var destinationCuvette = cuvetteSet.CuvetteSet[pasteIndex];
                // Read count and timestamp are only set for sources that had data, so empty
                // sources leave these destination properties alone.
                if (mSelectedCuvetteHasData[cnt])
                {
                    cuvetteSet.SetLastReadCount(pasteIndex, mAvailableTimePoints[cnt]);
                    destinationCuvette.DataTimestamp = ReadController.GetCurrentTimeInShortFormat();
                }
                PasteCuvetteDatapoints(
                    cuvetteSet,
                    pasteIndex,
                    cnt,
                    wavelengths,
                    timePoints);
            }
            return true;
        }

        /// <summary>
        /// Copies the has internal data.
        /// </summary>
        /// <returns></returns>
        public static bool CopyHasInternalData()
        {
            DataObject dataObject = Clipboard.GetDataObject();
            return dataObject != null && dataObject.GetDataPresent(HiddenFormatName);
        }

        /// <summary>
        /// Anies the target cuvette contains data.
        /// </summary>
        /// <param name="cuvetteSet">The cuvette set.</param>
        /// <returns></returns>
        internal static bool AnyTargetCuvetteContainsData(ICuvetteSection cuvetteSet)
        {
            int copiedDataCount = NumberOfCuvettesCopied;
            ushort firstCuvetteIndexToPaste = GetFirstCuvetteIndexToPaste(cuvetteSet);

            bool hasData = false;

            // Only existing cuvettes are checked; destinations that a paste would create are never
            // counted as holding data.
            for (ushort cuvetteIndex = firstCuvetteIndexToPaste;
              cuvetteIndex < cuvetteSet.CuvetteSet.Count &&
              cuvetteIndex - firstCuvetteIndexToPaste < copiedDataCount;
              cuvetteIndex++)
            {
                if (cuvetteSet.GetCuvetteHasData(cuvetteIndex))
                {
                    hasData = true;
                    break;
                }

            }

            return hasData;
        }

        private static ushort GetFirstCuvetteIndexToPaste(ICuvetteSection cuvetteSet)
        {
            // With no selection FirstOrDefault yields 0, so pasting starts at the first cuvette.
            var firstCuvetteIndexToPaste = (ushort)cuvetteSet.SelectedCuvetteIndices.FirstOrDefault();
            return firstCuvetteIndexToPaste;
        }

        /// <summary>
        /// Determines whether [is copied data settings not compatible] [the specified cuvette set].
        /// </summary>
        /// <param name="cuvetteSet">The cuvette set.</param>
        /// <param name="copiedDataSettings">the copied dat settings</param>
        /// <returns>
        ///   <c>true</c> if [is copied data settings not compatible] [the specified cuvette set]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsCopiedDataSettingsNotCompatible(ICuvetteSection cuvetteSet, out ReaderSettingsBase copiedDataSettings)
        {
            var readType = cuvetteSet.GetReaderDataSectionConfiguration().CurrentReaderSettings.ReadType;

            int wavelengths, timePoints;
            bool cuvetteSetHasRefRead;
            GetCuvetteParameters(
              cuvetteSet,
              out wavelengths, out timePoints,
              out cuvetteSetHasRefRead);

            string modeName = cuvetteSet.GetReaderDataSectionConfiguration().CurrentReaderSettings.GetReaderDictionary().FindStringItem("ModeName");
            string copiedModeName = mCopyReaderSettings.GetReaderDictionary().FindStringItem("ModeName");
            // Paste is compatible only when wavelength count, time point count, read type and the
            // mode name in the reader dictionary all match the copy. The mode name check throws if
            // the target's mode name is null.
            bool dataNotCompatible = !(wavelengths == mWavelengths &&
              timePoints == mTimePoints &&
              readType == mCopyReaderSettings.ReadType) ||
              !modeName.Equals(copiedModeName);
            copiedDataSettings = mCopyReaderSettings;

            return dataNotCompatible;
        }

        /// <summary>
        /// Pastes the well datapoints.
        /// </summary>
        /// <param name="cuvetteSetSection">The cuvette set section.</param>
        /// <param name="cuvetteIndex">Index of the destination cuvette.</param>
        /// <param name="selectionIndex">The copy source selection index.</param>
        /// <param name="wavelengths">The wavelengths.</param>
        /// <param name="timePoints">The time points.</param>
        private static void PasteCuvetteDatapoints(ICuvetteSection cuvetteSetSection, int cuvetteIndex, int selectionIndex,
                                       int wavelengths, int timePoints)
        {
            bool cuvetteSetHasRefRead;
            // The passed wavelengths and time points are overwritten by the target's own
            // parameters, so the target's layout decides how many points are written.
            GetCuvetteParameters(
              cuvetteSetSection,
              out wavelengths, out timePoints,
              out cuvetteSetHasRefRead);
            // Loops on the selected time
            for (ushort wavelengthIndex = 0; wavelengthIndex < wavelengths; wavelengthIndex++)
            {
                for (ushort timeIndex = 0; timeIndex < timePoints; timeIndex++)
                {
                    // copies the raw measurement
                    if (mSelectedCuvetteHasData[selectionIndex])
                    {
                        SetMeasurementValuesFromClipboard(cuvetteSetSection, cuvetteIndex, selectionIndex, wavelengthIndex, timeIndex);
                    }
                    // copies the ref measurement
                    if (mIsRefReadDataAvailableInClipboard)
                    {
                        SetMeasurementRefValuesFromClipboard(cuvetteSetSection, cuvetteIndex, selectionIndex, wavelengthIndex, timeIndex);
                    }
                }
            }
        }

        private static void SetMeasurementValuesFromClipboard(ICuvetteSection cuvetteSetSection,
          int cuvetteIndex,
          int selectionIndex,
          ushort spectralIndex,
          ushort timeIndex)
        {
            SoftMaxPro.Utilities.Measurement clipBoardValue = GetClipboardMeasurement(selectionIndex, spectralIndex, timeIndex, true);
            var measurement = new DocumentModelWrapper.Measurement(clipBoardValue.Value, clipBoardValue.Time);
            cuvetteSetSection.SetMeasurementValue((ushort)cuvetteIndex, timeIndex, spectralIndex, measurement);
        }

        private static void SetMeasurementRefValuesFromClipboard(ICuvetteSection cuvetteSetSection,
          int cuvetteIndex,
          int selectionIndex,
          ushort spectralIndex,
          ushort timeIndex)
        {
            SoftMaxPro.Utilities.Measurement clipBoardValue = GetClipboardMeasurement(selectionIndex, spectralIndex, timeIndex, false);
            var measurement = new DocumentModelWrapper.Measurement(clipBoardValue.Value, clipBoardValue.Time);
            cuvetteSetSection.SetMeasurementRefValue((ushort)cuvetteIndex, timeIndex, spectralIndex, measurement);
        }

        #endregion Pasting

        /// <summary>
        /// Initialize measurement structure from the non removed parameters.
        /// </summary>
        /// <param name="numberOfCuvettes">The number of cuvettes.</param>
        /// <param name="wavelengths">The wavelengths.</param>
        /// <param name="timePoints">The time points.</param>
        private static void InitializeMeasurementStruct(int numberOfCuvettes, int wavelengths, int timePoints)
        {
            // Only one row is used; the second array dimension is the selection index of the
            // copied cuvette, not its position in the cuvette set.
            const int wellRows = 1;
            int cuvettes = numberOfCuvettes;
            // These statics are read later by the table generators, the compatibility check and
            // the index math, so they must describe the buffers allocated below.
            mWavelengths = wavelengths;
            mTimePoints = timePoints;
            // Each cuvette gets one list of wavelengths x timePoints entries. Example: 2
            // wavelengths and 10 reads give 20 entries per cuvette, for both raw and ref.
            var pointsPerTimeSeries = mWavelengths * mTimePoints;

            mWellMeasurements = new List<SoftMaxPro.Utilities.Measurement>[wellRows, cuvettes];
            mRefWellMeasurements = new List<SoftMaxPro.Utilities.Measurement>[wellRows, cuvettes];
            // Reduced values are sized per cuvette here, so reduced data can only be filled after
            // the measurement buffers have been created.
            mReducedValues = new string[numberOfCuvettes];

            //List<Measurement> - contains wavelengths x timepoints elements
            for (int wellRow = 0; wellRow < wellRows; wellRow++)
            {
                for (int wellColumn = 0; wellColumn < cuvettes; wellColumn++)
                {
                    mWellMeasurements[wellRow, wellColumn] = new List<SoftMaxPro.Utilities.Measurement>();
                    mRefWellMeasurements[wellRow, wellColumn] = new List<SoftMaxPro.Utilities.Measurement>();
                    for (int measIndex = 0; measIndex < pointsPerTimeSeries; measIndex++)
                    {
                        mWellMeasurements[wellRow, wellColumn].Add(new SoftMaxPro.Utilities.Measurement());
                        mRefWellMeasurements[wellRow, wellColumn].Add(new SoftMaxPro.Utilities.Measurement());
                    }
                }
            }
        }

        /// <summary>
        /// Computes the wavelengths and the time points depending on abs spectrum or other read modes.
        /// </summary>
        /// <param name="cuvetteSetSection">The cuvette set section.</param>
        /// <param name="wavelengths">The wavelengths.</param>
        /// <param name="timePoints">The time points.</param>
        /// <param name="isRefRead">if set to <c>true</c> [is ref read].</param>
        internal static void GetCuvetteParameters(ICuvetteSection cuvetteSetSection,
          out int wavelengths, out int timePoints,
          out bool isRefRead)
        {
            ReaderSettingsBase readSettings = cuvetteSetSection.GetReaderDataSectionConfiguration().CurrentReaderSettings;
            isRefRead = cuvetteSetSection.CuvetteSetHasRef;

            if (readSettings.ReadType == ReadType.Spectrum)
            {
                wavelengths = cuvetteSetSection.GetReaderDataSectionConfiguration().CurrentReaderSettings.NumberOfSpectralSamples;
                timePoints = cuvetteSetSection.GetReaderDataSectionConfiguration().GetNumSpectralSamples();
            }
            else
            {
                wavelengths = cuvetteSetSection.GetReaderDataSectionConfiguration().CurrentReaderSettings.NumberOfSpectralSamples;
                timePoints = cuvetteSetSection.GetReaderDataSectionConfiguration().GetNumberDataSetSamples();
            }
        }

        private static int GetMeasurementIndex(int timeIndex, int spectralIndex)
        {
            // Flat index into a cuvette's measurement list is mWavelengths * timeIndex +
            // spectralIndex, so all wavelengths of one read sit next to each other. Example: with
            // 3 wavelengths, time 2 and wavelength 1 give 3 * 2 + 1 = 7. The list holds
            // mWavelengths * mTimePoints entries, as sized in InitializeMeasurementStruct.
            return mWavelengths * timeIndex + spectralIndex;
        }

        private static SoftMaxPro.Utilities.Measurement GetClipboardMeasurement(int selectionIndex, int spectralIndex, int timeIndex, bool isRawData)
        {
            List<SoftMaxPro.Utilities.Measurement>[,] measurements = isRawData ? mWellMeasurements : mRefWellMeasurements;
            int internalIndex = GetMeasurementIndex(timeIndex, spectralIndex);
            var result = new SoftMaxPro.Utilities.Measurement();
            // An index past the end of the list yields a fresh default Measurement instead of
            // throwing, so pasting into a larger layout writes default values for the extra
            // points.
            if (internalIndex < measurements[0, selectionIndex].Count)
            {
                result = measurements[0, selectionIndex][internalIndex];
            }
            return result;
        }

        private static SoftMaxPro.Utilities.Measurement ConvertStringToMeasurement(string valueString)
        {
            // An empty string pastes as a default measurement rather than failing.
            if (string.IsNullOrEmpty(valueString)) return new SoftMaxPro.Utilities.Measurement();
            double value;
            // Parsing uses the current culture, the same one used for formatting copies, so
            // decimal separators round-trip within one locale.
            if (double.TryParse(valueString, NumberStyles.Float, mConvertCulture, out value))
            {
                var result = new SoftMaxPro.Utilities.Measurement();
                result.Value = value;
                return result;
            }
            return null;
        }

        /// <summary>
        /// Clipboards the contains text.
        /// </summary>
        /// <returns></returns>
        public static bool ClipboardContainsText()
        {
            return Clipboard.ContainsText();
        }

        /// <summary>
        /// This class is to do data string formatting for the external plate copy paste.
        /// </summary>
        private class ClipboardDataGenerator
        {

            private List<SoftMaxPro.Utilities.Measurement>[,] mWellMeasurements;
            private List<SoftMaxPro.Utilities.Measurement>[,] mRefWellMeasurements;
            private int mWavelengths = 1; // this ist to 1 at start but will be updated as soon as the Clipboard is used...
            private int mTimePoints = 1; // this ist to 1 at start but will be updated as soon as the Clipboard is used...

            /// <summary>
            /// Initializes a new instance of the <see cref="ClipboardDataGenerator"/> class.
            /// </summary>
            /// <param name="wellMeasurements">The well measurements.</param>
            /// <param name="refWellMeasurements">The ref well measurements.</param>
            /// <param name="wavelengths">The wavelengths.</param>
            /// <param name="timePoints">The time points.</param>
            public ClipboardDataGenerator(List<SoftMaxPro.Utilities.Measurement>[,] wellMeasurements, List<SoftMaxPro.Utilities.Measurement>[,] refWellMeasurements, int wavelengths, int timePoints)
            {
                mWellMeasurements = wellMeasurements;
                mRefWellMeasurements = refWellMeasurements;
                mWavelengths = wavelengths;
                mTimePoints = timePoints;
            }

            /// <summary>
            /// Makes the endpoint clipboard strings.
            /// </summary>
            /// <returns></returns>
            public string MakeEndpointClipboardStrings()
            {
                StringBuilder tableRaw = new StringBuilder();
                StringBuilder tableRef = new StringBuilder();
                StringBuilder tableRawMinusRef = new StringBuilder();
                tableRaw.Append(Resources.Temperature);
                tableRef.Append(Resources.Ref);
                tableRawMinusRef.Append(Resources.RawMinusRef);

                string columnLabels = CreateColumnLabelsForSelectedCuvettes() + NewLine;
                AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, tableRawMinusRef, columnLabels);

                // The temperature appears only on the first wavelength row; it is cleared after
                // the first pass so later rows leave that cell empty.
                string tempStr = FormatTemperatureValueForCopy(mReadTemperature[0]);

                for (int wlIndex = 0; wlIndex < mWavelengths; wlIndex++)
                {
                    AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, tableRawMinusRef, tempStr);

                    // For each cuvette in well, add it's raw and ref value to the tables
                    for (int cellIndex = 0; cellIndex < CuvetteSetSectionClipboard.mSelectedCuvetteIndices.Length; cellIndex++)
                    {
                        double rawValue = mWellMeasurements[0, cellIndex][wlIndex].Value;
                        tableRaw.Append(FormatMeasurementValueForCopy(rawValue));
                        double refValue = mRefWellMeasurements[0, cellIndex][wlIndex].Value;
                        tableRef.Append(FormatMeasurementValueForCopy(refValue));
                        tableRawMinusRef.Append(FormatRawMinusRefValueForCopy(rawValue, refValue));
                    }
                    AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, tableRawMinusRef, NewLine);
                    tempStr = "";
                }
                // The raw minus ref table is last, so only the raw and ref tables get a blank
                // separating line.
                AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, null, NewLine); //All tables are now the same size, insert an empty line
                tableRaw.Append(tableRef);
                tableRaw.Append(tableRawMinusRef);

                return tableRaw.ToString();
            }

            /// <summary>
            /// Makes the reduced data clipboard strings.
            /// </summary>
            /// <param name="hasTimeColumn">if set to <c>true</c> [has time column].</param>
            /// <returns></returns>
            public static string MakeReducedDataClipboardStrings(bool hasTimeColumn)
            {

                var result = new StringBuilder();
                // Reduced table headers carry an extra leading tab for the time column, matching
                // the value row below.
                result.Append(hasTimeColumn ? NewColumn : "");
                result.Append(CreateColumnLabelsForSelectedCuvettes());
                result.Append(NewLine);

                StringBuilder reducedValueStr = new StringBuilder();
                if (hasTimeColumn) reducedValueStr.Append(NewColumn);
                for (int cellIndex = 0; cellIndex < CuvetteSetSectionClipboard.mSelectedCuvetteIndices.Length; cellIndex++)
                {
                    // Guards against fewer reduced values than selected cuvettes, so any extra
                    // cuvettes get no cell.
                    if (cellIndex < CuvetteSetSectionClipboard.mReducedValues.Length)
                    {
                        reducedValueStr.Append(NewColumn);
                        reducedValueStr.Append(CuvetteSetSectionClipboard.mReducedValues[cellIndex]);
                    }
                }
                result.Append(reducedValueStr);
                result.Append(NewLine);
                return result.ToString();
            }

            /// <summary>
            /// Makes the graph wells clipboard strings.
            /// </summary>
            /// <returns></returns>
            public string MakeGraphWellsClipboardStrings()
            {
                // Uses the read type saved at copy time, not the target's current settings.
                return CopyReaderSettings.ReadType == ReadType.Spectrum ? MakeSpectrumClipboardStrings() : MakeKineticClipboardStrings();
            }

            /// <summary>
            /// Makes the kinetic clipboard strings.
            /// </summary>
            /// <returns></returns>
            private string MakeKineticClipboardStrings()
            {
                StringBuilder tableRaw = new StringBuilder();
                StringBuilder tableRef = new StringBuilder();
                StringBuilder tableRawMinusRef = new StringBuilder();
                tableRaw.Append(Resources.Time);
                tableRef.Append(Resources.Ref);
                tableRawMinusRef.Append(Resources.RawMinusRef);

                string columnLabels = NewColumn + CreateColumnLabelsForTemperatureAndBeyond() + NewLine;
                AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, tableRawMinusRef, columnLabels);

                // Row times are computed as interval x read index rather than taken from stored
                // measurement times. Example: a 30 s interval at read 4 prints 00:02:00.
                double timeIntervalSeconds = CopyReaderSettings.TimeIntervalInSeconds;
                for (int wavelengthIndex = 0; wavelengthIndex < mWavelengths; wavelengthIndex++)
                {
                    for (int timeIndex = 0; timeIndex < mTimePoints; timeIndex++)
                    {
                        // Add time to tables
                        string timeStr = GetTimeAsString(timeIntervalSeconds * timeIndex);
                        AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, tableRawMinusRef, timeStr);

                        // Add temperature to tables
                        string tempStr = NewColumn + FormatTemperatureValueForCopy(mReadTemperature[timeIndex]);
                        AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, tableRawMinusRef, tempStr);

                        // For each cuvette in well, add it's raw and ref value to the tables
                        int internalIndex = GetMeasurementIndex(timeIndex, wavelengthIndex);
                        for (int cellIndex = 0; cellIndex < CuvetteSetSectionClipboard.mSelectedCuvetteIndices.Length; cellIndex++)
                        {
                            double rawValue = mWellMeasurements[0, cellIndex][internalIndex].Value;
                            tableRaw.Append(FormatMeasurementValueForCopy(rawValue));
                            double refValue = mRefWellMeasurements[0, cellIndex][internalIndex].Value;
                            tableRef.Append(FormatMeasurementValueForCopy(refValue));
                            tableRawMinusRef.Append(FormatRawMinusRefValueForCopy(rawValue, refValue));
                        }
                        AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, tableRawMinusRef, NewLine);
                    }
                    // A blank line separates the block of each wavelength.
                    AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, tableRawMinusRef, NewLine);
                }

                tableRaw.Append(tableRef);
                tableRaw.Append(tableRawMinusRef);

                return tableRaw.ToString();
            }

            /// <summary>
            /// Adds all clipboard buffers.
            /// </summary>
            /// <param name="sb1">The sb1.</param>
            /// <param name="sb2">The sb2.</param>
            /// <param name="sb3">The SB3.</param>
            /// <param name="value">The value.</param>
            private static void AddCommonStringToAllClipboardBuffers(StringBuilder sb1, StringBuilder sb2, StringBuilder sb3, string value)
            {
                if (sb1 != null)
                {
                    sb1.Append(value);
                }

                if (sb2 != null)
                {
                    sb2.Append(value);
                }

                if (sb3 != null)
                {
                    sb3.Append(value);
                }
            }

            /// <summary>
            /// Creates the column labels for temperature and beyond.
            /// </summary>
            /// <returns></returns>
            private static string CreateColumnLabelsForTemperatureAndBeyond()
            {
                return Resources.Temperature + CreateColumnLabelsForSelectedCuvettes();
            }

            /// <summary>
            /// Creates the column labels for selected cuvettes.
            /// </summary>
            /// <returns></returns>
            private static string CreateColumnLabelsForSelectedCuvettes()
            {
                StringBuilder sb = new StringBuilder();
                for (int cellIndex = 0; cellIndex < CuvetteSetSectionClipboard.mCuvetteNames.Length; cellIndex++)
                {
                    sb.Append(NewColumn);
                    sb.Append(CuvetteSetSectionClipboard.mCuvetteNames[cellIndex]);
                }
                return sb.ToString();
            }

            /// <summary>
            /// Makes the spectrum clipboard strings.
            /// </summary>
            /// <returns></returns>
            private string MakeSpectrumClipboardStrings()
            {
                ReaderSettingsBase readSettings = CopyReaderSettings;
                double startWavelength = readSettings.GetSpectrumStartWavelength();
                double stepWavelength = readSettings.GetSpectrumStepWavelength();

                StringBuilder tableRaw = new StringBuilder();
                StringBuilder tableRef = new StringBuilder();
                StringBuilder tableRawMinusRef = new StringBuilder();
                tableRaw.Append(Resources.Wavelength);
                tableRef.Append(Resources.Ref);
                tableRawMinusRef.Append(Resources.RawMinusRef);

                string columnLabels = NewColumn + CreateColumnLabelsForTemperatureAndBeyond() + NewLine;
                AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, tableRawMinusRef, columnLabels);

                for (int wavelengthIndex = 0; wavelengthIndex < mWavelengths; wavelengthIndex++)
                {
                    // Add wavelength to tables
                    var spectrumValue = startWavelength + wavelengthIndex * stepWavelength;
                    string wavelengthStr = spectrumValue.ToString("#0", CuvetteSetSectionClipboard.mConvertCulture) + NewColumn;
                    AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, tableRawMinusRef, wavelengthStr);

                    // Add temperature to tables
                    string tempStr = FormatTemperatureValueForCopy(mReadTemperature[wavelengthIndex]);
                    AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, tableRawMinusRef, tempStr);

                    // For each cuvette in well, add it's raw and ref value to the tables
                    int internalIndex = GetMeasurementIndex(0, wavelengthIndex);

                    for (int cellIndex = 0; cellIndex < CuvetteSetSectionClipboard.mSelectedCuvetteIndices.Length; cellIndex++)
                    {
                        double rawValue = mWellMeasurements[0, cellIndex][internalIndex].Value;
                        tableRaw.Append(FormatMeasurementValueForCopy(rawValue));
                        double refValue = mRefWellMeasurements[0, cellIndex][internalIndex].Value;
                        tableRef.Append(FormatMeasurementValueForCopy(refValue));
                        tableRawMinusRef.Append(FormatRawMinusRefValueForCopy(rawValue, refValue));
                    }
                    AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, tableRawMinusRef, NewLine);
                }
                AddCommonStringToAllClipboardBuffers(tableRaw, tableRef, null, NewLine); //All tables are now the same size, insert an empty line
                tableRaw.Append(tableRef);
                tableRaw.Append(tableRawMinusRef);

                return tableRaw.ToString();
            }

            private static string FormatMeasurementValueForCopy(double value)
            {
                // Measured values print with at most six decimals and no trailing zeros; NaN
                // values print as the reason text for that NaN.
                if (!double.IsNaN(value)) return NewColumn + value.ToString("#0.######", CuvetteSetSectionClipboard.mConvertCulture);

                var reasonCode = SMPNaNUtility.WhatNAN(value);
                return NewColumn + NaNUtility.ReasonForNaNConversionUtility.GetReasonString(reasonCode);
            }

            private static string FormatRawMinusRefValueForCopy(double rawValue, double refValue)
            {
                // A missing raw value leaves an empty cell rather than a reason text.
                if (double.IsNaN(rawValue)) return NewColumn;
                // if no ref is available, display the raw value instead
                var calculatedValue = double.IsNaN(refValue) ? rawValue : rawValue - refValue;
                return NewColumn + calculatedValue.ToString("#0.######", CuvetteSetSectionClipboard.mConvertCulture);
            }

            private static string FormatTemperatureValueForCopy(float value)
            {
                // Unset temperatures print as an empty cell.
                if (float.IsNaN(value)) return "";
                return value.ToString("#0.0", CuvetteSetSectionClipboard.mConvertCulture);
            }

            private int GetMeasurementIndex(int timeIndex, int spectralIndex)
            {
                // Must stay identical to the outer GetMeasurementIndex, because the tables read
                // back the lists with the layout used when they were filled. Example: 2
                // wavelengths, time 4, wavelength 0 give index 8.
                return mWavelengths * timeIndex + spectralIndex;
            }

            private static string GetTimeAsString(double seconds)
            {
                // The value is truncated to whole seconds; format "c" prints the invariant
                // hh:mm:ss form, with days prefixed for 24 hours or more.
                return new TimeSpan(0, 0, 0, (int)seconds).ToString("c", CuvetteSetSectionClipboard.mConvertCulture); //constant format in HH:MM:SS
            }
        }
    }
}
