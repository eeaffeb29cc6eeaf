/*
 * Builds a legacy "microplateDoc" XML document (file version 2.1.0) from serializable section
 * data, with one experimentSection per distinct experiment name. Inside each experiment, the
 * section list is scanned four times so that all note sections come first, then plate sections,
 * then cuvette set sections, then group sections. Each kind is handed to its Format5 serializer.
 * The static helpers turn a plate's reader settings and an optional header element into an
 * instrumentSettings element. AddInstrumentSettings writes the read mode and type, the read count
 * and any well-scan or kinetic details, then fills wavelengthInfo from the header's
 * WavelengthSettings or SpectrumSettings children. No state is kept between calls; every helper
 * writes only into the XElements it is given.
 */
using GALRARIX.MovableControls;
using GALRARIX.MovableControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.PlateMapModel;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.Utilities;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Reduction;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.SerializationModel;
using SoftMaxPro.ViewController.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Documents;
using System.Xml.Linq;

namespace SoftMaxPro.ViewController
{
    internal class ExportXmlLegacyFormat
    {
        /// <summary>
        /// Returns a document with a UTF-8, standalone declaration whose root holds the fileVersion
        /// element followed by one experimentSection per experiment. A null result for an
        /// experiment is not added.
        /// </summary>
        internal static XDocument CreateXmlDocumentFormat5(IEnumerable<SerializableBaseSectionData> sectionsToBeExported, ExportOption exportOption)
        {
            var xmlRoot = new XElement("microplateDoc", new XElement("fileVersion", "2.1.0"));
            XDocument xDocument = new XDocument(xmlRoot);
            xDocument.Declaration = new XDeclaration("1.0", "UTF-8", "yes");

            // GroupBy keeps keys in the order they first appear, so experiments are written in the
            // order of their first section. The query is lazy, so the input is enumerated again
            // here and in each Where below.
            IEnumerable<string> experimentNames = sectionsToBeExported.GroupBy(test => test.ExperimentName).Select(grp => grp.First().ExperimentName);
            var legacyHelper = new ExportXmlLegacyFormat();
            foreach (var experiment in experimentNames)
            {
                // Only the sections of the current experiment are passed, so ExportDataAsXml can
                // take the section name from the first of them.
                var exportExperiment = legacyHelper.ExportDataAsXml(sectionsToBeExported.Where(a => a.ExperimentName == experiment), exportOption);
                if (exportExperiment != null)
                {
                    xmlRoot.Add(exportExperiment);
                }
            }

            return xDocument;
        }

        /// <summary>
        /// Returns null for an empty input, otherwise an experimentSection named after the first
        /// section's experiment. Separate loops fix the output order (notes, plates, cuvette sets,
        /// groups) whatever the input order is. Each loop matches with GetType() == typeof, so an
        /// instance of a type derived from one of these data classes is matched by no loop and is
        /// left out.
        /// </summary>
        internal XElement ExportDataAsXml(IEnumerable<SerializableBaseSectionData> sectionsToBeExported, ExportOption exportOption)
        {
            if (!sectionsToBeExported.Any())
            {
                return null;
            }
            XElement xElement = new XElement("experimentSection");
            // ToList materializes the sequence just to read the first element, whose
            // ExperimentName names the whole section.
            xElement.SetAttributeValue("sectionName", sectionsToBeExported.ToList()[0].ExperimentName);

            foreach (SerializableBaseSectionData serializableBaseSectionData in sectionsToBeExported)
            {
                if (serializableBaseSectionData.GetType() == typeof(SerializableNoteSectionData))
                {
                    SerializableNoteSectionData serializableNoteSectionData = serializableBaseSectionData as SerializableNoteSectionData;
                    if (serializableNoteSectionData != null)
                    {
                        XElement xElementNoteSection = SerializeNoteSectionFormat5.ExportDataAsXml(
                            serializableNoteSectionData.NotesContent, serializableNoteSectionData.Name);
                        xElement.Add(xElementNoteSection);
                    }
                }
            }

            foreach (SerializableBaseSectionData serializableBaseSectionData in sectionsToBeExported)
            {
                if (serializableBaseSectionData.GetType() == typeof(SerializablePlateSectionData))
                {
                    SerializablePlateSectionFormat5 serializablePlateSectionFormat5 = new SerializablePlateSectionFormat5(
                        serializableBaseSectionData as SerializablePlateSectionData);
                    // One plate section can produce several elements; each is appended directly to
                    // experimentSection rather than being wrapped.
                    List<XElement> xElementPlateSections = serializablePlateSectionFormat5.ExportDataSectionsAsXml(exportOption);
                    if (xElementPlateSections.Count > 0)
                    {
                        foreach (XElement plateElement in xElementPlateSections)
                        {
                            xElement.Add(plateElement);
                        }
                    }
                }
            }

            foreach (SerializableBaseSectionData serializableBaseSectionData in sectionsToBeExported)
            {
                if (serializableBaseSectionData.GetType() == typeof(SerializableCuvetteSetSectionData))
                {
                    var SerSection = new SerializableCuvetteSetSectionFormat5(
                        serializableBaseSectionData as SerializableCuvetteSetSectionData);
                    var xElementsList = SerSection.ExportDataSectionsAsXml(exportOption);
                    if (xElementsList.Count > 0)
                    {
                        foreach (var xElementCuvetteSection in xElementsList)
                        {
                            xElement.Add(xElementCuvetteSection);
                        }
                    }
                }
            }

            foreach (SerializableBaseSectionData serializableBaseSectionData in sectionsToBeExported)
            {
                if (serializableBaseSectionData.GetType() == typeof(SerializableGroupSectionData))
                {
                    SerializeableGroupSectionFormat5 serializeableGroupSection = new SerializeableGroupSectionFormat5(
                        serializableBaseSectionData as SerializableGroupSectionData);
                    // A group section always yields exactly one element, and it is added even when
                    // the serializer returns an empty groupSection.
                    var xElementGroupSection = serializeableGroupSection.ExportDataAsXmlFormat(true);
                    xElement.Add(xElementGroupSection);
                }
            }

            return xElement;
        }

