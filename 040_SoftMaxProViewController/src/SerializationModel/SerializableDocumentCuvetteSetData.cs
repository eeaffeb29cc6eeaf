/*
 * Converts a cuvette set to a SerializableDocumentCuvetteSetDataInfo for saving, and feeds stored
 * time-point readings back into the section on load. Saving always writes one record per cuvette
 * through SerializableCuvetteData. For data files it also writes one time-point entry per
 * available time point. Loading touches only the time points, so the cuvettes themselves must be
 * rebuilt first. Each stored time point is replayed with per-cuvette has-data and has-ref flag
 * arrays built from the cuvette records.
 */
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Serializable CuvetteSet data object. Handles serialization of an object to/from CuvetteSetSection
    /// </summary>
    public static class SerializableDocumentCuvetteSetData
    {
        internal static void CopyToSerializableProperties(CuvetteSetSection cuvetteSetSection, bool protocolAndData,
                                                          SerializableDocumentCuvetteSetDataInfo data)
        {
            data.CuvetteSetName = cuvetteSetSection.Name;
            data.NumberOfWavelengths = cuvetteSetSection.CurrentReaderSettings.NumberOfSpectralSamples;
            data.NumberOfCuvettes = cuvetteSetSection.NumberOfCuvettes;
            // The time-point count depends on the read type. Spectrum uses the section's data-set
            // sample count, kinetic uses the configured time samples, and any other read type
            // stores one point. Kinetic with 3 wavelengths and 10 time samples gives 10; with 0
            // wavelengths it gives 0.
            switch (cuvetteSetSection.CurrentReaderSettings.ReadType)
            {
                case ReadType.Spectrum:
                    data.AvailableTimePoints = cuvetteSetSection.GetNumberDataSetSamples();
                    break;
                case ReadType.Kinetic:
                    data.AvailableTimePoints = (data.NumberOfWavelengths == 0) ? 0 : cuvetteSetSection.CurrentReaderSettings.NumberOfTimeSamples;
                    break;
                default:
                    data.AvailableTimePoints = 1;
                    break;
            }

            // Save the SerializableDocumentCuvetteSetData info.
            data.Cuvettes = new SerializableCuvetteDataInfo[data.NumberOfCuvettes];
            for (int index = 0; index < data.NumberOfCuvettes; index++)
            {
                var cuvetteViewModel = cuvetteSetSection.CuvetteSet[index];
                SerializableCuvetteDataInfo serializableCuvetteData = new SerializableCuvetteDataInfo();

                SerializableCuvetteData.CopyToSerializableProperties(cuvetteViewModel, cuvetteSetSection, protocolAndData, index, serializableCuvetteData);
                // Protocol-only saves store a read count of 0.
                serializableCuvetteData.LastReadCount = protocolAndData ? cuvetteSetSection.GetLastReadCount(cuvetteViewModel) : 0;

                data.Cuvettes[index] = serializableCuvetteData;
                // The reduced value is looked up by the cuvette's well row and column, and it is
                // stored for protocol-only saves as well.
                data.Cuvettes[index].ReducedValue =
                    cuvetteSetSection.GetReducedData((ushort)
                                                     cuvetteViewModel.WellVM.GetWell().RowIndex,
                                                     (ushort)cuvetteViewModel.WellVM.GetWell().ColumnIndex);
            }

            // Protocol-only saves stop here and leave TimePointData unassigned; the load side
            // expects that null.
            if (!protocolAndData)
            {
                return;
            }

            // Save the SerializableDocumentTimePointInfo data.
            data.TimePointData = new SerializableDocumentTimePointDataInfo[data.AvailableTimePoints];
            // Each time point gets its own info object, which the wrapper fills in place before it
            // is stored at the same index.
            for (int timePointIndex = 0; timePointIndex < data.AvailableTimePoints; timePointIndex++)
            {
                SerializableDocumentTimePointDataInfo documentTimePointDataInfo = new SerializableDocumentTimePointDataInfo();
                SerializableDocumentTimePointData timePointData = new SerializableDocumentTimePointData(documentTimePointDataInfo);

                timePointData.CopyToSerializableProperties(cuvetteSetSection, timePointIndex, data.NumberOfWavelengths,
                                                           data.NumberOfCuvettes);
                data.TimePointData[timePointIndex] = documentTimePointDataInfo;
            }
        }

        internal static void CopyFromDeserializedProperties(SerializableDocumentCuvetteSetDataInfo data,
                                                            CuvetteSetSection cuvetteSetSection, bool protocolAndData)
        {
            if (!protocolAndData)
            {
                return;
            }

            // The has-data and has-ref arrays are rebuilt on every time point, though their
            // contents are the same each time.
            if (data.TimePointData != null)
                foreach (var documentTimePointDataInfo in data.TimePointData)
                {
                    SerializableDocumentTimePointData timePointData = new SerializableDocumentTimePointData(documentTimePointDataInfo);
                    timePointData.CopyFromDeserializedProperties(cuvetteSetSection, data.NumberOfCuvettes,
                        GetCuvettesHaveRawDataList(data), GetCuvettesHaveRefDataList(data));
                }
        }

        /// <summary>
        /// Returns an array parallel to data.Cuvettes holding each cuvette's HasData flag. Cuvettes
        /// must be non-null.
        /// </summary>
        private static bool[] GetCuvettesHaveRawDataList(SerializableDocumentCuvetteSetDataInfo data)
        {
            bool[] cuvettesHaveRawData = new bool[data.Cuvettes.Length];
            for (int wellIndex = 0; wellIndex < data.Cuvettes.Length; wellIndex++)
            {
                cuvettesHaveRawData[wellIndex] = data.Cuvettes[wellIndex].HasData;
            }
            return cuvettesHaveRawData;
        }

        /// <summary>
        /// Same as the raw-data list, but holds each cuvette's HasRef flag.
        /// </summary>
        private static bool[] GetCuvettesHaveRefDataList(SerializableDocumentCuvetteSetDataInfo data)
        {
            bool[] cuvettesHaveRefData = new bool[data.Cuvettes.Length];
            for (int wellIndex = 0; wellIndex < data.Cuvettes.Length; wellIndex++)
            {
                cuvettesHaveRefData[wellIndex] = data.Cuvettes[wellIndex].HasRef;
            }
            return cuvettesHaveRefData;
        }
    }
}
