using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.Utilities;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Writes one cuvette set as a format 5 plateSection element, holding the read settings, raw
    /// readings per wavelength and cuvette, temperatures and reduced values.
    /// </summary>
    internal class SerializableCuvetteSetSectionFormat5 : SerializationModel.SerializableCuvetteSetSection
    {
        #region Constructor

        internal SerializableCuvetteSetSectionFormat5(SerializableCuvetteSetSectionData data)
            : base(data)
        {
        }
        #endregion
        public List<XElement> ExportDataSectionsAsXml(ExportOption exportOption)
        {
            var dataSections = new List<XElement>();

            // The well layout is built from the plate column and row counts even for cuvettes, so
            // cuvette names come from the plate grid by index.
            var plateWells = WellHelper.GetWellPlate(mData.CurrentReaderSettings.PlateNumberOfColumns, mData.CurrentReaderSettings.PlateNumberOfRows);

            // A cuvette set always yields exactly one plateSection, so the list always holds one
            // element.
            XElement plateXmlData = GetPlatesXmlOutput(exportOption, mData, plateWells);
            dataSections.Add(plateXmlData);

            return dataSections;
        }

        /// <summary>
        /// Creates the format 5 microplate data xml for the current cuvette set.
        /// </summary>
        /// <param name="exportOption">The export option.</param>
        /// <param name="selectedPlateCloneData">The plate clone information.</param>
        /// <param name="wellPlate">The well plate information.</param>
        /// <returns></returns>
        private XElement GetInternalPlateXmlData(ExportOption exportOption, SerializableCuvetteSetSectionData selectedPlateCloneData, IWellPlate wellPlate)
        {
            var microplateData = new XElement("microplateData");

            var numOfWaves = selectedPlateCloneData.CuvetteSetData.NumberOfWavelengths;
            var numOfReads = selectedPlateCloneData.CuvetteSetData.AvailableTimePoints;
            var readType = selectedPlateCloneData.CurrentReaderSettings.ReadType;

            //NumberOfCuvettes these are 5 formate specific. Not using GetWellsToRead, as for plate reading we need to call 
            //GetWellsToRead and for cuvette NumberOfCuvettes. 

            if (readType == ReadType.Spectrum)
            {
                numOfWaves = 1;
                numOfReads = selectedPlateCloneData.CuvetteSetData.NumberOfWavelengths;
            }

            // The well count here comes from the cuvette set data, while the loop below runs to
            // NumberOfCuvettes on the section data; both must agree or noOfWells will not match
            // the well elements.
            microplateData.Add(new XElement("noOfWells", selectedPlateCloneData.CuvetteSetData.NumberOfCuvettes));
            microplateData.Add(new XElement("noOfWaves", numOfWaves));
            microplateData.Add(new XElement("noOfReads", numOfReads));

            for (var waveIndex = 0; waveIndex < numOfWaves; waveIndex++)
            {
                var waveData = new XElement("wave", new XAttribute("waveID", waveIndex + 1));
                for (var wellIndex = 0; wellIndex < selectedPlateCloneData.NumberOfCuvettes; wellIndex++)
                {
                    // Index 0 holds the raw values; index 1 exists only when the read type is not
                    // EndPoint.
                    string[] rawAndTimeData = GetRawdataForAllTimePointsOfOneWavelengthAndOneWell(
                        selectedPlateCloneData, waveIndex, wellIndex);

                    var wellData = new XElement("well",
                        new XAttribute("wellID", wellIndex + 1),
                        new XAttribute("wellName", wellPlate.GetWell(wellIndex).WellName()));

                    var wellDataToXml = new XElement("oneDataSet");
                    wellData.Add(wellDataToXml);

                    // Raw values are written only for Raw and RawAndReduced exports; the time or
                    // wavelength values below are written for every export option.
                    if (exportOption.Equals(ExportOption.Raw) || exportOption.Equals(ExportOption.RawAndReduced))
                    {
                        AddRawData(wellDataToXml, rawAndTimeData);
                    }
                    // EndPoint reads produce no second entry in rawAndTimeData, so reading index 1
                    // must stay behind this check.
                    if (mData.CurrentReaderSettings.ReadType != ReadType.Endpoint)
                    {
                        string xmlElementName = GetXmlElementName();
                        wellDataToXml.Add(new XElement(xmlElementName, rawAndTimeData[1]));
                    }
                    waveData.Add(wellData);
                }
                microplateData.Add(waveData);
            }
            return microplateData;
        }

        /// <summary>
        /// Getting the parameters Start and Step for kinetics from the serialized data.
        /// </summary>
        /// <param name="name">parameter name</param>
        /// <param name="parameters"></param>
        /// <returns>start value or step value</returns>
        private int GetValueParameter(string name, ParameterSuite parameters)
        {
            // A missing parameter falls back to "0", and a value that does not parse as an int
            // also gives 0.
            var rawDataStart = ExportXmlLegacyFormat.GetValueFromParameter(name, parameters, "0");
            var rawDataStartValue = 0;
            int.TryParse(rawDataStart, out rawDataStartValue);
            return rawDataStartValue;
        }
        /// <summary>
        /// During export the raw data and time data should be combined for each wave length and well into one element.
        /// </summary>
        /// <param name="serializeData"></param>
        /// <param name="wavelengthIndex">The wavelength index.</param>
        /// <param name="cuvetteIndex">The cuvette (well) index.</param>
        /// <returns>array with raw data string and time data string </returns>
        private string[] GetRawdataForAllTimePointsOfOneWavelengthAndOneWell(SerializableCuvetteSetSectionData serializeData, int wavelengthIndex, int cuvetteIndex)
        {
            var rawAndTimeData = new List<string>();
            var rawDataMeasurementValues = new StringBuilder();

            var rawDataWaveLengths = new StringBuilder();

            int measurementStartValue = 0;
            int stepValue = 0;

            if (serializeData.CurrentReaderSettings.ReadType == ReadType.Spectrum)
            {
                ParameterSuite spectrumParameters = serializeData.CurrentReaderSettings.GetSettingsParameters();
                measurementStartValue = GetValueParameter("Start", spectrumParameters);
                stepValue = GetValueParameter("Step", spectrumParameters);
            }

            // For a spectrum read every wavelength of every time point is appended, so the
            // wavelengthIndex argument is ignored and all cuvette output covers the whole scan.
            for (var timeIndex = 0; timeIndex < serializeData.CuvetteSetData.AvailableTimePoints; timeIndex++)
            {
                //For spectrum
                if (serializeData.CurrentReaderSettings.ReadType == ReadType.Spectrum)
                {
                    foreach (SerializableDocumentWavelengthDataInfo item in serializeData.CuvetteSetData.TimePointData[timeIndex].WavelengthsData)
                    {
                        rawDataMeasurementValues.Append(item.MeasurementValues[cuvetteIndex] + " ");
                        // The wavelength is derived from the settings as Start plus index times
                        // Step rather than read from the stored data.
                        rawDataWaveLengths.Append(measurementStartValue + (item.WavelengthIndex * stepValue) + " ");
                    }
                }
                else
                {
                    // Non spectrum reads take one wavelength per time point, so every time point
                    // must hold at least wavelengthIndex + 1 wavelength entries.
                    rawDataMeasurementValues.Append(serializeData.CuvetteSetData.TimePointData[timeIndex].WavelengthsData[wavelengthIndex].MeasurementValues[cuvetteIndex] + " ");
                    rawDataWaveLengths.Append(serializeData.CuvetteSetData.TimePointData[timeIndex].WavelengthsData[wavelengthIndex].TimeValue + " ");
                }
            }
            rawAndTimeData.Add(rawDataMeasurementValues.ToString());

            if ((serializeData.CurrentReaderSettings.ReadType != ReadType.Endpoint))
            {
                // EndPoint data Do not have time Values in the xml
                rawAndTimeData.Add(rawDataWaveLengths.ToString());
            }
            return rawAndTimeData.ToArray();
        }

        /// <summary>
        /// Gets the name of the XML element whis si base on the type of measurement - time / wavelength / well.
        /// </summary>
        /// <returns></returns>
        private string GetXmlElementName()
        {
            // Any read type not listed, including EndPoint, falls back to "waveData"; callers only
            // ask for a name when the read type is not EndPoint.
            switch (mData.CurrentReaderSettings.ReadType)
            {
                case ReadType.Kinetic:
                    return "timeData";
                case ReadType.Spectrum:
                    return "waveData";
                case ReadType.WellScan:
                    return "wellData";
                default:
                    return "waveData";
            }
        }
        /// <summary>
        /// Adding the raw data to the xml depending on the type of reader.
        /// </summary>
        /// <param name="wellDataToXml">The well data to xml</param>
        /// <param name="rawAndTimeData">The raw and time data</param>
        private void AddRawData(XElement wellDataToXml, string[] rawAndTimeData)
        {
            // Fluorescence polarization splits raw data into perpendicular and parallel elements,
            // and the parallel one is read from index 2 of the array.
            if (!mData.CurrentReaderSettings.GetReaderDictionary().FindBoolItem("IsFluorescencePolarization"))
            {
                wellDataToXml.Add(new XElement("rawData", rawAndTimeData[0]));
            }
            else
            {
                wellDataToXml.Add(new XElement("perpRawData", rawAndTimeData[0]));
                if (rawAndTimeData.Length > 2)
                {
                    wellDataToXml.Add(new XElement("paraRawData", rawAndTimeData[2]));
                }
            }
        }

        /// <summary>
        /// Adds the instrument settings to the xml output file.
        /// </summary>
        /// <param name="selectedPlateCloneData">The plate clone.</param>
        /// <param name="plateSection">The plate section.</param>
        /// <param name="header">The export header.</param>
        private void AddInstrumentSettings(SerializableCuvetteSetSectionData selectedPlateCloneData, XElement plateSection, XElement header)
        {
            var instrumentSettings = new XElement("instrumentSettings");
            plateSection.Add(instrumentSettings);

            // Kinetic and other reads report the number of time samples; spectrum reads report
            // spectral samples instead.
            var numOfReads = selectedPlateCloneData.CurrentReaderSettings.NumberOfTimeSamples;

            //For Spectrum read type number of reads is equal to the number of wavelengths used for the scan
            if (selectedPlateCloneData.CurrentReaderSettings.ReadType == ReadType.Spectrum)
            {
                numOfReads = selectedPlateCloneData.CurrentReaderSettings.NumberOfSpectralSamples;
            }

            // With no header the mode stays "Absorbance" and no readMode, readType or absDataType
            // elements are written, yet it still selects how wavelength settings would be read.
            string readMode = "Absorbance";
            if (header != null)
            {
                readMode = ExportXmlLegacyFormat.GetReadModeName(header.Attributes("ReadMode")
                    .FirstOrDefault()?.Value);
                instrumentSettings.Add(new XElement("readMode", readMode));
                instrumentSettings.Add(new XElement("readType",
                    ExportXmlLegacyFormat.GetReadModeName(selectedPlateCloneData.CurrentReaderSettings.ReadType.ToString())));

                if (readMode == "Absorbance")
                {
                    // Any presentation logic other than Absorbance is written as "Transmittance".
                    instrumentSettings.Add(new XElement("absDataType", selectedPlateCloneData.ReductionSettings.PresentationLogic
                            == DocumentModelWrapper.DataPresentationLogics.OpticalDensity ? "Absorbance" : "Transmittance"));
                }
            }

            instrumentSettings.Add(new XElement("noOfReads", numOfReads));
            if (selectedPlateCloneData.CurrentReaderSettings.ReadType == ReadType.Kinetic)
            {
                AddKinetic(selectedPlateCloneData, instrumentSettings);
            }

            var wavelengthInfo = new XElement("wavelengthInfo");
            instrumentSettings.Add(wavelengthInfo);

            // Wavelength and spectrum settings are added only when the header holds those
            // elements; the empty wavelengthInfo element is always written.
            if (header != null && header.Elements("WavelengthSettings").Any())
            {
                ExportXmlLegacyFormat.GetWavelengthSettings(header, wavelengthInfo, readMode);
            }

            if (header != null && header.Elements("SpectrumSettings").Any())
            {
                ExportXmlLegacyFormat.GetSpectrumWavelength(header, wavelengthInfo);
            }
        }

        /// <summary>
        /// Add kinetic parameters to the instrument settings.
        /// </summary>
        /// <param name="instrumentSettings">The instrument settings element.</param>
        private void AddKinetic(SerializableCuvetteSetSectionData selectedPlateCloneData, XElement instrumentSettings)
        {
            instrumentSettings.Add(new XElement("readDuration", selectedPlateCloneData.CurrentReaderSettings.RunTimeInSeconds));
            instrumentSettings.Add(new XElement("readInterval", selectedPlateCloneData.CurrentReaderSettings.TimeIntervalInSeconds));
            // Kinetic exports always mark the readings as not time tagged.
            instrumentSettings.Add(new XElement("timeTagged", false));
        }

        /// <summary>
        /// Creates format 5 microplateData element (persisted plate information) for one plate clone. The microplateData element will contain all the Raw and reduced information
        /// </summary>
        /// <param name="exportOption"></param>
        /// <param name="selectedPlateCloneData">The plate clone data.</param>
        /// <param name="wellPlate">The well plate.</param>
        /// <returns>
        ///     Microplate Data Xml element
        /// </returns>
        private XElement GetPlatesXmlOutput(ExportOption exportOption, SerializableCuvetteSetSectionData selectedPlateCloneData, IWellPlate wellPlate)
        {
            XElement header = null;
            // Header settings are available only when the reader settings implement
            // IReaderExportHeaders; otherwise the export carries no read mode or wavelength
            // details.
            var readerSettings = mData.CurrentReaderSettings as IReaderExportHeaders;
            if (readerSettings != null)
            {
                header = readerSettings.GetSettingsHeaderForXmlExport();
            }

            var plateSection = new XElement("plateSection");

            // Cuvette sets are always written with the "CuvetteType" plate type.
            plateSection.Add(new XElement("plateType", "CuvetteType"));
            plateSection.Add(new XElement("plateSectionName", selectedPlateCloneData.CuvetteSetData.CuvetteSetName));

            plateSection.Add(new XElement("plateReadTime",
                SerializationModel.SerializableBaseSection.ParseReadTime(mData.ReadInfoLegend.ReadDetails)));

            plateSection.Add(new XElement("instrumentInfo", mData.ReadInfoLegend.DeviceInfo));

            AddInstrumentSettings(selectedPlateCloneData,
                plateSection,
                header);

            XElement microplateData = GetInternalPlateXmlData(exportOption,
                selectedPlateCloneData,
                wellPlate);
            plateSection.Add(microplateData);

            var temps = new StringBuilder();
            // One temperature per time point, always taken from the first wavelength, so every
            // time point needs at least one wavelength entry.
            foreach (SerializableDocumentTimePointDataInfo timePointData in selectedPlateCloneData.CuvetteSetData.TimePointData)
            {
                temps.Append(timePointData.WavelengthsData[0].Temperature + " ");
            }
            microplateData.Add(new XElement("temperatureData", temps.ToString()));

            var readReductionData = exportOption.Equals(ExportOption.Reduced) || exportOption.Equals(ExportOption.RawAndReduced);

            if (readReductionData)
            {
                microplateData.Add(GetReducedData(selectedPlateCloneData, wellPlate));
            }

            return plateSection;
        }

        /// <summary>
        /// Gets the reduced data Xml element for a plate clone.
        /// </summary>
        /// <param name="plateClone">The plate clone</param>
        /// <param name="wellPlate">The well plate.</param>
        /// <returns></returns>
        protected static XElement GetReducedData(SerializableCuvetteSetSectionData plateClone, IWellPlate wellPlate)
        {
            var reducedData = new XElement("reducedData");
            // Reduced values are written for every cuvette, with none skipped, and IDs are one
            // based.
            for (var wellIndex = 0; wellIndex < plateClone.NumberOfCuvettes; wellIndex++)
            {
                var wellData = new XElement("well",
                    new XAttribute("wellID", wellIndex + 1),
                    new XAttribute("wellName", wellPlate.GetWell(wellIndex).WellName()));
                var reducedValue = new XElement("reducedVal", plateClone.CuvetteSetData.Cuvettes[wellIndex].ReducedValue);
                wellData.Add(reducedValue);
                reducedData.Add(wellData);
            }
            return reducedData;
        }
    }
}