        /// <summary>
        /// Appends instrumentSettings to plateSection before filling it, so the child order is:
        /// readMode, readType, absDataType, noOfReads, the well-scan or kinetic fields, then
        /// wavelengthInfo. When header is null, the mode stays "Absorbance", the three mode
        /// elements are skipped and wavelengthInfo is left empty.
        /// </summary>
        internal static void AddInstrumentSettings(SerializablePlateCloneData selectedPlateCloneData, XElement plateSection, XElement header)
        {           
            XElement xElementInstrumentSettings = new XElement("instrumentSettings");
            plateSection.Add(xElementInstrumentSettings);

            // The time-sample count is the default; only spectrum reads replace it with the
            // spectral-sample count.
            var noOfreads = selectedPlateCloneData.CurrentReaderSettings.NumberOfTimeSamples;

            switch (selectedPlateCloneData.CurrentReaderSettings.ReadType)
            {
                case ReadType.Spectrum:
                    noOfreads = selectedPlateCloneData.CurrentReaderSettings.NumberOfSpectralSamples;
                    break;
            }


            string mode = "Absorbance";
            if (header != null)
            {
                // If the header has no ReadMode attribute, GetReadModeName(null) returns null.
                // That writes an empty readMode element, skips absDataType, and passes a null mode
                // on to GetWavelengthSettings.
                mode = GetReadModeName(header.Attributes("ReadMode").FirstOrDefault()?.Value);
                xElementInstrumentSettings.Add(new XElement("readMode", mode));
                // The enum name goes through the same display mapping, so for example WellScan
                // becomes "Well Scan".
                xElementInstrumentSettings.Add(new XElement("readType", GetReadModeName(selectedPlateCloneData.CurrentReaderSettings.ReadType.ToString())));

                // absDataType is written only in Absorbance mode. It is "Transmittance" whenever
                // the presentation logic is anything other than ConvertToAbsorbance.
                if (mode == "Absorbance")
                    xElementInstrumentSettings.Add(new XElement("absDataType", selectedPlateCloneData.ReductionSettings.PresentationLogic == DocumentModelWrapper.DataPresentationLogics.ConvertToAbsorbance ? "Absorbance" : "Transmittance"));
            }

            xElementInstrumentSettings.Add(new XElement("noOfReads", noOfreads));

            // Only well-scan and kinetic reads add extra elements; other read types go straight on
            // to the wavelength info.
            switch (selectedPlateCloneData.CurrentReaderSettings.ReadType)
            {
                case ReadType.WellScan:
                    AddWellScan(selectedPlateCloneData, xElementInstrumentSettings);
                    break;
                case ReadType.Kinetic:
                    AddKinetic(selectedPlateCloneData, xElementInstrumentSettings);
                    break;
            }

            // wavelengthInfo is always present, even when neither header section exists to fill
            // it.
            var wavelengthInfo = new XElement("wavelengthInfo");
            xElementInstrumentSettings.Add(wavelengthInfo);

            //   Group, Cuvette and Spectrum runs won't necessarily have this section
            if (header != null && header.Elements("WavelengthSettings").Any())
            {
                // The mode is passed on so that luminescence wavelengths without sub-values are
                // written as emWaveValue instead of waveValue.
                GetWavelengthSettings(header, wavelengthInfo, mode);
            }
            //   Spectrum Only
            if (header != null && header.Elements("SpectrumSettings").Any())
            {
                GetSpectrumWavelength(header, wavelengthInfo);
            }
        }

