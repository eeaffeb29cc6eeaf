using System.Collections.Generic;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Enums;
using GALRARIX.PlateMapModel;

namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Wraps a SerializableCuvetteSetSectionData and copies a whole cuvette set section into it and
    /// back out of it.
    /// </summary>
    public class SerializableCuvetteSetSection
    {
        #region Protected Members
        protected readonly SerializableCuvetteSetSectionData mData;
        #endregion

        /// <summary>
        /// Constructor for SerializableCuvetteSetSection
        /// Use SerializableCuvetteSetSectionData objects as input.
        /// </summary>
        /// <param name="data"></param>
        public SerializableCuvetteSetSection(SerializableCuvetteSetSectionData data)
        {
            mData = data;
        }

        /// <summary>
        /// Copy the cuvette set section to the serializable data. This is used when building the Serializable point of view used to write out xml data.
        /// </summary>
        internal void CopyToSerializableProperties(CuvetteSetSection cuvetteSetSection, SMPFileType fileType)
        {
            // On save, SoftmaxQC files count as data files. On load, only Data does, so SoftmaxQC
            // read data is written but not restored here.
            bool protocolAndData = (fileType == SMPFileType.Data || fileType == SMPFileType.SoftmaxQC);

            SerializableBaseSection.CopyToSerializableProperties(cuvetteSetSection, mData);

            // Reader settings are required for determining all the plate types and general
            // UI settings required to construct, plate type,number of wavelengths/excitation 
            // wavelengths per point, read mode, etc.
            mData.CurrentReaderSettings = cuvetteSetSection.CurrentReaderSettings;

            // Save display options.
            SerializableDisplayOptionsData displayOptionsData = new SerializableDisplayOptionsData();
            SerializableDisplayOptions.CopyToSerializableProperties(cuvetteSetSection.CurrentDisplayOptions, displayOptionsData);
            mData.CurrentDisplayOptions = displayOptionsData;

            // Save Number of Cuvettes.
            mData.NumberOfCuvettes = cuvetteSetSection.NumberOfCuvettes;

            // Save Read Info.
            SerializableReadInfoData readInfo = new SerializableReadInfoData();
            SerializableReadInfo.CopyToSerializableProperties(cuvetteSetSection.ReadInfoLegend, protocolAndData, readInfo);
            mData.ReadInfoLegend = readInfo;

            //Save the CuvetteSet data
            SerializableDocumentCuvetteSetDataInfo serializedCuvetteSetData = new SerializableDocumentCuvetteSetDataInfo();
            SerializableDocumentCuvetteSetData.CopyToSerializableProperties(cuvetteSetSection, protocolAndData, serializedCuvetteSetData);

            mData.CuvetteSetData = serializedCuvetteSetData;

            SerializableReductionSettingsData reductionSettingsData = new SerializableReductionSettingsData();
            SerializableReductionSettings.CopyToSerializableProperties(cuvetteSetSection.ReductionSettings, reductionSettingsData);
            mData.ReductionSettings = reductionSettingsData;

            SerializableTemplatePlateData templatePlateData = new SerializableTemplatePlateData();
            SerializableTemplatePlate s = new SerializableTemplatePlate();
            s.CopyToSerializableProperties(cuvetteSetSection.TemplatePlate, templatePlateData);
            mData.TemplatePlate = templatePlateData;

            // Only data files store User info for who read this file
            if (protocolAndData)
            {
                mData.LastRefReadCuvette = cuvetteSetSection.LastReadRefCuvetteId;
                mData.ReadByUserName = cuvetteSetSection.ModelPlateOrCuvetteSetSection.GetReadByUserName();
            }

            else
            {
                // Protocol files store -1 as the last read reference cuvette. The load side
                // ignores this field for protocols.
                mData.LastRefReadCuvette = -1;
            }
        }

        /// <summary>
        /// Copy the deserialized data to the cuvette set section. This is used to convert the deserialized data to the ViewModel point of view which is used to populate the user interface.
        /// </summary>
        internal void CopyFromDeserializedProperties(CuvetteSetSection cuvetteSetSection, SMPFileType fileType, 
                                                     Dictionary<string, Group> groupNameMap, Dictionary<string, SerializableSampleData> sampleNameMap)
        {
            SerializableBaseSection.CopyFromDeserializedProperties(mData, cuvetteSetSection);
            // Only Data files restore read data. SoftmaxQC is treated as a protocol on load.
            bool protocolAndData = (fileType == SMPFileType.Data);

            // Create the Type of wells we expect for this cuvette set
            for (int index = 0; index < mData.NumberOfCuvettes; index++)
            {
                // Cuvettes are added in stored order. This needs CuvetteSetData.Cuvettes to hold
                // at least NumberOfCuvettes entries.
                cuvetteSetSection.AddCuvette(index, mData.CuvetteSetData.Cuvettes[index].ID);
                SerializableCuvetteData.CopyFromDeserializedProperties(mData.CuvetteSetData, cuvetteSetSection, index, protocolAndData);
            }

            // Create the Cuvette Timepoint data
            SerializableDocumentCuvetteSetData.CopyFromDeserializedProperties(mData.CuvetteSetData, cuvetteSetSection, protocolAndData);

            if (protocolAndData)
            {
                cuvetteSetSection.LastReadRefCuvetteId = mData.LastRefReadCuvette;

                LegendData readInfo = new LegendData();
                // The read info legend is restored only for data files. A protocol keeps the
                // section's existing legend.
                SerializableReadInfo.CopyFromSerializableProperties(mData.ReadInfoLegend, readInfo);
                cuvetteSetSection.ReadInfoLegend = readInfo;

                if (mData.ReadByUserName != null)
                    cuvetteSetSection.ModelPlateOrCuvetteSetSection.SetReadByUserName(mData.ReadByUserName);
            }

            // May not always have these elements
            if (mData.TemplatePlate != null)
            {
                SerializableTemplatePlate s = new SerializableTemplatePlate();
                s.CopyFromDeserializedProperties(mData.TemplatePlate,
                                                 cuvetteSetSection.TemplatePlate,
                                                 groupNameMap,
                                                 sampleNameMap);
            }
        }
    }
}
