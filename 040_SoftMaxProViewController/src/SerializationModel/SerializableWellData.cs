using SoftMaxPro.DataPersistence;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController.SerializationModel
{
    //Associates reduced data value, time and temperature with well in rows x columns array
    public class SerializableWellData
    {
        /// <summary>
        /// Saves one well's mask state, and optionally its reduced value and time data.
        /// </summary>
        internal static void CopyToSerializableProperties(int row, int col, PlateCloneViewModel plateClone, SerializableWellDataInfo data, bool serializeForExport, bool serializeTimeInfo = true)
        {
            data.Row = row;
            data.Col = col;
            data.IsMasked = plateClone.MainPlateControlViewModel.IsWellMasked(row, col);

            // note: only save off reduced data, for sending to Excel
            if(serializeForExport) 
                data.ReducedValue = plateClone.GetReducedData((ushort)data.Row, (ushort)data.Col);

            // note: points at the same index in the time and temperature arrrays
            // (currently the reference times, but could be the measurement time, too)
            if (serializeTimeInfo)
            {
                data.ReferenceTime = plateClone.ModelPlateSection.GetTimeReference((ushort)data.Row, (ushort)data.Col);
                // Time reference and its index describe the same position in the time and
                // temperature arrays.
                data.ReferenceTimeIndex = plateClone.ModelPlateSection.GetTimeReferenceIndex((ushort)data.Row, (ushort)data.Col);

                /*
                 * Save the SeriableWellDataInfo.mNumberOfWavelengths and mTimeOrigins at this point
                 * because FlexKineticReader.SetTimeOrigin() needs them to be set before it is called.
                 * Be aware that FlexKineticWavelengthCollection is not serializable.
                 */
                data.NumberOfWavelengths = plateClone.ModelPlateSection.GetNumSpectralSamples((ushort)data.Row, (ushort)data.Col);
                // Runs zero times when the well reports no spectral samples.
                for (int i = 0; i < data.NumberOfWavelengths; i++)
                {
                    data.SetTimeOrigin(i, plateClone.ModelPlateSection.GetTimeOrigin((ushort)data.Row, (ushort)data.Col, (ushort)i));
                }
            }
        }
    }
}
