/*
 * Copies one cuvette's state between its CuvetteViewModel and a SerializableCuvetteDataInfo
 * record, in both directions. ID, name, selection and mask always travel. Timestamps, points-read
 * text, legend read info and the has-data flags travel only when protocolAndData is true. The
 * section-level load overload picks the cuvette by index and hands it to the view-model overload.
 * It then restores the read count, the well types and the document-model mask, so the cuvette must
 * already be in CuvetteSet at that index.
 */
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public static class SerializableCuvetteData
    {
        #region << Internal Methods >>
        internal static void CopyToSerializableProperties(CuvetteViewModel viewModel, CuvetteSetSection cuvetteSetSection,
                                                          bool protocolAndData, int index, SerializableCuvetteDataInfo data)
        {
            data.ID = viewModel.ID;
            data.Name = viewModel.Name;
            data.IsSelected = viewModel.IsSelected;
            data.IsMasked = viewModel.IsMasked;

            // For protocol-only saves the measured-data fields are written as empty strings, so
            // the file carries no read history.
            data.DataTimestamp = protocolAndData ? viewModel.DataTimestamp : "";
            data.RefTimestamp = protocolAndData ? viewModel.RefTimestamp : "";
            data.PointsReadInfo = protocolAndData ? viewModel.PointsReadInfo : "";
            data.RefPointsReadInfo = protocolAndData ? viewModel.RefPointsReadInfo : ""; 

            SerializableReadInfo.CopyToSerializableProperties(viewModel.CuvetteLegendData, protocolAndData, data.CuvetteReadInfoData);

            // The section looks up data flags by a ushort index, so index must lie in 0..65535;
            // protocol-only saves store false for both flags.
            data.HasData = protocolAndData ? cuvetteSetSection.GetCuvetteHasData((ushort) index) : false;
            data.HasRef = protocolAndData ? cuvetteSetSection.GetCuvetteHasRefData((ushort) index) : false;
        }

        internal static void CopyFromDeserializedProperties(SerializableDocumentCuvetteSetDataInfo dataIn,
                                                            CuvetteSetSection cuvetteSetSection, int wellIndex,
                                                            bool protocolAndData)
        {
            CuvetteViewModel cuvetteViewModel = cuvetteSetSection.CuvetteSet[wellIndex];
            SerializableCuvetteDataInfo serializedCuvetteData = dataIn.Cuvettes[wellIndex];

            CopyFromDeserializedProperties(serializedCuvetteData, cuvetteViewModel, protocolAndData);
            // The read count comes from the same stored record as the view-model properties copied
            // just above.
            cuvetteSetSection.SetLastReadCount(wellIndex, dataIn.Cuvettes[wellIndex].LastReadCount);

            // Always just use the normal ControlType for this value.
            cuvetteSetSection.CuvetteSet[wellIndex].WellType = cuvetteSetSection.SMPWellControlType;
            // Well types are taken from the section's current settings, not from the file, so
            // saved well types have no effect on load.
            cuvetteSetSection.CuvetteSet[wellIndex].RefWellType = cuvetteSetSection.RawDataWellType;

            // Set the model to masked if the view model is.
            if (serializedCuvetteData.IsMasked)
            {
                // Only a true mask is pushed to the document model; an unmasked record leaves the
                // model's mask as it already was.
                cuvetteSetSection.SetDocumentModelMask((ushort)wellIndex, true);
            }
        }


        internal static void CopyFromDeserializedProperties(SerializableCuvetteDataInfo data,
                                                            CuvetteViewModel viewModel, bool protocolAndData)
        {
            viewModel.ResetOthers = false;
            viewModel.IsSelected = data.IsSelected;
            viewModel.IsMasked = data.IsMasked;

            // Without protocolAndData the view model keeps its current points-read text,
            // timestamps and legend.
            if (protocolAndData)
            {
                viewModel.PointsReadInfo = data.PointsReadInfo;
                viewModel.RefPointsReadInfo = data.RefPointsReadInfo;
                viewModel.DataTimestamp = data.DataTimestamp;
                viewModel.RefTimestamp = data.RefTimestamp;

                // A fresh LegendData is filled completely and then assigned as a whole, replacing
                // the previous legend object.
                LegendData readInfo = new LegendData();
                SerializableReadInfo.CopyFromSerializableProperties(data.CuvetteReadInfoData, readInfo);
                viewModel.CuvetteLegendData = readInfo;
            }
        }
        #endregion
    }
}
