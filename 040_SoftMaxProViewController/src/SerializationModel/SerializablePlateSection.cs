/*
 * Converts a plate section between its live form and a serializable data object, and exports that
 * data as XML or as tab-delimited plate-layout and time-layout text. Serialization copies
 * settings, legend, clones and fluidics transfer events into the wrapped data. It includes
 * measured plate data only for Current and Temp file types, and per-clone timepoint data only when
 * exporting. Deserialization writes the same data back into a PlateSection, pushing the stored
 * fluidics events into every clone. Every export path returns early when Data.HasData is false,
 * walks Data.SerializablePlateClone, and hands value formatting to SerializableDocumentPlateData.
 * The reader settings' ReadType chooses between spectrum and non-spectrum handling throughout.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.Enums;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
using SoftMaxPro.Logger;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public class SerializablePlateSection : IExportData
    {
        /// <summary>
        /// Wrapped data object set once by the constructor; every copy and export method reads or
        /// writes this same instance, so the caller sees all changes through Data.
        /// </summary>
        readonly SerializablePlateSectionData mData;

        /// <summary>
        /// Plate Section for serialization
        /// </summary>
        public SerializablePlateSection(SerializablePlateSectionData data)
        {
            mData = data;
        }

        public SerializablePlateSectionData Data
        {
            get { return mData; }
        }

        #region Serialization
        /// <summary>
        /// Fills mData from a live plate section. The file type decides whether measured data is
        /// stored: only Current and Temp carry PlateData, HasData and the last-read flag, and any
        /// other type records HasData as false. serializeForExport adds per-clone timepoint data.
        /// Clone entries are appended to mData.SerializablePlateClone and never cleared here.
        /// </summary>
        internal void CopyToSerializableProperties(PlateSection plateSection, SMPFileType fileType, bool serializeForExport)
        {
            SerializableBaseSection.CopyToSerializableProperties(plateSection, mData);

            // serialize section properties
            bool serializeData = ((SMPFileType.Current == fileType) || (SMPFileType.Temp == fileType));
            // Reader settings and AutoRead are stored for every file type, even when no measured
            // data is kept.
            mData.CurrentReaderSettings = plateSection.CurrentReaderSettings;
            mData.AutoRead = plateSection.AutoRead;

            if (serializeData)
            {
                // The wrapper fills the new info object in place, and that object is then attached
                // to mData.
                var plateData = new SerializableDocumentPlateDataInfo();
                var serializable = new SerializableDocumentPlateData(plateData);
                serializable.CopyToSerializableProperties(plateSection, serializeForExport);
                mData.PlateData = plateData;
                mData.HasData = plateSection.HasData;
                mData.LastReadSuccessfull = plateSection.ReadFinishedSuccessfully;
            }
            else
                mData.HasData = false;

            plateSection.GetExternalProperties();

            var readPlateInfo = new SerializableReadInfoData();
            // Passing serializeData lets the legend copy follow the same file-type decision as the
            // plate data.
            SerializableReadInfo.CopyToSerializableProperties(plateSection.ReadInfoLegend, serializeData, readPlateInfo);
            mData.PlateLegendInfo = readPlateInfo;

            foreach (var clone in plateSection.PlateClones)
            {
                var plateCloneData = new SerializablePlateCloneData();
                // The last flag is the inverse of serializeData, so it is true when measured data
                // is not being stored.
                SerializablePlateClone.CopyToDeserializedProperties(clone, plateCloneData, serializeForExport, !serializeData);

                if (serializeForExport)
                {
                    // Each exported clone gets the same dimensions as the section-level plate
                    // data, so every clone describes a plate of identical shape.
                    var cloneData = new SerializableDocumentPlateDataInfo();
                    cloneData.NumberOfWavelengths = mData.PlateData.NumberOfWavelengths;
                    cloneData.NumberOfColumns = mData.PlateData.NumberOfColumns;
                    cloneData.NumberOfRows = mData.PlateData.NumberOfRows;
                    cloneData.AvailableTimePoints = mData.PlateData.AvailableTimePoints;
                    cloneData.IsWellsRead = mData.PlateData.IsWellsRead;
                    cloneData.TimePointData = new Collection<SerializableDocumentTimePointDataInfo>();

                    // One timepoint entry is built per available timepoint; for example,
                    // AvailableTimePoints = 3 gives entries for indices 0, 1 and 2, in that order.
                    for (int i = 0; i < mData.PlateData.AvailableTimePoints; i++)
                    {
                        var tpData = new SerializableDocumentTimePointDataInfo();
                        var data = new SerializableDocumentTimePointData(tpData);
                        // Values come from this clone at timepoint i, sized by the section's
                        // wavelength, column and row counts.
                        data.CopyToSerializableProperties(clone, i, mData.PlateData.NumberOfWavelengths, mData.PlateData.NumberOfColumns, mData.PlateData.NumberOfRows, serializeForExport);
                        cloneData.TimePointData.Add(tpData);
                    }
                    plateCloneData.CloneData = cloneData;
                }

                // Compared by reference, so only the clone object that is the section's selected
                // instance is flagged, even if another clone holds equal values.
                plateCloneData.IsSelectedClone = ReferenceEquals(clone, plateSection.SelectedPlateClone);
                mData.SerializablePlateClone.Add(plateCloneData);
            }

            // The section-level wells are taken from the first serialized clone, and only when
            // plate data was created for a Current or Temp file.
            if (mData.PlateData != null)
                mData.PlateData.Wells = mData.SerializablePlateClone[0].Wells;


            // Serialize Fluidics properties
            GetFluidicsProperties(plateSection.PlateClones[0], mData);
        }

        #region Deserialization
        /// <summary>
        /// Applies mData back onto a plate section in a fixed order: base section properties,
        /// AutoRead, legend, measured data (only when HasData), the read-success flag, external
        /// properties, and finally the fluidics events.
        /// </summary>
        internal void CopyFromDeserializedProperties(PlateSection plateSection)
        {
            SerializableBaseSection.CopyFromDeserializedProperties(mData, plateSection);

            // deserialize section properties
            plateSection.AutoRead = mData.AutoRead;
            // A new LegendData is filled from the stored legend and then assigned, replacing the
            // section's previous legend object.
            var plateInfo = new LegendData();
            SerializableReadInfo.CopyFromSerializableProperties(mData.PlateLegendInfo, plateInfo);
            plateSection.ReadInfoLegend = plateInfo;

            // Deserialize Plate Timepoint/Wavelength/Clone Data
            if (mData.HasData)
            {
                // The wrapper pushes the stored timepoint, wavelength and clone data into the
                // section; when HasData is false the section keeps whatever data it already had.
                var plateData = new SerializableDocumentPlateData(mData.PlateData);
                plateData.CopyFromDeserializedProperties(plateSection);
            }

            // The success flag is restored even when no data was stored.
            plateSection.ReadFinishedSuccessfully = mData.LastReadSuccessfull;
            plateSection.SetExternalProperties();

            // Deserialize Discontinuous Fluidics properties
            SetFluidicsProperties(plateSection);
        }

        /// <summary>
        /// Writes stored fluidics transfer events into every clone's model properties. Names use
        /// the 1-based event number: stored event 0 sets "!TransferRate1", "!TransferTime1" and
        /// "!TransferVolume1". Null events are skipped, which leaves their numbered properties
        /// unchanged.
        /// </summary>
        private void SetFluidicsProperties(PlateSection plateSection)
        {
            // At most three events are applied, whatever count the data reports.
            for (var i = 0; i < mData.GetNumFluidicsTransferEvents() && i < 3; i++)
            {
                var curFluidicsTransferEvent = mData.GetFluidicsTransferEvent(i);
                if (curFluidicsTransferEvent != null)
                {
                    foreach (var clone in plateSection.PlateClones)
                    {
                        var curEventType = i + 1; // 1 based
                        var transferRatePropName = "!TransferRate" + curEventType;
                        var transferTimePropName = "!TransferTime" + curEventType;
                        var transferVolumePropName = "!TransferVolume" + curEventType;
                        clone.ModelPlateSection.SetProperty(transferRatePropName, curFluidicsTransferEvent.Rate);
                        clone.ModelPlateSection.SetProperty(transferTimePropName, curFluidicsTransferEvent.Time);
                        clone.ModelPlateSection.SetProperty(transferVolumePropName, curFluidicsTransferEvent.Volume);
                    }
                }
            }
        }

        /// <summary>
        /// Reads fluidics transfer events from one clone's model properties into the data object,
        /// trying numbers 1 through MAX_NUM_DISCONTINUOUS_FLUIDIC_EVENTS. Events are appended in
        /// number order, and any number whose three properties are not all found is skipped.
        /// </summary>
        private void GetFluidicsProperties(PlateCloneViewModel plateClone, SerializablePlateSectionData data)
        {
            // Clearing first keeps repeated serialization of the same data object from
            // accumulating duplicate events.
            data.ClearFluidicsTransferEvents();
            
            for (var i = 0; i < PlateCloneViewModel.MAX_NUM_DISCONTINUOUS_FLUIDIC_EVENTS; i++)
            {
                var curEventType = i + 1; // 1 based
                var curEventTypeAsStr = curEventType.ToString();
                var transferRatePropName = "!TransferRate" + curEventTypeAsStr;
                var transferTimePropName = "!TransferTime" + curEventTypeAsStr;
                var transferVolumePropName = "!TransferVolume" + curEventTypeAsStr;
                double rate;
                double time;
                double volume;
                // The && chain short-circuits: once one property lookup fails, the later ones are
                // not attempted and no event is added.
                if (plateClone.ModelPlateSection.GetProperty(transferRatePropName, out rate) &&
                    plateClone.ModelPlateSection.GetProperty(transferTimePropName, out time)  &&
                    plateClone.ModelPlateSection.GetProperty(transferVolumePropName, out volume))
                {
                    data.AddFluidicsTransferEvent(rate, time, volume);
                }

            }
        }
        #endregion

        #endregion

        #region Xml Export

        /// <summary>
        /// Names the element that holds each well's second series: "TimeData" for Kinetic,
        /// "WellData" for WellScan, and "WaveData" for any other read type. It is used only for
        /// read types other than Endpoint.
        /// </summary>
        protected virtual string GetXmlElementName()
        {
            switch (Data.CurrentReaderSettings.ReadType)
            {
                case ReadType.Kinetic:
                    return "TimeData";

                case ReadType.WellScan:
                    return "WellData";

                default:
                    return "WaveData";
            }
        }

        /// <summary>
        /// Returns three space-separated strings for one well and wavelength: [0] one value per
        /// timepoint, [1] the times (Kinetic) or 1-based positions (WellScan), and [2] the
        /// fluorescence-polarization B values, which stay empty otherwise. Spectrum reads are
        /// delegated and return only two strings.
        /// </summary>
        protected string[] GetRawdataForAllTimePointsOfOneWavelengthAndOneWell(SerializablePlateCloneData plateData, int wavelengthIndex, int wellIndex)
        {
            if (Data.CurrentReaderSettings.ReadType == ReadType.Spectrum)
                return GetRawdataForAllWavelengthsAndOneWell(plateData, wellIndex);

            // Each piece is prefixed with a space and the final strings are trimmed, so three
            // values give "a b c" with no leading space.
            var result = string.Empty;
            var measurementTimes = string.Empty;
            var mValueB = string.Empty;
            // Counts timepoints from 1 on each call, so a WellScan with four points yields "1 2 3
            // 4" whatever the wellIndex.
            int wellNumber = 1;

            var serializablePlateData = new SerializableDocumentPlateData(plateData.CloneData);
            bool isFlexModeUsed = IsFlexModeUsed(Data.CurrentReaderSettings);
            // Polarization reads need the second measurement value, collected into mValueB below.
            bool isFlFp = Data.CurrentReaderSettings.GetReaderDictionary().FindBoolItem("IsFluorescencePolarization");

            foreach (var timePointData in plateData.CloneData.TimePointData)
            {
                // Uses the timepoint's own TimeIndex rather than the loop position to pick the
                // value.
                result += " " + serializablePlateData.GetSingleDataPointAsString(plateData, timePointData.TimeIndex, wavelengthIndex, wellIndex);
                if (isFlFp)
                    mValueB += " " + timePointData.WavelengthsData[wavelengthIndex].MeasurementValueB[wellIndex];

                switch (Data.CurrentReaderSettings.ReadType)
                {
                    case ReadType.Kinetic:
                        // Without flex mode, the single time recorded for the wavelength at this
                        // timepoint is used; in flex mode, each well has its own measurement time.
                        if (!isFlexModeUsed)
                            measurementTimes += " " + timePointData.WavelengthsData[wavelengthIndex].TimeValue;
                        else
                            measurementTimes += " " + timePointData.WavelengthsData[wavelengthIndex].MeasurementTime[wellIndex];
                        break;

                    case ReadType.WellScan:
                        measurementTimes += " " + wellNumber.ToString(CultureInfo.InvariantCulture);
                        wellNumber++;
                        break;
                }
            }

            return new[] { result.Trim(), measurementTimes.Trim() ,mValueB.Trim() };
         }

        // For Spectral Read, computes the value and array of wavelengths for one well.
        private string[] GetRawdataForAllWavelengthsAndOneWell(SerializablePlateCloneData plateData, int wellIndex)
        {
            // For spectrum reads, only the start and step of the wavelength range are needed to
            // label each value.
            double wavelengthStart;
            double wavelengthSpan;
            int spectralWavelengthCount;
            Data.CurrentReaderSettings.GetSpectralWavelengthRange(
                out wavelengthStart,
                out wavelengthSpan,
                out spectralWavelengthCount);

            var serializablePlateData = new SerializableDocumentPlateData(plateData.CloneData);
            var result = new List<string>();
            var wavelengths = new List<string>();

            // Only timepoint 0 is read, giving one value per wavelength entry in the order they
            // are stored.
            foreach (var wavelengthData in plateData.CloneData.TimePointData[0].WavelengthsData)
            {
                result.Add(serializablePlateData.GetSingleDataPointAsString(
                    plateData, 0, wavelengthData.WavelengthIndex, wellIndex));

                // Labels step from the start by the span: start 400 with span 10 gives "400 410
                // 420" for three wavelengths.
                wavelengths.Add(wavelengthStart.ToString(CultureInfo.InvariantCulture));
                wavelengthStart += wavelengthSpan;
            }

            // Returns two strings, values and wavelength labels, and has no third element.
            return new[] { string.Join(" ", result).Trim(), 
                           string.Join(" ", wavelengths).Trim() };
         }

        /// <summary>
        /// One temperature per timepoint, taken from the first wavelength's data; spectrum reads
        /// instead list one temperature per wavelength.
        /// </summary>
        protected string GetTemperatureForAllTimePoints(SerializableDocumentPlateDataInfo plateData)
        {
            if (Data.CurrentReaderSettings.ReadType == ReadType.Spectrum)
                return GetTemperatureForAllWavelengths(plateData);

            var result = string.Empty;
            foreach (var timePointData in plateData.TimePointData)
            {
                result += " " + timePointData.WavelengthsData[0].Temperature;
            }

            return result.Trim();
        }

        // For Spectral Read, computes the value of Temperature for one well.
        private static string GetTemperatureForAllWavelengths(SerializableDocumentPlateDataInfo plateData)
        {
            // For spectrum reads, temperatures come from timepoint 0, one per wavelength,
            // formatted with the invariant culture.
            var result = string.Empty;
            foreach (var wavelengthData in plateData.TimePointData[0].WavelengthsData)
            {
                result += " " + wavelengthData.Temperature.ToString(CultureInfo.InvariantCulture);
            }

            return result.Trim();
        }

        /// <summary>
        /// Returns null when there is no data. Otherwise it builds one "PlateSection" element per
        /// serialized clone under "PlateSections", all sharing a well layout built from the
        /// settings' column and row counts.
        /// </summary>
        public virtual XElement ExportDataAsXml(ExportOption exportOption)
        {
            if (!Data.HasData)
                return null;

            var plateElement = new XElement("PlateSections");
            var wellPlate = WellHelper.GetWellPlate(Data.CurrentReaderSettings.PlateNumberOfColumns, Data.CurrentReaderSettings.PlateNumberOfRows);

            foreach (var selectedPlateCloneData in Data.SerializablePlateClone)
            {
                var plateXml = GetPlatesXmlOutput(exportOption, selectedPlateCloneData, wellPlate);
                plateElement.Add(plateXml);
            }

            return plateElement;
        }

        /// <summary>
        /// Assembles one clone's XML. Two AddFirst calls run in order (the settings header, then
        /// "Barcode"), so Barcode ends up as the first child. It is followed by the settings header
        /// when present, then the plate data, TemperatureData, optional reducedData and Microplate.
        /// </summary>
        protected virtual XElement GetPlatesXmlOutput(ExportOption exportOption, 
            SerializablePlateCloneData selectedPlateCloneData, IWellPlate wellPlate)
        {
            var plateXml = new XElement("PlateSection");
            var plateData = GetPlateXmlData(exportOption, selectedPlateCloneData, wellPlate);
            plateXml.Add(plateData);

            var tempData = new XElement("TemperatureData", 
                                       GetTemperatureForAllTimePoints(selectedPlateCloneData.CloneData));
            plateXml.Add(tempData);

            // Reduced values are added for both Reduced and RawAndReduced.
            var exportReduced = exportOption.Equals(ExportOption.Reduced) || exportOption.Equals(ExportOption.RawAndReduced);
            if (exportReduced)
            {
                var reducedData = GetReducedData(selectedPlateCloneData, wellPlate);
                plateXml.Add(reducedData);
            }

            plateXml.Add(new XAttribute("Name", selectedPlateCloneData.Name));

            if (Data.PlateLegendInfo != null)
            {
                // These attributes appear only when legend info exists.
                plateXml.Add(new XAttribute("InstrumentInfo", Data.PlateLegendInfo.DeviceInfo));
                plateXml.Add(new XAttribute("ReadTime", SerializableBaseSection.ParseReadTime(Data.PlateLegendInfo.ReadDetails)));
                // Strips the "Read By : " prefix; the User attribute is omitted when nothing
                // remains.
                var readerName = Data.PlateLegendInfo.UserDetails.Replace("Read By : ", "");
                if (!string.IsNullOrEmpty(readerName))
                    plateXml.Add(new XAttribute("User", readerName));
            }

            var readerExportHeaders = Data.CurrentReaderSettings as IReaderExportHeaders;
            if (readerExportHeaders != null)
            {
                var readSettingInfo = readerExportHeaders.GetSettingsHeaderForXmlExport();
                if (readSettingInfo != null)
                    plateXml.AddFirst(readSettingInfo);
            }

            var microplateElement = new XElement("Microplate",
                                        new XElement("Dimension",
                                            new XAttribute("Rows", Data.CurrentReaderSettings.PlateNumberOfRows),
                                            new XAttribute("Columns", Data.CurrentReaderSettings.PlateNumberOfColumns)));
            plateXml.Add(microplateElement);
            // The barcode is always written as the fixed text "n/a".
            plateXml.AddFirst(new XElement("Barcode", "n/a"));
            return plateXml;
        }

        /// <summary>
        /// Clones whose settings use external measurements are exported as accessor analyses; all
        /// others are exported as wavelengths and wells.
        /// </summary>
        protected XElement GetPlateXmlData(ExportOption exportOption, 
            SerializablePlateCloneData selectedPlateCloneData, IWellPlate wellPlate)
        {
            if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(selectedPlateCloneData.CurrentReaderSettings))
                return GetExternalPlateXmlData(exportOption, selectedPlateCloneData, wellPlate);

            return GetInternalPlateXmlData(exportOption, selectedPlateCloneData, wellPlate);
        }

        /// <summary>
        /// Builds a "Wavelengths" tree with one "Wavelength" element per wavelength, each holding
        /// one "Well" element per well that was read. WavelengthIndex, WellID, Row and Col are all
        /// written 1-based.
        /// </summary>
        protected virtual XElement GetInternalPlateXmlData(ExportOption exportOption, 
            SerializablePlateCloneData selectedPlateCloneData, IWellPlate wellPlate)
        {
            var wavelengthsElem = new XElement("Wavelengths");

            // Spectrum reads use a single Wavelength element, because their per-wavelength values
            // already sit in one series per well.
            var wavelengthCount = Data.CurrentReaderSettings.ReadType == ReadType.Spectrum ? 1 : Data.CurrentReaderSettings.NumberOfSpectralSamples;
            for (int wav = 0; wav < wavelengthCount; ++wav)
            {
                var wellsElem = new XElement("Wells");
                var wavelengthElem = new XElement("Wavelength");
                wavelengthElem.Add(new XAttribute("WavelengthIndex", wav + 1));

                for (int wellIndex = 0; wellIndex < selectedPlateCloneData.Wells.Length; ++wellIndex)
                {
                    // Wells outside the settings' read list are left out, so WellID values may
                    // skip numbers.
                    if (!IsWellReadInPlate(selectedPlateCloneData, wellPlate, wellIndex))
                        continue;
                    
                    var rawAndTimeData = GetRawdataForAllTimePointsOfOneWavelengthAndOneWell(selectedPlateCloneData, wav, wellIndex);
                    var wellDataToXml = new XElement("Well",
                        new XAttribute("WellID", wellIndex + 1),
                        new XAttribute("Name", wellPlate.GetWell(wellIndex).WellName()),
                        new XAttribute("Row", selectedPlateCloneData.Wells[wellIndex].Row + 1),
                        new XAttribute("Col", selectedPlateCloneData.Wells[wellIndex].Col + 1));

                    // Raw values are written for Raw and RawAndReduced; a Reduced-only export
                    // still writes the time series below.
                    bool exportRaw = exportOption.Equals(ExportOption.Raw) || exportOption.Equals(ExportOption.RawAndReduced);
                    if (exportRaw)
                    {
                        AddRawData(wellDataToXml, rawAndTimeData);
                    }

                    // Endpoint reads have no second series, so only the other read types get the
                    // time or position element.
                    if (Data.CurrentReaderSettings.ReadType != ReadType.Endpoint)
                    {
                        var timeMeasurementElement = GetXmlElementName();
                        wellDataToXml.Add(new XElement(timeMeasurementElement, rawAndTimeData[1]));
                    }

                    wellsElem.Add(wellDataToXml);
                }

                wavelengthElem.Add(wellsElem);
                wavelengthsElem.Add(wavelengthElem);
            }

            return wavelengthsElem;
        }

        /// <summary>
        /// Builds an "Analyses" element with one "Analysis" per selected accessor. The settings
        /// must implement IReaderSettingBaseVersion2, or ArgumentException is thrown. Data rows are
        /// added only for Raw or RawAndReduced; otherwise each Analysis carries just its Type.
        /// </summary>
        private static XElement GetExternalPlateXmlData(ExportOption exportOption, 
            SerializablePlateCloneData selectedPlateCloneData, IWellPlate wellPlate)
        {
            var accessorSettings = selectedPlateCloneData.CurrentReaderSettings as IReaderSettingBaseVersion2;
            if (accessorSettings == null)
                throw new ArgumentException(@"selectedPlateCloneData is not of type IReaderSettingBaseVersion2");

            var cloneData = new SerializableDocumentPlateData(selectedPlateCloneData.CloneData);
            var analysesElem = new XElement("Analyses");

            foreach (var accessorFolder in accessorSettings.Measurements())
            {
                if (!accessorFolder.IsAccessorSelected)
                    continue;

                var analysisElem = new XElement("Analysis");
                analysisElem.Add(new XAttribute("Type", accessorFolder.Accessor.DisplayName));
                analysesElem.Add(analysisElem);

                var raw = exportOption.Equals(ExportOption.Raw) || exportOption.Equals(ExportOption.RawAndReduced);
                if (!raw)
                    continue;
                
                // Each plate row becomes one DataRow holding only the wells that were read. For
                // example, if row 0 has columns 1 and 3 read, it gives RowIndex="1", Columns="1,3"
                // and text "v1,v3".
                for (int rowIndex = 0; rowIndex < wellPlate.RowCount(); ++rowIndex)
                {
                    List<string> columnNumbers = new List<string>();
                    List<string> dataRow = new List<string>();
                    for (int colIndex = 0; colIndex < wellPlate.ColumnCount(); ++colIndex)
                    {
                        var currentWell = wellPlate.GetWell(rowIndex, colIndex);
                        if (!IsWellReadInPlate(selectedPlateCloneData, currentWell))
                            continue;
                        
                        // Column numbers are 1-based and formatted with the current culture.
                        columnNumbers.Add((colIndex + 1).ToString(CultureInfo.CurrentCulture));
                        // External data is read only at timepoint 0 and wavelength bin 0, under
                        // this accessor's name.
                        var wellData = cloneData.GetExternalDataOfSingleWell(selectedPlateCloneData,
                                                   /*Timepoint*/ 0, /*wavelengthBin*/ 0, currentWell.WellIndex(), accessorFolder.Accessor.AccessorName);
                        dataRow.Add(wellData);
                    }

                    if (dataRow.Count == 0)
                        continue; // don't export a blank line if there are no valid wells to read in the whole row

                    var dataEles = new XElement("DataRow");
                    dataEles.Add(new XAttribute("RowIndex", (rowIndex + 1)));
                    dataEles.Add(new XAttribute("Columns", String.Join(",", columnNumbers)));
                    dataEles.Add(String.Join(",", dataRow));
                    analysisElem.Add(dataEles);
                }
            }

            return analysesElem;
        }

        /// <summary>
        /// Maps a well index to its row and column through the clone's Wells array, finds that well
        /// in the plate layout, and checks it against the read list.
        /// </summary>
        protected static bool IsWellReadInPlate(SerializablePlateCloneData selectedPlateCloneData, 
                                                IWellPlate wellPlate, int wellIndex)
        {
            var wellRowColumnNumber = selectedPlateCloneData.Wells[wellIndex];
            var currentWell = wellPlate.GetWell(wellRowColumnNumber.Row, wellRowColumnNumber.Col);
            return IsWellReadInPlate(selectedPlateCloneData, currentWell);
        }

        /// <summary>
        /// Membership depends on how the IWell instances in the read list compare for equality.
        /// </summary>
        private static bool IsWellReadInPlate(SerializablePlateCloneData selectedPlateCloneData, 
                                              IWell wellRowColumn)
        {
            var wellsToBeRead = selectedPlateCloneData.CurrentReaderSettings.GetWellsToRead();
            return wellsToBeRead.Contains(wellRowColumn);
        }

        /// <summary>
        /// Normal reads write one RawData element from [0]. Polarization reads write PerpData from
        /// [0] and ParaData from [2], so they rely on the three-element result of the non-spectrum
        /// path.
        /// </summary>
        protected virtual void AddRawData(XElement wellDataToXML, string[] rawAndTimeData)
        {
            if(!Data.CurrentReaderSettings.GetReaderDictionary().FindBoolItem("IsFluorescencePolarization"))
                wellDataToXML.Add(new XElement("RawData", rawAndTimeData[0]));
            else
            {
                wellDataToXML.Add(new XElement("PerpData", rawAndTimeData[0]));
                wellDataToXML.Add(new XElement("ParaData", rawAndTimeData[2]));
            }
        }
   
        /// <summary>
        /// Writes a reduced value for every entry in Wells, with no read-list filtering, using the
        /// 1-based WellID and the layout's well name for each index.
        /// </summary>
        protected static XElement GetReducedData(SerializablePlateCloneData plateClone, IWellPlate wellPlate)
        {
            var reducedDataElem = new XElement("reducedData");
            for (var i = 0; i < plateClone.Wells.Length; i++)
            {
                var well = new XElement("Well",
                                        new XAttribute("WellID", i + 1),
                                        new XAttribute("Name", wellPlate.GetWell(i).WellName()));

                var wellValue = new XElement("reducedVal", plateClone.Wells[i].ReducedValue);
                well.Add(wellValue);
                reducedDataElem.Add(well);
            }

            return reducedDataElem;
        }
        #endregion

        #region Clipboard and TextFile Oriented Export

        /// <summary>
        /// Returns a string version of the data formmated in a plate layout.
        /// The default of the export will be to use Raw and not Reduced.
        /// </summary>
        /// <param name="exportOption"></param>
        /// <returns>string of the exported data</returns>
        public string ExportDataAsPlateFormat(ExportOption exportOption)
        {
            // File export writes a header and "~End" around every clone.
            return ExportDataAsPlateFormat(exportOption, true /*addHeaderAndFooter*/, false /*onlySelectedClone*/);
        }

        public string CopyDataAsPlateFormat(ExportOption exportOption)
        {
            // Clipboard copy writes only the selected clone, with no header or footer.
            return ExportDataAsPlateFormat(exportOption, false /*addHeaderAndFooter*/, true /*onlySelectedClone*/);
        }

        /// <summary>
        /// Returns a string version of the data formmated in a plate layout.
        /// </summary>
        /// <param name="exportOption"></param>
        /// <param name="addHeaderAndFooter">Clipboard ops would set this to false</param>
        /// <param name="onlySelectedClone">Export only the selected clone</param>
        /// <returns>string of the exported data</returns>
        private string ExportDataAsPlateFormat(ExportOption exportOption, bool addHeaderAndFooter, bool onlySelectedClone)
        {
            // An empty string, not null, signals that there is no data.
            if (!Data.HasData)
                return string.Empty;

            var stringBuilder = new StringBuilder();
            // The first well in the read list supplies the starting row, so the list must hold at
            // least one well.
            var wellsRead = Data.CurrentReaderSettings.GetWellsToRead();
            var firstWellRead = wellsRead[0];
            var plateBuilder = new StringBuilder();

            foreach(var plateClone in Data.SerializablePlateClone)
            {
                if (onlySelectedClone && !plateClone.IsSelectedClone)
                    continue;

                if (addHeaderAndFooter)
                    plateBuilder.Append(GeneratePlateHeading(SMPFileType.TextPlate, plateClone, exportOption));

                // MultiScan is exported here; any other read type outside these cases adds nothing
                // between header and footer.
                switch (Data.CurrentReaderSettings.ReadType)
                {
                    case ReadType.Endpoint:
                    case ReadType.Kinetic:
                    case ReadType.WellScan:
                    case ReadType.MultiScan:
                        plateBuilder.Append(ExportNonSpectrumDataAsPlateFormat(firstWellRead.RowIndex, Data.CurrentReaderSettings.GetReaderDictionary(),
                                                                               Data.CurrentReaderSettings.ReadType, plateClone, exportOption));
                        break;

                    case ReadType.Spectrum:
                        plateBuilder.Append(ExportSpectrumDataAsPlateFormat(GetWavelengthList(Data.CurrentReaderSettings), plateClone, exportOption));
                        break;

                }

                if (addHeaderAndFooter)
                    plateBuilder.Append(GeneratePlateEnd());
            }

            // stringBuilder only wraps plateBuilder, so the result is exactly the accumulated
            // plate text.
            return stringBuilder.Append(plateBuilder.ToString()).ToString();
        }

        /// <summary>
        /// Produces NumberOfSpectralSamples labels, stepping from the range start by the span and
        /// using the invariant culture: start 500, span 5 and three samples give "500", "505",
        /// "510".
        /// </summary>
        internal static string[] GetWavelengthList(ReaderSettingsBase settings)
        {
            var wavelengthCount = settings.NumberOfSpectralSamples;
            var wavelengths = new string[wavelengthCount];

            double wavelengthStart;
            double wavelengthSpan;
            int spectralWavelengthCount;
            settings.GetSpectralWavelengthRange(
                out wavelengthStart, 
                out wavelengthSpan, 
                out spectralWavelengthCount);

            for (int wavIndex = 0; wavIndex < wavelengthCount; ++wavIndex)
            {
                wavelengths[wavIndex] = wavelengthStart.ToString(CultureInfo.InvariantCulture);
                wavelengthStart += wavelengthSpan;
            }

            return wavelengths;
        }

        private static string ExportSpectrumDataAsPlateFormat(string[] wavelengths, SerializablePlateCloneData plateClone, ExportOption exportOption)
        {
            var serializablePlateData = new SerializableDocumentPlateData(plateClone.CloneData);
            return serializablePlateData.ExportSpectrumDataAsPlateFormat(wavelengths, exportOption, plateClone);
        }

        private string ExportNonSpectrumDataAsPlateFormat(int rowFrom, ReaderDictionary readerDictionary, ReadType readType, 
                                                     SerializablePlateCloneData plateClone, ExportOption exportOption)
        {
            var serializablePlateData = new SerializableDocumentPlateData(plateClone.CloneData);
            // In flex mode, the wrapper is given the section's settings in addition to the clone
            // data.
            if(IsFlexModeUsed(Data.CurrentReaderSettings))
                serializablePlateData.CurrentReaderSettings = Data.CurrentReaderSettings;
            return serializablePlateData.ExportNonSpectrumDataAsPlateFormat(rowFrom, readerDictionary, readType, plateClone, exportOption);
        }

        /// <summary>
        /// Returns a string version of the data formmated in a time layout.
        /// The default of the export will be to use Raw and not Reduced.
        /// </summary>
        /// <param name="exportOption"></param>
        /// <returns>string of the exported data</returns>
        public string ExportDataAsTimeFormat(ExportOption exportOption)
        {
            return ExportDataAsTimeFormat(exportOption, true /*addHeaderAndFooter*/, false /*onlySelectedClone*/);
        }

        public string CopyDataAsTimeFormat(ExportOption exportOption)
        {
            return ExportDataAsTimeFormat(exportOption, false /*addHeaderAndFooter*/, true /*onlySelectedClone*/);
        }

        /// <summary>
        /// Same structure as the plate-format export, but MultiScan is not handled here, so a
        /// MultiScan clone gets only its header and footer.
        /// </summary>
        private string ExportDataAsTimeFormat(ExportOption exportOption, bool addHeaderAndFooter, bool onlySelectedClone)
        {
            if (!Data.HasData)
                return string.Empty;

            var timeBuilder = new StringBuilder();

            foreach (var plateClone in Data.SerializablePlateClone)
            {
                if (onlySelectedClone && !plateClone.IsSelectedClone)
                    continue;

                if (addHeaderAndFooter)
                    timeBuilder.Append(GeneratePlateHeading(SMPFileType.TextPlateTime, plateClone, exportOption));

                switch (Data.CurrentReaderSettings.ReadType)
                {
                    case ReadType.Endpoint:
                    case ReadType.Kinetic:
                    case ReadType.WellScan:
                        timeBuilder.Append(ExportNonSpectrumDataAsTimeFormat(Data.CurrentReaderSettings.ReadType, plateClone, exportOption));
                        break;
                    case ReadType.Spectrum:
                        timeBuilder.Append(ExportSpectrumDataAsTimeFormat(GetWavelengthList(Data.CurrentReaderSettings), plateClone, exportOption));
                        break;
                }

                if (addHeaderAndFooter)
                    timeBuilder.Append(GeneratePlateEnd());
            }

            return timeBuilder.ToString();
        }
        /// <summary>
        /// Marks the end of one plate block with "~End" and a line break.
        /// </summary>
        public static string GeneratePlateEnd()
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append("~End");
            stringBuilder.AppendLine();
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds one tab-delimited header line: "Plate:", name, "1.3", file type, read type, read
        /// mode, an optional bottom-read flag, Raw/Reduced, the settings header, an optional
        /// Measurement field, and an empty read-time field, ending with CRLF. Each helper appends
        /// its field followed by a tab, for example "Plate:\tPlate1\t1.3\tTextPlate\t…".
        /// </summary>
        public string GeneratePlateHeading(SMPFileType fileType, SerializablePlateCloneData selectedPlateClone, ExportOption exportOption)
        {
            var plateHeader = new StringBuilder();

            AddPlateName(plateHeader, selectedPlateClone);
            AddVersion(plateHeader);
            AddFileType(plateHeader, fileType);
            AddReadType(plateHeader);
            AddReadMode(plateHeader);
            AddIsBottomReadOnlyForFluorescence(plateHeader);
            AddIfDataRawOrReduced(plateHeader, exportOption);
            // A NullReferenceException from the settings header is logged and the heading
            // continues without those fields.
            try
            {
                // After Text SMP 7.0, all settings file should be implmented IReaderExportHeaders
                var iReaderExportHeaders = Data.CurrentReaderSettings as IReaderExportHeaders;
                if (iReaderExportHeaders != null)
                    plateHeader.Append(iReaderExportHeaders.GetTabDelimitedSettingsHeaderForTextExport());
                else
                    SmpLogger.Trace(TraceEventId.SerializablePlateSection, "[SerializablePlateSection] Export: GeneratePlateHeading",
                        "Not IReaderExportHeaders");
            }
            catch (NullReferenceException err)
            {
                SmpLogger.Trace(TraceEventId.SerializablePlateSection, "[SerializablePlateSection] Export: GeneratePlateHeading",
                    "Temporarily just log the exception");
                SmpLogger.Error(err.Message);
                SmpLogger.Error(err.StackTrace);
            }
            
            AddMeasurement(selectedPlateClone, plateHeader);
            AddReadTimeTags(plateHeader);

            plateHeader.Append("\r\n");
            return plateHeader.ToString();
        }

        /// <summary>
        /// Adds "Measurement=&lt;name&gt;" only when external measurements are configured and the
        /// clone's selected accessor resolves to a non-empty display name. The tab before it
        /// follows the previous field's tab, leaving an empty field ahead of it.
        /// </summary>
        private void AddMeasurement(SerializablePlateCloneData selectedPlateClone, StringBuilder plateHeader)
        {
            if (!ReaderSettingsHelper.IsConfiguredForExternalMeasurements(Data.CurrentReaderSettings))
                return;

            var accessorDisplayName = ReaderSettingsHelper.GetExternalMeasurementDisplayNameForAccessorName(Data.CurrentReaderSettings,
                                                                                      selectedPlateClone.CurrentDisplayOptions.SelectedExternalMeasurement);

            if (string.IsNullOrEmpty(accessorDisplayName))
                return;

            AppendTabToPlateHeader(plateHeader);

            var measurementLine = string.Format(
                CultureInfo.CurrentCulture,
                "Measurement={0}",
                accessorDisplayName);
            
            plateHeader.Append(measurementLine);
            AppendTabToPlateHeader(plateHeader);
        }

        internal static void AddPlateName(StringBuilder plateHeader, SerializablePlateCloneData selectedClone)
        {
            plateHeader.Append("Plate:");
            AppendTabToPlateHeader(plateHeader);
            plateHeader.Append(selectedClone.Name);
            AppendTabToPlateHeader(plateHeader);
        }

        internal static void AddVersion(StringBuilder plateHeader)
        {
            // The header version field is the fixed text "1.3".
            plateHeader.Append("1.3");
            AppendTabToPlateHeader(plateHeader);
        }

        internal static void AddFileType(StringBuilder plateHeader, SMPFileType fileType)
        {
            // Writes the enum member's name, such as TextPlate or TextPlateTime.
            plateHeader.Append(fileType);
            AppendTabToPlateHeader(plateHeader);
        }

        /// <summary>
        /// Settings implementing INonMaxlineReaderSetting supply their own read-type text.
        /// Otherwise the text is "Flex" when the flex flag is set, "Well Scan" (with a space) for
        /// WellScan, or the enum name.
        /// </summary>
        internal void AddReadType(StringBuilder plateHeader)
        {
            var nonMaxlineRead = Data.CurrentReaderSettings as INonMaxlineReaderSetting;
            if (nonMaxlineRead != null)
            {
                plateHeader.Append(nonMaxlineRead.GetNonMaxlineReadTypeString());
                AppendTabToPlateHeader(plateHeader);
            }
            else
            {
                string readType;
                bool isFlexRead = IsFlexModeUsed(Data.CurrentReaderSettings);
                if(isFlexRead)
                    readType = "Flex";
                else
                    readType = Data.CurrentReaderSettings.ReadType == ReadType.WellScan ? "Well Scan" : Data.CurrentReaderSettings.ReadType.ToString();
                plateHeader.Append(readType);
                AppendTabToPlateHeader(plateHeader);
            }
        }

        /// <summary>
        /// Flex mode is read from the "IsFlexRead" flag in the reader dictionary.
        /// </summary>
        private static bool IsFlexModeUsed(ReaderSettingsBase readerSettings)
        {
            return readerSettings.GetReaderDictionary().FindBoolItem("IsFlexRead");
        }

        internal void AddReadMode(StringBuilder plateHeader)
        {
            var nonMaxlineRead = Data.CurrentReaderSettings as INonMaxlineReaderSetting;
            if (nonMaxlineRead != null)
            {
                plateHeader.Append(nonMaxlineRead.GetNonMaxlineReadModeString());
                AppendTabToPlateHeader(plateHeader);
            }
            else
            {
                // ModeName is used for LUM read mode. So if it exists, it takes precedence. 
                var dictionary = Data.CurrentReaderSettings.GetReaderDictionary();
                // Writes whatever the dictionary holds under ModeName as the read-mode field.
                var readMode = dictionary.FindStringItem("ModeName");
                plateHeader.Append(readMode);
                AppendTabToPlateHeader(plateHeader);
            }
        }

        /// <summary>
        /// The bottom-read field appears only for fluorescence reads, so the number of header
        /// fields depends on the read mode.
        /// </summary>
        internal void AddIsBottomReadOnlyForFluorescence(StringBuilder plateHeader)
        {
            if (Data.CurrentReaderSettings.GetReaderDictionary().FindBoolItem("IsFluorescence"))
            {
                var isBottom = Data.CurrentReaderSettings.IsReadFromBottom() ? "TRUE" : "FALSE";
                plateHeader.Append(isBottom);
                AppendTabToPlateHeader(plateHeader);
            }
        }
        internal static void AddIfDataRawOrReduced(StringBuilder plateHeader, ExportOption exportOption)
        {
            // Only Reduced is labelled "Reduced"; both Raw and RawAndReduced are labelled "Raw".
            var dataType = exportOption.Equals(ExportOption.Reduced) ? "Reduced" : "Raw";
            plateHeader.Append(dataType);
            AppendTabToPlateHeader(plateHeader);
        }

        internal static void AddReadTimeTags(StringBuilder plateHeader)
        {
            // Writes an empty read-time field, keeping its tab so later fields stay in position.
            string readTime = string.Empty;
            plateHeader.Append(readTime);
            AppendTabToPlateHeader(plateHeader);
        }

        internal static void AppendTabToPlateHeader(StringBuilder plateHeader)
        {
            plateHeader.Append("\t");
        }

        private static string ExportSpectrumDataAsTimeFormat(string[] wavelengths, SerializablePlateCloneData selectedPlateClone, ExportOption exportOption)
        {
            // Spectrum time-format text comes entirely from the wrapper, using the wavelength
            // labels passed in.
            var serializablePlateData = new SerializableDocumentPlateData(selectedPlateClone.CloneData);
            return serializablePlateData.ExportSpectrumDataAsTimeFormat(wavelengths, selectedPlateClone, exportOption);
        }

        private string ExportNonSpectrumDataAsTimeFormat(ReadType readType, SerializablePlateCloneData selectedPlateClone, ExportOption exportOption)
        {
            var serializablePlateData = new SerializableDocumentPlateData(selectedPlateClone.CloneData);
            // As with the plate format, flex mode gives the wrapper the section's settings.
            if (IsFlexModeUsed(Data.CurrentReaderSettings))
                serializablePlateData.CurrentReaderSettings = Data.CurrentReaderSettings;
            return serializablePlateData.ExportNonSpectrumDataAsTimeFormat(Data.CurrentReaderSettings.GetReaderDictionary(), 
                readType, selectedPlateClone, exportOption);

        }
        #endregion
    }
}