        /// <summary>
        /// Writes the run time and interval in seconds from the reader settings, and always writes
        /// timeTagged as false.
        /// </summary>
        internal static void AddKinetic(SerializablePlateCloneData selectedPlateCloneData, XElement instrumentSettings)
        {
            instrumentSettings.Add(new XElement("readDuration", selectedPlateCloneData.CurrentReaderSettings.RunTimeInSeconds));
            instrumentSettings.Add(new XElement("readInterval", selectedPlateCloneData.CurrentReaderSettings.TimeIntervalInSeconds));
            instrumentSettings.Add(new XElement("timeTagged", false));
        }

        /// <summary>
        /// Searches two levels deep: each child suite of parameterSuite, then each of that child's
        /// parameters. It returns the first value whose DisplayName contains parameterName as an
        /// ordinal, case-sensitive substring. Any "mm" text is removed from the value, so "1.13mm"
        /// becomes "1.13". If nothing matches, defaultValue is returned. A parameter that is not a
        /// ValueParameter makes the cast throw InvalidCastException.
        /// </summary>
        internal static string GetValueFromParameter(string parameterName, ParameterSuite parameterSuite, string defaultValue)
        {
            foreach (ParameterSuite parameterList in parameterSuite.Parameters)
            {
                foreach (var parameter in parameterList.Parameters)
                {
                    var param = (ValueParameter)parameter;
                    if (param.DisplayName.Contains(parameterName))
                    {
                        return param.Value.ToString().Replace("mm", "");
                    }
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Maps internal identifiers to the display text used by the legacy format, for example
        /// "TimeResolved" becomes "Time Resolved" and "Cross" becomes "X". Any other input,
        /// including null, is returned unchanged.
        /// </summary>
        internal static string GetReadModeName(string input)
        {
            switch (input)
            {
                case "FluorescencePolarization":
                    return "Fluor Polarization";

                case "TimeResolved":
                    return "Time Resolved";

                case "WellScan":
                    return "Well Scan";

                case "HorizontalLine":
                    return "Horizontal Line";

                case "Cross":
                    return "X";
            }

            return input;
        }

        /// <summary>
        /// Writes pattern, density, spacing and totalPointsPerWell in that order. Spacing and total
        /// points are looked up by display name and fall back to "1.13" and "3" when no matching
        /// parameter exists.
        /// </summary>
        internal static void AddWellScan(SerializablePlateCloneData selectedPlateCloneData, XElement instrumentSettings)
        {
            instrumentSettings.Add(new XElement("pattern", GetReadModeName(selectedPlateCloneData.CurrentReaderSettings.WellScanPattern)));
            instrumentSettings.Add(new XElement("density", selectedPlateCloneData.CurrentReaderSettings.WellScanDensity));

            // GetSettingsParameters is called once for each lookup.
            var spacing = GetValueFromParameter("Spacing", selectedPlateCloneData.CurrentReaderSettings.GetSettingsParameters(), "1.13");
            instrumentSettings.Add(new XElement("spacing", spacing));

            var totalPoints = GetValueFromParameter("Total Points", selectedPlateCloneData.CurrentReaderSettings.GetSettingsParameters(), "3");
            instrumentSettings.Add(new XElement("totalPointsPerWell", totalPoints));
        }

        /// <summary>
        /// Each child of each WavelengthSettings element becomes a wave whose waveID comes from
        /// that child's first attribute. A child with no attributes makes FirstAttribute null and
        /// throws NullReferenceException.
        /// </summary>
        internal static void GetWavelengthSettings(XElement header, XElement wavelengthInfo, string mode)
        {
            if (header.Elements("WavelengthSettings").Any())
            {
                foreach (var waveLengthSection in header.Elements("WavelengthSettings"))
                {
                    foreach (var wavelength in waveLengthSection.Elements())
                    {
                        var wave = new XElement("wave", new XAttribute("waveID", wavelength.FirstAttribute.Value));
                        wavelengthInfo.Add(wave);

                        // A leaf wavelength holds a single value. A wavelength with sub-elements
                        // is handled in the else branch, which writes one tag per sub-element.
                        if (!wavelength.Elements().Any())
                        {
                            // Fluorescence and Luminescence will not have sub values and therefore need to be handled uniquely
                            // Additionally, the Emission keyword was used in place of waveValue in the old file format.
                            if (mode != null && mode.StartsWith("Lumi"))
                            {
                                // For luminescence the value "All" is written as "0"; any other
                                // value is copied as it is.
                                wave.Add(new XElement("emWaveValue", wavelength.Value == "All" ? "0" : wavelength.Value));
                            }
                            else
                            {
                                wave.Add(new XElement("waveValue", wavelength.Value));
                            }
                        }
                        else
                        {
                            foreach (var wavelengthSetting in wavelength.Elements())
                            {
                                string xmlTag;
                                // The tag is chosen from the sub-element name. For example,
                                // Excitation 485 and Emission 538 become exWaveValue 485 and
                                // emWaveValue 538, and any unrecognised name falls back to
                                // waveValue.
                                switch (wavelengthSetting.Name.ToString())
                                {
                                    case "Excitation": xmlTag = "exWaveValue"; break;
                                    case "Emission": xmlTag = "emWaveValue"; break;
                                    case "EmissionCutoff": xmlTag = "cutoffWave"; break;
                                    default: xmlTag = "waveValue"; break;
                                }
                                wave.Add(new XElement(xmlTag, wavelengthSetting.Value));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each SpectrumSettings element becomes a waveSet with waveID 1. The tag names for Start,
        /// Stop and Step depend on whether an EmissionSweep or ExcitationSweep sibling has already
        /// been processed. For example, if the order is Start then ExcitationSweep, Start is
        /// written as waveStart; if ExcitationSweep comes first, Start is written as exStartWave.
        /// </summary>
        internal static void GetSpectrumWavelength(XElement header, XElement wavelengthInfo)
        {
            if (header.Elements("SpectrumSettings").Any())
            {
                foreach (var spectrumInfo in header.Elements("SpectrumSettings"))
                {
                    var spectrum = new XElement("waveSet", new XAttribute("waveID", 1));
                    wavelengthInfo.Add(spectrum);
                    // The flags are reset for each SpectrumSettings, and once set they stay set
                    // for the rest of its siblings. When both are set, the excitation names win
                    // because they are assigned last.
                    var changedExcitation = false;
                    var changedEmission = false;

                    foreach (var waveSetting in spectrumInfo.Elements())
                    {
                        var xmlName = "waveStep";
                        var xmlvalue = waveSetting.Value;
                        // A child whose name matches no case adds nothing.
                        switch (waveSetting.Name.ToString())
                        {
                            case "Start":
                            case "StartWavelength":
                                xmlName = "waveStart";
                                if (changedEmission)
                                    xmlName = "emStartWave";
                                if (changedExcitation)
                                    xmlName = "exStartWave";
                                spectrum.Add(new XElement(xmlName, xmlvalue));
                                break;

                            case "Stop":
                            case "StopWavelength":
                                xmlName = "waveStop";
                                if (changedEmission)
                                    xmlName = "emStopWave";
                                if (changedExcitation)
                                    xmlName = "exStopWave";
                                spectrum.Add(new XElement(xmlName, xmlvalue));
                                break;

                            case "Step":
                                xmlName = "waveStep";
                                if (changedEmission)
                                    xmlName = "emStepWave";
                                if (changedExcitation)
                                    xmlName = "exStepWave";
                                spectrum.Add(new XElement(xmlName, xmlvalue));
                                break;

                            case "EmissionSweep":
                                changedEmission = true;
                                // Inside a sweep, a child whose name matches no inner case is
                                // still added, using whatever xmlName was last assigned. That is
                                // "waveStep" or the tag chosen for the previous child.
                                foreach (var sweepSetting in waveSetting.Elements())
                                {
                                    xmlvalue = sweepSetting.Value;
                                    switch (sweepSetting.Name.ToString())
                                    {
                                        case "Excitation":
                                            xmlName = "excitationWave";
                                            break;

                                        case "EmCutOff":
                                            xmlName = "cutoffWave";
                                            break;
                                    }
                                    spectrum.Add(new XElement(xmlName, xmlvalue));
                                }
                                break;

                            case "ExcitationSweep":
                                changedExcitation = true;
                                foreach (var sweepSetting in waveSetting.Elements())
                                {
                                    xmlvalue = sweepSetting.Value;
                                    switch (sweepSetting.Name.ToString())
                                    {
                                        case "Emission":
                                            xmlName = "emissionWave";
                                            break;

                                        case "EmCutOff":
                                            xmlName = "cutoffWave";
                                            break;

                                        // The filter value is inverted into two elements. "Off"
                                        // writes autoExcitationFilter false and noExcitationFilter
                                        // true; any other value writes autoExcitationFilter true
                                        // and noExcitationFilter false.
                                        case "ExFilter":
                                            if (xmlvalue == "Off")
                                            {
                                                spectrum.Add(new XElement("autoExcitationFilter", false));
                                                xmlvalue = "true";
                                            }
                                            else
                                            {
                                                spectrum.Add(new XElement("autoExcitationFilter", true));
                                                xmlvalue = "false";
                                            }
                                            xmlName = "noExcitationFilter";
                                            break;
                                    }
                                    spectrum.Add(new XElement(xmlName, xmlvalue));
                                }
                                break;
                        }
                    }
                }
            }
        }
    }
}
