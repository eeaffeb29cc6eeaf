/*
 * Holds one read event's measurements as a list of per-wavelength data, together with the dataset
 * index, temperature, checksum result, acquisition type and read items, and answers the
 * AcquiredData queries from them. The constructor works out the wells that have data once, from
 * the first wavelength only, while GetValue looks values up directly in the per-wavelength data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GALRARIX.CommonComponents.PlateUtility;

using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;

namespace SoftMaxPro.ReadersFlex3
{
    public class ReadEventFlexData : AcquiredData
    {
        /// <summary>
        /// Kept by reference, so later changes by the caller show in GetValue and
        /// GetNumberOfWavelengths but not in the well list built at construction.
        /// </summary>
        private readonly Collection<WavelengthData> mWavelengthDataList;
        private readonly int mDatasetIndex;
        private readonly float mTemperature;
        private readonly ChecksumResult mChecksumResult;
        private readonly SettingsType mAcquisitionType;
        private readonly string mReadItems;

        private Collection<RowColumnBase> _mWellsWithData;

        public ReadEventFlexData(Collection<WavelengthData> wavelengthDataList, int dataSetIndex, float temperature, ChecksumResult checksumResult, SettingsType acquisitionType, string readItems)
        {
            mWavelengthDataList = wavelengthDataList;
            mDatasetIndex = dataSetIndex;
            mTemperature = temperature;
            mChecksumResult = checksumResult;
            mAcquisitionType = acquisitionType;
            mReadItems = readItems;
            _mWellsWithData = CreateWellsWithData();
        }

        public override object AcquiredDataContainer
        {
            get { return null; }
        }

        /// <summary>
        /// Returns a new array copy on each call, so callers cannot alter the stored well list.
        /// </summary>
        public override RowColumnBase[] GetWellsWithData()
        {
            if (_mWellsWithData == null)
            {
                return null;
            }

            var list = new RowColumnBase[_mWellsWithData.Count];
            _mWellsWithData.CopyTo(list, 0);

            return list;
        }

        /// <summary>
        /// Walks the row and column keys of the first wavelength only and then breaks out, so wells
        /// present only in later wavelengths are not listed. An empty wavelength list gives an
        /// empty collection.
        /// </summary>
        private Collection<RowColumnBase> CreateWellsWithData()
        {
            var wellsWithData = new Collection<RowColumnBase>();
            foreach (var wave in mWavelengthDataList)
            {
                foreach (var row in wave.Keys)
                {
                    foreach (var column in wave[row].Keys)
                    {
                        wellsWithData.Add(new RowColumn(row,column));
                    }
                }
                break;
            }

            return wellsWithData;
        }

        public override int GetStartingWavelength()
        {
            return 0;
        }

        public override int GetNumberOfWavelengths()
        {
            return mWavelengthDataList.Count;
        }

        /// <summary>
        /// Only a missing row or column key falls back to a new ReadData; a wavelengthIndex outside
        /// the list still throws from the collection indexer.
        /// </summary>
        public override ReadData GetValue(int wavelengthIndex, int rowIndex, int columnIndex)
        {
            try
            {
                return mWavelengthDataList[wavelengthIndex][rowIndex][columnIndex];
            }
            catch (KeyNotFoundException)
            {
                return new ReadData();
            }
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
