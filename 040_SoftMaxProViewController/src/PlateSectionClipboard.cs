/*
 * Copies plate measurements through the clipboard and pastes them back into a plate, and also
 * defines SectionTreeNodeModel, a tree node that wraps a section and holds child nodes.
 * PlateSectionClipboard is static, so one set of fields is shared across every plate in the
 * process. A copy fills the flat per-well buffer mWellMeasurements, saves the reader, display and
 * reduction settings, and returns text for the external clipboard. SetClipboard writes text plus a
 * hidden format named after this process; GetClipboardValues and CopyHasInternalData check that
 * marker. A paste then either replays the internal buffer or parses the text into the same buffer
 * and replays that. Imported file data takes its own path, reading through a delegate rather than
 * the buffer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using DocumentModelWrapper;
using GALRARIX.Import.Interfaces;
using GALRARIX.PlateControl.WellControls.ViewModel;
using SoftMaxPro.Constants;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.DisplayModel;
using SoftMaxPro.ViewController.SerializationModel;
using SoftMaxPro.ViewController.ViewModel;
using Measurement = SoftMaxPro.Utilities.Measurement;
using Trace = System.Diagnostics.Trace;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// A tree node for one section: Name comes from the wrapped section, and ChildSections holds
    /// the nested nodes.
    /// </summary>
    public class SectionTreeNodeModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NodeModel
    {
        private BaseSection mBaseSection;
        /// <summary>
        /// Created with the node, so ChildSections and the subscribe methods never see null, even
        /// after the parameterless constructor.
        /// </summary>
        private ObservableCollection<SectionTreeNodeModel> mSectionTreeItems = new ObservableCollection<SectionTreeNodeModel>();

        public SectionTreeNodeModel(BaseSection baseSection)
        {
            mBaseSection = baseSection;
        }

        /// <summary>
        /// Leaves the section null, so Name returns an empty string and FindNodeOfSection matches
        /// this node only when searching for null.
        /// </summary>
        public SectionTreeNodeModel()
        {
        }

        public BaseSection SectionModel
        {
            get { return mBaseSection; }
        }

        public ObservableCollection<SectionTreeNodeModel> ChildSections
        {
            get { return mSectionTreeItems; }
        }

        public override string Name
        {
            get
            {
                if (mBaseSection != null)
                {
                    return mBaseSection.Name;
                }
                else
                    return string.Empty;
            }
            // The assigned value is discarded; the name is always read from the wrapped section.
            set
            {
            }
        }

        /// <summary>
        /// Each call attaches the handler again, so calls should pair with
        /// UnsubscribeToItemsCollectionChanged to avoid duplicate notifications.
        /// </summary>
        public override void SubscribeToItemsCollectionChanged()
        {
            mSectionTreeItems.CollectionChanged += ItemsCollectionChanged;
        }

        public override void UnsubscribeToItemsCollectionChanged()
        {
            mSectionTreeItems.CollectionChanged -= ItemsCollectionChanged;
        }

        /// <summary>
        /// Expose to ViewController, so it can manually reorder the TreeView after an experiment load.
        /// </summary>
        /// <param name="sectionNode"></param>
        internal void Add(SectionTreeNodeModel sectionNode)
        {
            mSectionTreeItems.Add(sectionNode);
        }

        /// <summary>
        /// Find the Tree Node model that holds the sent section.
        /// Typically used, after the experiment is loaded, to select the first section.
        /// </summary>
        /// <param name="searchSection">the section to look for</param>
        /// <returns>the found node, or null</returns>
        public SectionTreeNodeModel FindNodeOfSection(BaseSection searchSection)
        {
            // Depth-first search that checks this node before its children and returns the first
            // match in that order; comparison uses ==.
            if (mBaseSection == searchSection)
                return this;
            else
            {
                foreach (SectionTreeNodeModel subsection in this.ChildSections)
                {
                    var foundNode = subsection.FindNodeOfSection(searchSection);
                    if (foundNode != null)
                        return foundNode;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// All state is static: a copy overwrites what an earlier copy stored, and every paste reads
    /// the most recent copy or parse.
    /// </summary>
    internal static class PlateSectionClipboard
    {
        /// <summary>
        /// The clipboard provider addresses a value by row, column, spectral and time index; the
        /// import provider adds a well point index.
        /// </summary>
        internal delegate Measurement GetMeasurementFromClipboardProvider(int rowIndex, int colIndex, int spectralIndex, int timeIndex);
        internal delegate Measurement GetMeasurementFromImportedData(int rowIndex, int colIndex, int wellPointIndex, int spectralIndex, int timeIndex);

        /// <summary>
        /// One list per well, indexed by GetMeasurementIndex. InitializeMeasurementStruct sizes it
        /// at Wavelengths × TimePoints, and a text paste replaces it with the parsed result.
        /// </summary>
        private static List<Measurement>[,] mWellMeasurements;
        private static int mWavelengths = 1;
        private static int mKineticTimePoints = 1;
        private static int mDataRows;
        private static int mDataColumns;
        private static int mAvailableTimePoints; // number of time points for measurements available in raw PlateData file, per well

        /// <summary>
        /// Includes the process id, so a marker written by another running instance is not treated
        /// as internal data here.
        /// </summary>
        public static readonly string HiddenFormatName = $"SMPPlate{System.Diagnostics.Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture)}";

        /// <summary>
        /// Snapshots taken at copy time and applied to each clone during an internal paste.
        /// </summary>
        private static ReaderSettingsBase mCopyReaderSettings;
        private static DisplayOptions mCopyDisplayOptions;
        private static DataReductionSettings mCopyDataReductionSettings;

        // These are copied in case we need to fetch dataA for 990/998
        private static double mPathCheck990;
        /// <summary>
        /// Both path check constants are read from the first clone when the copy is made.
        /// </summary>
        private static double mPathCheck998;

        /// <summary>
        /// All clipboard reads and writes in this class go through this service instance.
        /// </summary>
        private static IClipboardService Clipboard = new ClipboardService();
        /// <summary>
        /// Captured once at type initialisation and handed to the text parser on every external
        /// paste.
        /// </summary>
        private static CultureInfo mConvertCulture = CultureInfo.CurrentCulture;
        /// <summary>
        /// Set by CreateInternalCopyOfPlateData; while false, an internal paste updates clone
        /// settings but writes no measurements.
        /// </summary>
        private static bool mCopiedTimePointsAreValid = false;

        /// <summary>
        /// The internal buffer is filled before the text is built. This method does not place
        /// anything on the clipboard.
        /// </summary>
        internal static string CopyPlateToClipboard(IPlateSection plate)
        {
            CreateInternalCopyOfPlateData(plate);
            return GenerateExternalClipboardString(plate);
        }

        /// <summary>
        /// Both branches read values through GetClipboardMeasurement from mWellMeasurements. The
        /// external branch first refills that buffer by parsing clipboardString.
        /// </summary>
        internal static bool PasteDataFromClipboardToPlate(IPlateSection plate, bool useInternalData, string clipboardString)
        {
            bool dataPasted;
            if (useInternalData)
                dataPasted = PasteDataFromInternalClipboardToPlate(plate, GetClipboardMeasurement);
            else
                dataPasted = PasteDataFromExternalClipboardToPlate(plate, clipboardString, GetClipboardMeasurement);
            return dataPasted;
        }

        // Paste data imported from import csv file to the selected plate
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Previously written code.")]
        internal static bool PasteImportedDataToPlate(PlateSection plate, IImportPlateData importedPlateData)
        {
            // Stored in a static property so the delegate passed below can reach it. Rows and
            // columns come from the plate, while well points, wavelengths and time points come
            // from the import.
            ImportedPlateData = importedPlateData;
            PasteImportedPlateDatapoints(plate, plate.NumberOfRows, plate.NumberOfColumns, ImportedPlateData.GetNumWellPoints(), ImportedPlateData.GetNumWavelengths(), ImportedPlateData.GetNumTimePoints(),
                GetImportedMeasurementFromImportPlateData);
            // The plate is marked as having data and true is returned even if every imported point
            // was null.
            plate.HasData = true;
            // For cloned plates, set the number of read time points to the number we copied.
            foreach (PlateCloneViewModel cloneViewModel in plate.PlateClones)
            {
                UpdateClone(plate, importedPlateData, cloneViewModel);
            }
            return true;
        }

        /// <summary>
        /// Point count per well by read type, for example: Endpoint gives 1, Kinetic the imported
        /// time points, Spectrum the imported wavelengths, WellScan the imported well points. Any
        /// other read type throws ArgumentOutOfRangeException. When called from
        /// PasteImportedDataToPlate, ImportedPlateData and importedPlateData are the same object.
        /// </summary>
        private static void UpdateClone(IPlateSection plate, IImportPlateData importedPlateData, PlateCloneViewModel cloneViewModel)
        {
            int timePoints;
            var plateSectionReaderSettings = plate.GetReaderDataSectionConfiguration().CurrentReaderSettings;
            switch (plateSectionReaderSettings.ReadType)
            {
                case ReadType.Endpoint:
                    timePoints = 1;
                    break;
                case ReadType.Kinetic:
                    timePoints = ImportedPlateData.GetNumTimePoints();
                    break;
                case ReadType.Spectrum:
                    timePoints = ImportedPlateData.GetNumWavelengths();
                    break;
                case ReadType.WellScan:
                    timePoints = importedPlateData.GetNumWellPoints();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            cloneViewModel.SetNumberPointsReadInAllWells(timePoints);
        }

        private static IImportPlateData ImportedPlateData { get; set; }

        private static Measurement GetImportedMeasurementFromImportPlateData(int rowIndex, int colIndex, int wellPointIndex,
            int spectralIndex, int timeIndex)
        {
            // A null result is skipped by PasteImportedPlateDatapoints, so no import yields no
            // writes.
            if (ImportedPlateData == null)
                return null;
            return GetMeasurementFromImportPlateData(rowIndex, colIndex, wellPointIndex, spectralIndex, timeIndex);
        }

        private static Measurement GetMeasurementFromImportPlateData(int rowIndex, int colIndex, int wellPointIndex, int spectralIndex, int timeIndex)
        {
            // GetWellData takes the time index before the spectral index, the reverse of this
            // method's parameter order.
            IRawDataPoint inRawDataPoint = ImportedPlateData.GetWellData(rowIndex, colIndex, wellPointIndex, timeIndex, spectralIndex);
            if (inRawDataPoint == null)
                return null;
            Measurement retMeasurement = new Measurement()
            {
                Value = inRawDataPoint.GetRawValue(),
                ValueB = inRawDataPoint.GetRawValueB(),
                Time = inRawDataPoint.GetTime(),
                TimeB = inRawDataPoint.GetTimeB()
            };
            return retMeasurement;
        }

        private static bool PasteDataFromInternalClipboardToPlate(IPlateSection plate, GetMeasurementFromClipboardProvider measurementProvider)
        {
            bool dataPasted = false;
            // The flag compares time sample counts at copy time. When it is false, no measurements
            // are written and false is returned.
            if (mCopiedTimePointsAreValid)
            {
                PlateParams plateParams = GetPlateParameters(plate);
                PastePlateDatapoints(plate, plateParams, measurementProvider);

                dataPasted = true;
            }
            // This runs whether or not data was pasted, giving every clone the point count, path
            // check constants and settings saved at copy time.
            foreach (PlateCloneViewModel cloneViewModel in plate.PlateClones)
            {
                cloneViewModel.SetNumberPointsReadInAllWells(mAvailableTimePoints);
                cloneViewModel.SetPathCheckWavelengthConstants(mPathCheck990, mPathCheck998);
                cloneViewModel.ReductionSettings = mCopyDataReductionSettings;
                cloneViewModel.CurrentDisplayOptions = mCopyDisplayOptions;
            }
            return dataPasted;
        }

        /// <summary>
        /// Returns the reader settings cloned by the last copy in this process, or null if no copy
        /// has run.
        /// </summary>
        internal static ReaderSettingsBase GetCopiedDataSettings(IPlateSection plate)
        {
            return mCopyReaderSettings;
        }

        private static bool PasteKineticDataFromExternalClipboardToPlate(IPlateSection plate, string clipboardString, GetMeasurementFromClipboardProvider measurementProvider)
        {
            bool dataPasted = false;
            PlateParams plateParams = GetPlateParameters(plate);

            var utility = new PlateDataConversionUtility { ConvertCulture = mConvertCulture };
            // Refuses plates configured for external measurements. Otherwise the text must parse
            // for the plate's rows, columns, wavelengths and time points.
            if (!ReaderSettingsHelper.IsConfiguredForExternalMeasurements(plate.GetReaderDataSectionConfiguration().CurrentReaderSettings)
                && utility.CreatePlateModelKineticData(clipboardString, plateParams.Rows, plateParams.Columns,
                    plateParams.Wavelengths, plateParams.TimePoints))
            {
                // The parsed result replaces the buffer, and mWavelengths is reset so
                // GetMeasurementIndex matches the parsed layout.
                mWellMeasurements = utility.GetWellMeasurements();
                mWavelengths = plateParams.Wavelengths;

                // Initially, all clones are set from info on the selected plate clone.
                foreach (var cloneViewModel in plate.PlateClones)
                {
                    // Each clone gets the full time point count before values are written.
                    cloneViewModel.SetNumberPointsReadInAllWells(plateParams.TimePoints);
                }

                PastePlateDatapoints(plate, plateParams, measurementProvider);

                dataPasted = true;
            }
            return dataPasted;
        }

        /// <summary>
        /// Pastes data from clipboard to the plate
        /// </summary>
        /// <param name="plate"></param>
        /// <param name="clipboardString"></param>
        /// <param name="measurementProvider"></param>
        /// <returns>true if data was pasted, false otherwise</returns>
        private static bool PasteDataFromExternalClipboardToPlate(IPlateSection plate, string clipboardString, GetMeasurementFromClipboardProvider measurementProvider)
        {
            bool dataPasted = false;
            try 
            {
                // Any non-endpoint well type takes the kinetic parser. Its exceptions are also
                // caught below because the return sits inside the try.
                if (plate.GetReaderDataSectionConfiguration().InstrumentSettingsWellType != SMPWellType.EndpointWell)
                {
                    return PasteKineticDataFromExternalClipboardToPlate(plate, clipboardString, measurementProvider);
                }

                PlateParams plateParams = GetPlateParameters(plate);
                var utility = new PlateDataConversionUtility { ConvertCulture = mConvertCulture };
                if (plate.GetReaderDataSectionConfiguration().InstrumentSettingsWellType == SMPWellType.EndpointWell
                    && !ReaderSettingsHelper.IsConfiguredForExternalMeasurements(plate.GetReaderDataSectionConfiguration().CurrentReaderSettings)
                    && utility.CreatePlateModelEndpointData(clipboardString, plateParams.Rows, plateParams.Columns,
                        plateParams.Wavelengths, plateParams.TimePoints))
                {
                    // Parsing used the plate's full time point count, but only time index 0 is
                    // written back for each wavelength. PlateParams is a struct, so this change
                    // stays local.
                    plateParams.TimePoints = 1;
                    mWellMeasurements = utility.GetWellMeasurements();
                    mWavelengths = plateParams.Wavelengths;

                    // Initially, all clones are set from info on the selected plate clone.
                    foreach (var cloneViewModel in plate.PlateClones)
                    {
                        cloneViewModel.SetNumberPointsReadInAllWells(1);
                    }

                    PastePlateDatapoints(plate, plateParams, measurementProvider);

                    dataPasted = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception is traced and the paste reports false.
                System.Diagnostics.Trace.WriteLine("Error pasting data from clipboard: " + ex.Message);
            }
            return dataPasted;
        }

        /// <summary>
        /// The accessors below have no bounds check. An index outside the buffer throws from the
        /// array or list indexer.
        /// </summary>
        public static double GetMeasurementValue(int rowIndex, int columnIndex, int wavelengthIndex, int timeIndex)
        {
            int measurementIndex = GetMeasurementIndex(timeIndex, wavelengthIndex);
            return mWellMeasurements[rowIndex, columnIndex][measurementIndex].Value;
        }
        public static int GetMeasurementReason(int rowIndex, int columnIndex, int wavelengthIndex, int timeIndex)
        {
            int measurementIndex = GetMeasurementIndex(timeIndex, wavelengthIndex);
            // Returns the code from SMPNaNUtility.WhatNAN for the stored value.
            return SMPNaNUtility.WhatNAN(mWellMeasurements[rowIndex, columnIndex][measurementIndex].Value);
        }

        public static double GetMeasurementTime(int rowIndex, int columnIndex, int wavelengthIndex, int timeIndex)
        {
            int measurementIndex = GetMeasurementIndex(timeIndex, wavelengthIndex);
            return mWellMeasurements[rowIndex, columnIndex][measurementIndex].Time;
        }

        public static double GetMeasurementValueB(int rowIndex, int columnIndex, int wavelengthIndex, int timeIndex)
        {
            int measurementIndex = GetMeasurementIndex(timeIndex, wavelengthIndex);
            return mWellMeasurements[rowIndex, columnIndex][measurementIndex].ValueB;
        }
        public static int GetMeasurementReasonB(int rowIndex, int columnIndex, int wavelengthIndex, int timeIndex)
        {
            int measurementIndex = GetMeasurementIndex(timeIndex, wavelengthIndex);
            return SMPNaNUtility.WhatNAN(mWellMeasurements[rowIndex, columnIndex][measurementIndex].ValueB);
        }

        public static double GetMeasurementTimeB(int rowIndex, int columnIndex, int wavelengthIndex, int timeIndex)
        {
            int measurementIndex = GetMeasurementIndex(timeIndex, wavelengthIndex);
            return mWellMeasurements[rowIndex, columnIndex][measurementIndex].TimeB;
        }

        private static void CreateInternalCopyOfPlateData(IPlateSection plate)
        {
            // mCopiedTimePointsAreValid compares the clone's NumberOfTimeSamples with the live
            // settings' value just after cloning.
            mCopyReaderSettings = (ReaderSettingsBase)plate.GetReaderDataSectionConfiguration().CurrentReaderSettings.Clone();
            mCopiedTimePointsAreValid = mCopyReaderSettings.NumberOfTimeSamples == plate.GetReaderDataSectionConfiguration().CurrentReaderSettings.NumberOfTimeSamples;
            mCopyDisplayOptions = plate.SelectedPlateClone.CurrentDisplayOptions.DeepClone();
            mCopyDataReductionSettings = plate.SelectedPlateClone.ReductionSettings.Clone();
            // Read from PlateClones[0], so the plate needs at least one clone. The 900-named
            // getter feeds the 990 field.
            mPathCheck990 = plate.PlateClones[0].ModelPlateSection.GetPathCheckWavelength900Constant();
            mPathCheck998 = plate.PlateClones[0].ModelPlateSection.GetPathCheckWavelength998Constant();

            // Spectrum reads loop time before wavelength, but both fill methods write through the
            // same index, so the buffer layout is the same.
            if (plate.GetReaderDataSectionConfiguration().CurrentReaderSettings.ReadType == ReadType.Spectrum)
            {
                FillSpectrumPlateDataFromModel(plate);
            }
            else
            {
                FillPlateDataFromModel(plate);
            }
            // Taken from the selected clone and later applied to every clone on an internal paste.
            mAvailableTimePoints = plate.SelectedPlateClone.GetMaximumPointsReadInAllWells();
        }

        private static string GenerateExternalClipboardString(IPlateSection plate)
        {
            SerializablePlateSection copyPlateData = plate.GetSerializablePlateSection();
            var displayOptions = plate.GetReaderDataSectionConfiguration().CurrentDisplayOptions.GetDisplayOptionBasedExportOption();

            // Endpoint reads are exported in plate layout and all other read types in time layout,
            // using the export option derived from the current display options.
            var generatedText = (plate.GetReaderDataSectionConfiguration().CurrentReaderSettings.ReadType == ReadType.Endpoint)
                ? copyPlateData.CopyDataAsPlateFormat(displayOptions)
                : copyPlateData.CopyDataAsTimeFormat(displayOptions);
            return generatedText;
        }

        /// <summary>
        /// Reduced display wins over raw-with-reduced, and raw is the fallback.
        /// </summary>
        public static ExportOption GetDisplayOptionBasedExportOption(this DisplayOptions displayOptions)
        {
            if (displayOptions.IsReducedDataSelected)
                return ExportOption.Reduced;

            if (displayOptions.RawDataOptions.IsWithReducedNumberSelected)
                return ExportOption.RawAndReduced;

            return ExportOption.Raw;
        }

        private static void FillPlateDataFromModel(IPlateSection plate)
        {
            var plateParams = GetPlateParameters(plate);

            // The buffer is rebuilt from scratch, discarding whatever the previous copy or parse
            // left there.
            InitializeMeasurementStruct(plateParams);

            for (ushort rowIndex = 0; rowIndex < plateParams.Rows; rowIndex++)
            {
                for (ushort colIndex = 0; colIndex < plateParams.Columns; colIndex++)
                {
                    for (ushort wavelengthIndex = 0; wavelengthIndex < plateParams.Wavelengths; wavelengthIndex++)
                    {
                        for (ushort timeIndex = 0; timeIndex < plateParams.TimePoints; timeIndex++)
                        {
                            // Raw values come from the first clone for every well, whichever clone
                            // is selected.
                            Measurement measurement = GetMeasurementValuesForClipboard(plate, rowIndex, colIndex, timeIndex, wavelengthIndex, plateParams.IsFpReadMode);
                            // Measurement is a reference type, so the MapData added below after
                            // storing still reaches the buffer entry.
                            SetClipboardMeasurement(rowIndex, colIndex, wavelengthIndex, timeIndex, measurement);
                            if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(plate.GetReaderDataSectionConfiguration().CurrentReaderSettings))
                            {
                                var planOrCuvetteSectionAccess =
                                    plate.ModelPlateOrCuvetteSetSection as DocumentModelInterface.IPlateDataAccess;
                                if (planOrCuvetteSectionAccess != null)
                                {
                                    var dataTypes = planOrCuvetteSectionAccess.GetExternalMeasurementDataTypes();
                                    if (dataTypes != null)
                                    {
                                        // Values come from GetExternalMeasurementValue, which
                                        // takes only row and column, so every wavelength and time
                                        // point of a well gets the same map. Dictionary.Add throws
                                        // if the data types contain a duplicate name.
                                        measurement.MapData = new Dictionary<string, double>();
                                        foreach (var dataType in dataTypes)
                                        {
                                            var mapDataValue = plate.SelectedPlateClone.GetExternalMeasurementValue(rowIndex, colIndex, dataType);
                                            measurement.MapData.Add(dataType, mapDataValue);

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void FillSpectrumPlateDataFromModel(IPlateSection plate)
        {
            var plateParams = GetPlateParameters(plate);

            InitializeMeasurementStruct(plateParams);

            for (ushort rowIndex = 0; rowIndex < plateParams.Rows; rowIndex++)
            {
                for (ushort colIndex = 0; colIndex < plateParams.Columns; colIndex++)
                {
                    for (ushort timeIndex = 0; timeIndex < plateParams.TimePoints; timeIndex++)
                    {
                        for (ushort wavelengthIndex = 0; wavelengthIndex < plateParams.Wavelengths; wavelengthIndex++)
                        {
                            Measurement measurement = GetMeasurementValuesForClipboard(plate, rowIndex, colIndex, timeIndex, wavelengthIndex, plateParams.IsFpReadMode);

                            SetClipboardMeasurement(rowIndex, colIndex, wavelengthIndex, timeIndex, measurement);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the paste and copy shape from the plate's current reader configuration.
        /// </summary>
        private static PlateParams GetPlateParameters(IPlateSection plate)
        {
            PlateParams plateParams;
            var readerSettings = plate.GetReaderDataSectionConfiguration().CurrentReaderSettings;
            plateParams.IsFpReadMode = readerSettings.GetReaderDictionary().FindBoolItem("IsFluorescencePolarization");
            plateParams.Rows = plate.NumberOfRows;
            plateParams.Columns = plate.NumberOfColumns;

            if (readerSettings.ReadType == ReadType.Spectrum)
            {
                // In a Spectrum Read, the "user wavelengths" are in the time spot.
                plateParams.Wavelengths = plate.GetReaderDataSectionConfiguration().CurrentReaderSettings.NumberOfSpectralSamples;
                // Spectrum example: the user wavelength count goes in Wavelengths and the spectral
                // sample count in TimePoints.
                plateParams.TimePoints = plate.GetReaderDataSectionConfiguration().GetNumSpectralSamples(); // Where the hidden wavelenths are.
            }
            else
            {
                plateParams.Wavelengths = plate.GetReaderDataSectionConfiguration().GetNumSpectralSamples();
                plateParams.TimePoints = plate.GetReaderDataSectionConfiguration().GetNumberDataSetSamples();
            }
            if (readerSettings.IsPathCheckUsed)
            {
                // Path check samples add extra wavelength slots: 2 wavelengths plus 2 path check
                // samples gives 4.
                plateParams.Wavelengths += plate.SelectedPlateClone.GetNumberOfPathCheckSpectralSamples();
            }
            return plateParams;
        }

        private static Measurement GetMeasurementValuesForClipboard(IPlateSection plate, ushort rowIndex, ushort colIndex, ushort timeIndex, ushort spectralIndex, bool isFpReadMode)
        {
            // Always read from the first clone.
            DocumentModelWrapper.Measurement mc = plate.PlateClones[0].GetMeasurementRaw(rowIndex, colIndex, timeIndex, spectralIndex);
            Measurement retMeasurement = new Measurement()
            {
                Value = mc.mValue,
                Time = mc.mTime
            };
            // The B value and time are copied only in fluorescence polarization mode; otherwise
            // they keep the Measurement defaults.
            if (isFpReadMode)
            {
                retMeasurement.ValueB = mc.mValueB;
                retMeasurement.TimeB = mc.mTimeB;
            }
            return retMeasurement;
        }

        private static void InitializeMeasurementStruct(PlateParams plateParams)
        {
            mDataRows = plateParams.Rows;
            mDataColumns = plateParams.Columns;
            mWavelengths = plateParams.Wavelengths;
            mKineticTimePoints = plateParams.TimePoints;

            // Example: 2 wavelengths and 5 time points give 10 slots per well, so an 8 × 12 plate
            // gets 96 lists of 10 blank measurements.
            int tempTimePointsTimesWaveLength = mWavelengths * mKineticTimePoints;

            mWellMeasurements = new List<Measurement>[mDataRows, mDataColumns];
            for (int rowIndex = 0; rowIndex < mDataRows; rowIndex++)
            {
                for (int colIndex = 0; colIndex < mDataColumns; colIndex++)
                {
                    mWellMeasurements[rowIndex, colIndex] = new List<Measurement>();
                    for (int tempIndex = 0; tempIndex < tempTimePointsTimesWaveLength; tempIndex++)
                    {
                        mWellMeasurements[rowIndex, colIndex].Add(new Measurement());
                    }
                }
            }
        }

        private static Measurement GetClipboardMeasurement(int rowIndex, int colIndex, int spectralIndex, int timeIndex)
        {
            int measurementIndex = GetMeasurementIndex(timeIndex, spectralIndex);
            Measurement measurement = new Measurement();
            // Past the end of the well's list, a new default Measurement is returned instead of
            // null, so the paste loop writes a blank value there.
            if (measurementIndex < mWellMeasurements[rowIndex, colIndex].Count)
            {
                measurement = mWellMeasurements[rowIndex, colIndex][measurementIndex];
            }

            return measurement;
        }

        private static void SetClipboardMeasurement(int rowIndex, int colIndex, int spectralIndex, int timeIndex, Measurement inValue)
        {
            int measurementIndex = GetMeasurementIndex(timeIndex, spectralIndex);
            // Writes past the end of the well's list are dropped without notice.
            if (measurementIndex < mWellMeasurements[rowIndex, colIndex].Count)
            {
                mWellMeasurements[rowIndex, colIndex][measurementIndex] = inValue;
            }
        }

        private static int GetMeasurementIndex(int timeIndex, int spectralIndex)
        {
            // Flat per-well index with wavelength varying fastest: slot = mWavelengths * timeIndex
            // + spectralIndex. With 3 wavelengths, time point 2 at wavelength 1 gives 3 * 2 + 1 =
            // 7. mWavelengths is set wherever the buffer is filled (InitializeMeasurementStruct and
            // the two text-paste paths), so reads and writes must use the same plate shape that
            // filled the buffer.
            int measurementIndex = (mWavelengths * timeIndex) + spectralIndex;
            return measurementIndex;
        }

        private static void PasteImportedPlateDatapoints(IPlateSection plate,
            int rows, int columns,
            int wellPoints, int wavelengths, int timePoints,
            GetMeasurementFromImportedData measurementProvider)
        {
            var readerSettings = plate.GetReaderDataSectionConfiguration().CurrentReaderSettings;
            bool isFpReadMode = readerSettings.GetReaderDictionary().FindBoolItem("IsFluorescencePolarization");

            for (ushort rowIndex = 0; rowIndex < rows; rowIndex++)
            {
                for (ushort colIndex = 0; colIndex < columns; colIndex++)
                {
                    for (ushort wellPointIndex = 0; wellPointIndex < wellPoints; wellPointIndex++)
                    {
                        for (ushort importedWavelengthIndex = 0; importedWavelengthIndex < wavelengths; importedWavelengthIndex++)
                        {
                            for (ushort timeIndex = 0; timeIndex < timePoints; timeIndex++)
                            {
                                // Null results are skipped, leaving the clones' existing values at
                                // that position.
                                Measurement measurement = measurementProvider(rowIndex, colIndex, wellPointIndex, importedWavelengthIndex, timeIndex);
                                if (measurement == null)
                                    continue;

                                DocumentModelWrapper.Measurement inValue;
                                if (isFpReadMode)
                                {
                                    // In fluorescence polarization mode the B channel is included,
                                    // and the wrapper's B fields are copied back into the
                                    // measurement.
                                    inValue = new DocumentModelWrapper.Measurement(measurement.Value, measurement.ValueB, measurement.Time,
                                        measurement.TimeB);
                                    measurement.ValueB = inValue.mValueB;
                                    measurement.TimeB = inValue.mTimeB;
                                }
                                else
                                {
                                    inValue = new DocumentModelWrapper.Measurement(measurement.Value, measurement.Time);
                                }

                                
                                foreach (PlateCloneViewModel clone in plate.PlateClones)
                                {
                                    // Unlike PastePlateDatapoints, every clone is written whether
                                    // or not the well is selected. The time slot is wellPointIndex
                                    // + timeIndex, so well point 2 at time 0 goes to slot 2.
                                    clone.SetMeasurementValue(rowIndex, colIndex, (ushort)(wellPointIndex + timeIndex), importedWavelengthIndex, inValue);
                                    if (!ReaderSettingsHelper.IsConfiguredForExternalMeasurements(readerSettings))
                                        continue;
                                    // Process MapData to support external measurements
                                    if (measurement.MapData == null)
                                        continue;
                                    foreach (var dataPair in measurement.MapData)
                                    {
                                        clone.ModelPlateSection.SetMeasurement(rowIndex, colIndex,
                                            (ushort) (wellPointIndex + timeIndex),
                                            dataPair.Key, dataPair.Value);
                                        // The well is marked as read once for each map entry
                                        // written.
                                        clone.ModelPlateSection.Set_IsWellRead(rowIndex, colIndex, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Linear scan of the clone's main well view models. Returns true on the first one with the
        /// same row and column.
        /// </summary>
        public static bool IsWellSelectedForRead(PlateCloneViewModel cloneViewModel, int row, int column)
        {
            foreach (var item in cloneViewModel.GetMainWellViewModels())
            {
                if (item.RowNumber == row && item.ColumnNumber == column)
                {
                    return true;
                }
            }
            return false;
        }
        
        private static void PastePlateDatapoints(IPlateSection plate, PlateParams plateParams, GetMeasurementFromClipboardProvider measurementProvider)
        {
            // The fluorescence polarization flag is read once per paste and decides whether B
            // values are written.
            var readerSettings = plate.GetReaderDataSectionConfiguration().CurrentReaderSettings;
            bool isFpReadMode = readerSettings.GetReaderDictionary().FindBoolItem("IsFluorescencePolarization");
            for (ushort rowIndex = 0; rowIndex < plateParams.Rows; rowIndex++)
            {
                for (ushort colIndex = 0; colIndex < plateParams.Columns; colIndex++)
                {
                    for (ushort wavelengthIndex = 0; wavelengthIndex < plateParams.Wavelengths; wavelengthIndex++)
                    {
                        for (ushort timeIndex = 0; timeIndex < plateParams.TimePoints; timeIndex++)
                        {
                            Measurement measurement = measurementProvider(rowIndex, colIndex, wavelengthIndex, timeIndex);
                            // Values that are null are skipped. GetClipboardMeasurement returns a
                            // blank Measurement instead of null, so this skip does not occur
                            // through that provider.
                            if (measurement == null) //value is outside of data bounds
                            {
                                continue;
                            }

                            DocumentModelWrapper.Measurement inValue;
                            if (isFpReadMode)
                            {
                                inValue = new DocumentModelWrapper.Measurement(measurement.Value, measurement.ValueB, measurement.Time, measurement.TimeB);
                                measurement.ValueB = inValue.mValueB;
                                measurement.TimeB = inValue.mTimeB;
                            }
                            else
                            {
                                inValue = new DocumentModelWrapper.Measurement(measurement.Value, measurement.Time);
                            }

                            foreach (PlateCloneViewModel clone in plate.PlateClones)
                            {
                                // Only clones whose main wells include this position receive the
                                // value.
                                if (!IsWellSelectedForRead(clone, rowIndex, colIndex))
                                    continue;
                                clone.SetMeasurementValue(rowIndex, colIndex, timeIndex, wavelengthIndex, inValue);
                                if (!ReaderSettingsHelper.IsConfiguredForExternalMeasurements(readerSettings))
                                    continue;
                                // Process MapData to support external measurements
                                if (measurement.MapData == null)
                                    continue;
                                foreach (var dataPair in measurement.MapData)
                                {
                                    // Map data is stored at the current time index, and the well
                                    // is marked as read for each entry.
                                    clone.ModelPlateSection.SetMeasurement(rowIndex, colIndex, timeIndex, dataPair.Key, dataPair.Value);
                                    clone.ModelPlateSection.Set_IsWellRead(rowIndex, colIndex, true);
                                }

                            }
                        }
                    }
                }
            }
        }

        public static bool CopyHasInternalData()
        {
            var clipData = Clipboard.GetDataObject();

            // True only when the clipboard holds the hidden format for this process, which only
            // SetClipboard writes.
            return clipData != null && clipData.GetDataPresent(HiddenFormatName);
        }

        public static string GetClipboardValues(out bool useInternalData)
        {
            useInternalData = false;
            try
            {
                System.Windows.DataObject clipData = Clipboard.GetDataObject();
                if (clipData == null)
                    return string.Empty;
                
                // Set before the text is read, so if reading the text then throws, the method
                // returns empty while useInternalData stays true.
                useInternalData = clipData.GetDataPresent(HiddenFormatName);

                // Trailing whitespace is trimmed. Missing text makes ToString throw, which the
                // catch below turns into an empty result.
                return clipData.GetData(System.Windows.DataFormats.Text).ToString().TrimEnd();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error pasting data: " + ex.Message);
            }

            return "";
        }

        public static bool ClipboardContainsText()
        {
            return Clipboard.ContainsText();
        }

        public static bool SetClipboard(string text)
        {
            // The hidden format carries a fixed placeholder value; only its presence is checked
            // when pasting.
            DataObject clipData = new DataObject();
            clipData.SetData(text);
            clipData.SetData(HiddenFormatName, "HiddenFormat");

            return Clipboard.TrySetClipboard(clipData, false);
        }

        /// <summary>
        /// A value type, so each caller gets its own copy, and edits such as the endpoint paste's
        /// TimePoints = 1 stay local.
        /// </summary>
        private struct PlateParams
        {
            public int Rows;
            public int Columns;
            public int Wavelengths;
            public int TimePoints;
            public bool IsFpReadMode;
        }
    }
}
