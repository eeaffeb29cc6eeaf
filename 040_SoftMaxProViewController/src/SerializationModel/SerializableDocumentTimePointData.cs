/*
 * Fills, or reads back, the wrapped SerializableDocumentTimePointDataInfo for one time point of a
 * plate or cuvette read. On save, InitializeProperties sets the time index and a fresh wavelength
 * list. Then, for each wavelength index, a SerializableDocumentWavelengthData wrapper writes into
 * a new info object that is appended. Cuvette saves also build a parallel list of reference
 * values. On load, each stored wavelength entry is replayed in order with the stored time index.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using GALRARIX.PlateMapModel;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public class SerializableDocumentTimePointData
    {
        /// <summary>
        /// The caller's info object; every method reads or writes through it, so results land in
        /// the object that was passed to the constructor.
        /// </summary>
        private readonly SerializableDocumentTimePointDataInfo mData;

        /// <summary>
        /// Serializable class one or more plate read data
        /// </summary>
        /// <param name="data"></param>
        public SerializableDocumentTimePointData(SerializableDocumentTimePointDataInfo data)
        {
            mData = data;
        }

        /// <summary>
        /// One wavelength entry is written per index from 0 to wavelengths minus 1; zero
        /// wavelengths leaves an empty list.
        /// </summary>
        internal void CopyToSerializableProperties(PlateCloneViewModel plateClone, int timeIndex, int wavelengths, 
            int columns, int rows, bool serializeForExport)
        {
            InitializeProperties(plateClone.CurrentReaderSettings.ReadType, timeIndex);
            for (int i = 0; i < wavelengths; i++)
            {
                var data = new SerializableDocumentWavelengthDataInfo();
                var documentWavelengthData = new SerializableDocumentWavelengthData(data);
                documentWavelengthData.CopyToSerializableProperties(i, columns, rows, plateClone, timeIndex, serializeForExport);
                mData.WavelengthsData.Add(data);
            }
        }
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Code is reviewed")]
        internal void CopyToSerializableProperties(CuvetteSetSection cuvetteSetSection,int timeIndex, int wavelengths,
            int numberCuvettes)
        {
            InitializeProperties(cuvetteSetSection.CurrentReaderSettings.ReadType, timeIndex);
            // WavelengthsRef is created only by the cuvette save, and the plate save never sets
            // it.
            mData.WavelengthsRef = new Collection<SerializableDocumentWavelengthDataInfo>();//cuvette only
            for (int i = 0; i < wavelengths; i++)
            {
                var data = new SerializableDocumentWavelengthDataInfo();
                var documentWavelengthData = new SerializableDocumentWavelengthData(data);
                // Data and Ref entries are written for the same index i, so position i in
                // WavelengthsData and WavelengthsRef describes the same wavelength.
                documentWavelengthData.CopyToSerializableProperties(i, numberCuvettes, ValueType.Data, cuvetteSetSection,
                    timeIndex);
                mData.WavelengthsData.Add(data);
              //Ref values for all cuvettes
                var refdata = new SerializableDocumentWavelengthDataInfo();
                var refwavelengthdata = new SerializableDocumentWavelengthData(refdata);
                refwavelengthdata.CopyToSerializableProperties(i, numberCuvettes, ValueType.Ref, cuvetteSetSection,
                    timeIndex);
                mData.WavelengthsRef.Add(refdata);
            }
        }
        /// <summary>
        /// Endpoint, kinetic and well scan reads keep the caller's time index. Any unlisted read
        /// type always stores 0, so loading restores it at index 0.
        /// </summary>
        private void InitializeProperties(ReadType readType, int timeIndex)
        {
            switch (readType)
            {
                case ReadType.Endpoint:
                case ReadType.Kinetic:
                case ReadType.WellScan:
                case ReadType.BottomWellScan:
                    mData.TimeIndex = timeIndex;
                     break;
                default:
                    mData.TimeIndex = 0;
                    break;
            }
            // The list is replaced on every call, so saving twice into the same info does not add
            // to the earlier entries.
            mData.WavelengthsData = new Collection<SerializableDocumentWavelengthDataInfo>();
        }
        internal void CopyFromDeserializedProperties(PlateCloneViewModel plateClone, int columns, int rows)
        {
            // Entries are applied in their stored order, each using the single stored time index.
            foreach (var data in mData.WavelengthsData)
            {
                 var documentWavelengthData = new SerializableDocumentWavelengthData(data);
                documentWavelengthData.CopyFromDeserializedProperties(plateClone, mData.TimeIndex, columns, rows);
            }
         }

        internal void CopyFromDeserializedProperties(CuvetteSetSection cuvetteSetSection, int numberCuvettes,
            bool[] cuvettesHaveRawData, bool[] cuvettesHaveRefData)
        {
            // Raw values use cuvettesHaveRawData, and reference values below use
            // cuvettesHaveRefData.
            foreach (var data in mData.WavelengthsData)
            {
                var documentWavelengthData = new SerializableDocumentWavelengthData(data);
                documentWavelengthData.CopyFromDeserializedProperties(cuvetteSetSection, mData.TimeIndex, 
                                                                      numberCuvettes, cuvettesHaveRawData);
            }
            // WavelengthsRef is iterated without a check, so this load needs data saved through
            // the cuvette path, which always creates that list.
            foreach (var data in mData.WavelengthsRef)
            {
                var documentWavelengthData = new SerializableDocumentWavelengthData(data);
                documentWavelengthData.CopyRefValuesFromDeserializedProperties(cuvetteSetSection, mData.TimeIndex,
                                                 numberCuvettes, cuvettesHaveRefData);
            }
        }
    }
}
