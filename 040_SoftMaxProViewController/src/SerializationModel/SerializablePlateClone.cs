/*
 * Moves a plate clone between its PlateCloneViewModel and SerializablePlateCloneData. Saving
 * writes display options, reduction settings, template plate, reader settings, read legend, and
 * one well record plus read count per well. isProtocolData blanks read info, clears well masks and
 * skips the reader's user name. serializeForExport can add an accessor-to-index map for external
 * measurements. Loading skips any section that is null, then reapplies per-well read counts, time
 * references and time origins, plus masks and user name for data files. Wells sit in flat
 * row-major arrays, so both sides must agree on rows and columns.
 */
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ViewController.DisplayModel;
using GALRARIX.PlateMapModel;

namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Serializable Plate Clone. Creates the object from a PlateCloneViewModel or the deserialized SerializablePlateCloneData
    /// </summary>
    public static class SerializablePlateClone
    {
        #region << Internal Methods >>
        /// <summary>
        /// Copy the PlateCloneViewModel data to the serializable model data. This is used when building the Serializable point of view used to write out xml data.
        /// </summary>
        /// <param name="plateCloneViewModel">PlateCloneViewModel object to copy data from.</param>
        internal static void CopyToDeserializedProperties(PlateCloneViewModel plateCloneViewModel,
                                                          SerializablePlateCloneData data,
                                                          bool serializeForExport,
                                                          bool isProtocolData = false)
        {
            data.Name = plateCloneViewModel.Name;
            data.IsOriginal = plateCloneViewModel.IsOriginal;
            data.HasData = plateCloneViewModel.HasData;
            data.IsReading = plateCloneViewModel.IsReading;

            SerializableDisplayOptionsData sDisplayOptions = new SerializableDisplayOptionsData();
            SerializableDisplayOptions.CopyToSerializableProperties(plateCloneViewModel.CurrentDisplayOptions, sDisplayOptions);
            data.CurrentDisplayOptions = sDisplayOptions;

            SerializableReductionSettingsData sReductionSettings = new SerializableReductionSettingsData();
            SerializableReductionSettings.CopyToSerializableProperties(plateCloneViewModel.ReductionSettings, sReductionSettings);
            data.ReductionSettings = sReductionSettings;

            SerializableTemplatePlateData sTemplatePlateData = new SerializableTemplatePlateData();
            SerializableTemplatePlate s = new SerializableTemplatePlate();
            s.CopyToSerializableProperties(plateCloneViewModel.TemplatePlate, sTemplatePlateData);
            data.TemplatePlate = sTemplatePlateData;

            data.WellScanDensity = plateCloneViewModel.WellScanDensity;

            data.CurrentReaderSettings = plateCloneViewModel.CurrentReaderSettings;

            // The accessor map is built only when the settings implement the version-2 interface,
            // are set up for external measurements, and export is requested; otherwise
            // AccessorIndexMap is not assigned.
            IReaderSettingBaseVersion2 settingsV2 = plateCloneViewModel.CurrentReaderSettings as IReaderSettingBaseVersion2;
            if ((settingsV2 != null) && ReaderSettingsHelper.IsConfiguredForExternalMeasurements((ReaderSettingsBase)settingsV2) && serializeForExport)
            {
                // Pairs each measurement's accessor name with the external measurement index that
                // the model plate section reports for that name.
                data.AccessorIndexMap = ((ReaderSettingsBase)settingsV2).Measurements()
                                                  .Select(measurementInfo => new KeyValuePair<string, int>(
                                                                                measurementInfo.Accessor.AccessorName,
                                                                                plateCloneViewModel.ModelPlateSection.GetExternalMeasurementIndexForDataType(
                                                                                    measurementInfo.Accessor.AccessorName)));
            }

            SerializableReadInfoData sReadInfo = new SerializableReadInfoData();
            // Read info is passed the inverse of isProtocolData, so protocol saves blank it out.
            SerializableReadInfo.CopyToSerializableProperties(plateCloneViewModel.ReadInfoLegend, !isProtocolData, sReadInfo);
            data.ReadInfoLegend = sReadInfo;

            // Both arrays hold one entry per well; an 8 by 12 plate gives 96 entries.
            data.Wells = new SerializableWellDataInfo[plateCloneViewModel.NumberOfRows * plateCloneViewModel.NumberOfColumns];
            data.WellsReadCounts = new int[plateCloneViewModel.NumberOfRows * plateCloneViewModel.NumberOfColumns];
            for (int row = 0; row < plateCloneViewModel.NumberOfRows; row++)
            {
                for (int column = 0; column < plateCloneViewModel.NumberOfColumns; column++)
                {
                    SerializableWellDataInfo serializableWellData = new SerializableWellDataInfo();
                    SerializableWellData.CopyToSerializableProperties(row, column, plateCloneViewModel, serializableWellData, serializeForExport, !isProtocolData);

                    if (isProtocolData)
                    {
                        // Masks are cleared after the well copy, so protocol files never store
                        // masked wells.
                        serializableWellData.IsMasked = false;
                    }

                    // Row-major index: on a 12-column plate, row 1 column 2 lands at 1*12+2 = 14.
                    var index = row * plateCloneViewModel.NumberOfColumns + column;
                    data.Wells[index] = serializableWellData;
                    // Read counts are stored for protocol saves too.
                    data.WellsReadCounts[index] = plateCloneViewModel.GetNumberPointsRead(row, column);
                }
            }

            // Protocol and Calibration files don't want to save this info
            if (!isProtocolData)
                data.ReadByUserName = plateCloneViewModel.ModelPlateSection.GetReadByUserName();
        }

        /// <summary>
        /// Copy the deserialized serializable model data. This is used when parsing xml to got back to a ViewModel point of view used by the user interface.
        /// </summary>
        /// <param name="plateCloneViewModel">PlateCloneViewModel object to copy data to.</param>
        internal static void CopyFromDeserializedProperties(SerializablePlateCloneData data,
                                                            PlateCloneViewModel plateCloneViewModel,
                                                            Dictionary<string, Group> groupNameMap,
                                                            Dictionary<string, SerializableSampleData> sampleNameMap,
                                                            bool isProtocolData = false)
        {
            plateCloneViewModel.Name = data.Name;
            plateCloneViewModel.IsOriginal = data.IsOriginal;

            // We will always set the IsReading to false, we do not restore the state of reading.
            plateCloneViewModel.IsReading = false;
            
            // Display options are always replaced. A file without them resets them to a new
            // DisplayOptions instance.
            DisplayOptions displayOptions = new DisplayOptions();
            if (data.CurrentDisplayOptions != null)
                SerializableDisplayOptions.CopyFromDeserializedProperties(data.CurrentDisplayOptions, displayOptions);

            plateCloneViewModel.CurrentDisplayOptions = displayOptions;

            // May not always have these 
            if (data.ReductionSettings != null)
                SerializableReductionSettings.CopyFromDeserializedProperties(data.ReductionSettings, plateCloneViewModel.ReductionSettings);

            // May not always have these set.
            if (data.CurrentReaderSettings != null)
            {
                plateCloneViewModel.SetCurrentReaderSettings(data.CurrentReaderSettings, false);
            }

            // If the file has no legend, the view model keeps its current read legend.
            if (data.ReadInfoLegend != null)
            {
                LegendData readInfo = new LegendData();
                SerializableReadInfo.CopyFromSerializableProperties(data.ReadInfoLegend, readInfo);
                plateCloneViewModel.ReadInfoLegend = readInfo;
            }

            if (data.TemplatePlate != null)
            {       
                SerializableTemplatePlate s = new SerializableTemplatePlate();
                s.CopyFromDeserializedProperties(data.TemplatePlate,
                                                 plateCloneViewModel.TemplatePlate,
                                                 groupNameMap,
                                                 sampleNameMap);
            }

            // First initialize the column and row data so we can populate it

            for (int row = 0; row < plateCloneViewModel.NumberOfRows; row++)
            {
                for (int column = 0; column < plateCloneViewModel.NumberOfColumns; column++)
                {
                    int index = row * plateCloneViewModel.NumberOfColumns + column;
                    // Assumes Wells and WellsReadCounts hold at least NumberOfRows*NumberOfColumns
                    // entries for the current plate size; shorter arrays throw here.
                    plateCloneViewModel.SetNumberPointsRead(row, column, data.WellsReadCounts[index]);
                    SerializableWellDataInfo serializedWellData = data.Wells[index];

                    plateCloneViewModel.ModelPlateSection.SetTimeReference((ushort) row, (ushort) column, serializedWellData.ReferenceTime);
                    plateCloneViewModel.ModelPlateSection.SetTimeReferenceIndex((ushort)row, (ushort)column, (ushort)serializedWellData.ReferenceTimeIndex);

                    // The channel count comes from the stored well record, not from the reader
                    // settings just applied.
                    for (int channelIndex = 0; channelIndex < serializedWellData.NumberOfWavelengths; channelIndex++)
                    {
                        double timeOrigin = serializedWellData.GetTimeOrigin(channelIndex);
                        plateCloneViewModel.ModelPlateSection.SetTimeOrigin((ushort) row, (ushort) column, (ushort) channelIndex, timeOrigin);
                    }
                }
            }

            // Masks and user name are restored only for data files; protocol loads keep the
            // current masks.
            if (!isProtocolData)
            {
                for (int row = 0; row < plateCloneViewModel.NumberOfRows; row++)
                {
                    for (int column = 0; column < plateCloneViewModel.NumberOfColumns; column++)
                    {
                        plateCloneViewModel.SetMask(row, column, data.Wells[row * plateCloneViewModel.NumberOfColumns + column].IsMasked);
                    }
                }

                // Protocol and Calibration files don't want to save this info so we can ignore it.
                if (data.ReadByUserName != null)
                    plateCloneViewModel.ModelPlateSection.SetReadByUserName(data.ReadByUserName);
            }        
        }
        #endregion
    }
}
