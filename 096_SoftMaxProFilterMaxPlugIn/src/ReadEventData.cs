/*
 * Serves AcquiredData queries from a collection of WavelengthData that is indexed by wavelength,
 * then row, then column, together with a dataset index, temperature, checksum, acquisition type
 * and read items captured in the constructor. Unlike ReadAcquiredData, it reports null for wells
 * with data and 0 for the starting wavelength. Its GetValue does not substitute NaN: it returns
 * whatever the WavelengthData row and column indexers return.
 */
using System.Collections.ObjectModel;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;

namespace SoftMaxPro.FilterMaxPlugIn
{
    public class ReadEventData : AcquiredData
    {
        /// <summary>
        /// Outer index is the wavelength; each WavelengthData is indexed by row and then by column.
        /// </summary>
        private readonly Collection<WavelengthData> mWavelengthDataList;
        private readonly int mDatasetIndex;
        private readonly float mTemperature;
        private readonly ChecksumResult mChecksumResult;
        private readonly SettingsType mAcquisitionType;
        private readonly string mReadItems;

        public ReadEventData(Collection<WavelengthData> wavelengthDataList, int dataSetIndex, double timeValue, float temperature,
            ChecksumResult checksumResult, SettingsType acquisitionType, string readItems)
        {
            mWavelengthDataList = wavelengthDataList;
            mDatasetIndex = dataSetIndex;
            mTemperature = temperature;
            mChecksumResult = checksumResult;
            mAcquisitionType = acquisitionType;
            mReadItems = readItems;
        }

        public override object AcquiredDataContainer
        {
            get { return null; }
        }

        public override RowColumnBase[] GetWellsWithData()
        {
            // Returns null rather than an empty array, so callers must handle null.
            return null;
        }

        public override int GetStartingWavelength()
        {
            return 0;
        }

        public override int GetNumberOfWavelengths()
        {
            // The wavelength count is the number of WavelengthData entries in the collection.
            return mWavelengthDataList.Count;
        }

        public override ReadData GetValue(int wavelengthIndex, int rowIndex, int columnIndex)
        {
            // No null or range checks: an index outside the collection throws
            // ArgumentOutOfRangeException, and any other behaviour comes from the WavelengthData
            // indexers.
            return mWavelengthDataList[wavelengthIndex][rowIndex][columnIndex];
        }

        public override int GetDataSetIndex()
        {
            return mDatasetIndex;
        }

        public override float GetReadTemperature()
        {
            return mTemperature;
        }

        public override ChecksumResult GetChecksumResult()
        {
            return mChecksumResult;
        }

        public override SettingsType GetAcquisitionType()
        {
            return mAcquisitionType;
        }

        public override string ReadItems()
        {
            return mReadItems;
        }
    }
}
