using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Class for exporting plate information to the format 5 xml file
    /// </summary>
    internal class SerializablePlateSectionFormat5 : SerializationModel.SerializablePlateSection
    {
        #region Constructor
        internal SerializablePlateSectionFormat5(SerializablePlateSectionData data)
            : base(data)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates the format 5 microplate data xml for the current internal plate clone.
        /// </summary>
        /// <param name="exportOption">The export option.</param>
        /// <param name="selectedPlateCloneData">The plate clone information.</param>
        /// <param name="wellPlate">The well plate information.</param>
        /// <returns></returns>
        protected override XElement GetInternalPlateXmlData(ExportOption exportOption, SerializablePlateCloneData selectedPlateCloneData, IWellPlate wellPlate)
        {
            // Plate sections report only wells that were read, so wells skipped below keep gaps in
            // their one based wellID values.
            var microplateData = new XElement("microplateData");

            // Wave count and read count both come from the clone settings.
            var numOfWaves = selectedPlateCloneData.CurrentReaderSettings.NumberOfSpectralSamples;
            var numOfReads = selectedPlateCloneData.CurrentReaderSettings.NumberOfTimeSamples;
            var readType = selectedPlateCloneData.CurrentReaderSettings.ReadType;

            if (readType == ReadType.Spectrum)
            {
                numOfWaves = 1;
                numOfReads = selectedPlateCloneData.CurrentReaderSettings.NumberOfSpectralSamples;
            }

            // noOfWells counts the wells to read, which must match the wells kept by the
            // IsWellReadInPlate check in the loop.
            microplateData.Add(new XElement("noOfWells", selectedPlateCloneData.CurrentReaderSettings.GetWellsToRead().Count));
            microplateData.Add(new XElement("noOfWaves", numOfWaves));
            microplateData.Add(new XElement("noOfReads", numOfReads));

            for (var waveIndex = 0; waveIndex < numOfWaves; waveIndex++)
            {
                var waveData = new XElement("wave", new XAttribute("waveID", waveIndex + 1));
                for (var wellIndex = 0; wellIndex < selectedPlateCloneData.Wells.Length; wellIndex++)
                {
                    // Unread wells are skipped so the written wells match the noOfWells count
                    // above.
                    if (!SoftMaxPro.ViewController.SerializationModel.SerializablePlateSection.IsWellReadInPlate(selectedPlateCloneData, wellPlate, wellIndex))
                        continue;

                    var rawAndTimeData = GetRawdataForAllTimePointsOfOneWavelengthAndOneWell(
                        selectedPlateCloneData, waveIndex, wellIndex);

                    var wellData = new XElement("well",
                        new XAttribute("wellID", wellIndex + 1),
                        new XAttribute("wellName", wellPlate.GetWell(wellIndex).WellName()));

                    var wellDataToXml = new XElement("oneDataSet");
                    wellData.Add(wellDataToXml);

                    if (exportOption.Equals(ExportOption.Raw) || exportOption.Equals(ExportOption.RawAndReduced))
                    {

                        AddRawData(wellDataToXml, rawAndTimeData);
                    }
                    if (Data.CurrentReaderSettings.ReadType != ReadType.Endpoint)
                    {
                        string xmlElementName = GetXmlElementName();
                        // Index 1 exists only for non EndPoint reads, which is why this line sits
                        // behind the read type check.
                        wellDataToXml.Add(new XElement(xmlElementName, rawAndTimeData[1]));
                    }
                    waveData.Add(wellData);
                }
                microplateData.Add(waveData);
            }
            return microplateData;
        }

        /// <summary>
        /// Adding the raw data to the xml depending on the type of reader.
        /// </summary>
        /// <param name="wellDataToXml">The well data to xml</param>
        /// <param name="rawAndTimeData">The raw and time data</param>
        protected override void AddRawData(XElement wellDataToXml, string[] rawAndTimeData)
        {
            if (!Data.CurrentReaderSettings.GetReaderDictionary().FindBoolItem("IsFluorescencePolarization"))
            {
                wellDataToXml.Add(new XElement("rawData", rawAndTimeData[0]));
            }
            else
            {
                wellDataToXml.Add(new XElement("perpRawData", rawAndTimeData[0]));
                wellDataToXml.Add(new XElement("paraRawData", rawAndTimeData[2]));
            }
        }
        /// <summary>
        /// Exports the Xml plate data for the format 5 based on the passed in parameter.
        /// </summary>
        /// <param name="exportOption">The export option.</param>
        /// <returns></returns>
        public List<XElement> ExportDataSectionsAsXml(ExportOption exportOption)
        {
            var dataSections = new List<XElement>();

            // A section without data exports no plate sections at all, leaving the list empty.
            if (!Data.HasData)
            {
                return dataSections;
            }

            var plateWells = WellHelper.GetWellPlate(Data.CurrentReaderSettings.PlateNumberOfColumns, Data.CurrentReaderSettings.PlateNumberOfRows);

            // Each plate clone becomes its own plateSection, in the order the clones are stored.
            foreach (var internalPlate in Data.SerializablePlateClone)
            {
                XElement plateXmlData = GetPlatesXmlOutput(exportOption, internalPlate, plateWells);
                dataSections.Add(plateXmlData);
            }

            return dataSections;
        }

        /// <summary>
        /// Gets the name of the XML element whis si base on the type of measurement - time / wavelength / well.
        /// </summary>
        /// <returns></returns>
        protected override string GetXmlElementName()
        {
            switch (Data.CurrentReaderSettings.ReadType)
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
        /// Creates format 5 microplateData element (persisted plate information) for one plate clone. The microplateData element will contain all the Raw and reduced information
        /// </summary>
        /// <param name="exportOption"></param>
        /// <param name="selectedPlateCloneData">The plate clone data.</param>
        /// <param name="wellPlate">The well plate.</param>
        /// <returns>
        ///     Microplate Data Xml element
        /// </returns>
        protected override XElement GetPlatesXmlOutput(ExportOption exportOption, SerializablePlateCloneData selectedPlateCloneData, IWellPlate wellPlate)
        {
            XElement header = null;

            var readerSettings = Data.CurrentReaderSettings as IReaderExportHeaders;
            if (readerSettings != null)
            {
                header = readerSettings.GetSettingsHeaderForXmlExport();
            }

            var plateSection = new XElement("plateSection");

            plateSection.Add(new XElement("plateType",
                (selectedPlateCloneData.CurrentReaderSettings.SettingsType == SettingsType.Plate) ? "PlateType" : "CuvetteType"));
            plateSection.Add(new XElement("plateSectionName", selectedPlateCloneData.Name));

            plateSection.Add(new XElement("plateReadTime",
                SerializationModel.SerializableBaseSection.ParseReadTime(Data.PlateLegendInfo.ReadDetails)));
            // Line breaks in the device text are replaced with spaces before it goes into the
            // element.
            plateSection.Add(new XElement("instrumentInfo", Data.PlateLegendInfo.DeviceInfo.ExchangeCrLfXmlWithSpace()));

            // readerName is added only when the open or save user has a non empty name; characters
            // not allowed in XML are stripped.
            if (!string.IsNullOrEmpty(DocumentController.GetOpenSaveUser(null).Name))
            {
                plateSection.Add(new XElement("readerName", DocumentController.GetOpenSaveUser(null).Name.RemoveInvalidXmlChars()));
            }

            ExportXmlLegacyFormat.AddInstrumentSettings(selectedPlateCloneData,
                plateSection,
                header);

            XElement microplateData = GetPlateXmlData(exportOption, selectedPlateCloneData, wellPlate);
            plateSection.Add(microplateData);

            microplateData.Add(new XElement("temperatureData", GetTemperatureForAllTimePoints(selectedPlateCloneData.CloneData)));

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
        protected static XElement GetReducedData(SerializablePlateCloneData plateClone, IWellPlate wellPlate)
        {
            var reducedData = new XElement("reducedData");
            // Unread wells are skipped here too, so reduced wells line up with the raw data wells.
            for (var wellIndex = 0; wellIndex < plateClone.Wells.Length; wellIndex++)
            {
                if (!SoftMaxPro.ViewController.SerializationModel.SerializablePlateSection.IsWellReadInPlate(plateClone, wellPlate, wellIndex))
                    continue;

                var wellData = new XElement("well",
                    new XAttribute("wellID", wellIndex + 1),
                    new XAttribute("wellName", wellPlate.GetWell(wellIndex).WellName()));
                var reducedValue = new XElement("reducedVal", plateClone.Wells[wellIndex].ReducedValue);
                wellData.Add(reducedValue);
                reducedData.Add(wellData);
            }
            return reducedData;
        }
        #endregion
    }
}
