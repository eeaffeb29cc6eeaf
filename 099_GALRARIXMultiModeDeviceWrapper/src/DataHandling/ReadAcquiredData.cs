/*
 * Holds one data set from a plate read as a three-level jagged array indexed by wavelength, row
 * and column, together with the data set index, temperature, starting wavelength, read items text
 * and the wells read. Every value is set once in the constructor and exposed through the
 * AcquiredData overrides. The checksum result and acquisition type are not taken as arguments;
 * they are fixed to NotAvailable and Plate.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReaderInterface;

namespace GALRARIX.MultiModeDeviceWrapper.DataHandling
{
    // This class is to store the acquired data received from multimode reader.
    internal sealed class ReadAcquiredData : AcquiredData
    {
        private readonly SettingsType mAcquisitionType;
        private readonly ChecksumResult mChecksumResult;
        private readonly int mDatasetIndex;
        private readonly string mReadItems;
        private readonly int mStartingWavelength;
        private readonly float mTemperature;
        /// <summary>
        /// The outer index is the wavelength, then the row, then the column; GetNumberOfWavelengths
        /// counts only the outer level.
        /// </summary>
        private readonly ReadData[][][] mWavelengthDataList;
        private readonly Collection<RowColumnBase> mWellsRead;

        public ReadAcquiredData(ReadData[][][] wavelengthDataList,
                                int dataSetIndex,
                                float temperature,
                                Collection<RowColumnBase> wellsRead,
                                int wavelength,
                                string readItems)
        {
            mWavelengthDataList = wavelengthDataList;
            mDatasetIndex = dataSetIndex;
            mTemperature = temperature;
            mChecksumResult = ChecksumResult.NotAvailable;
            mAcquisitionType = SettingsType.Plate;
            mStartingWavelength = wavelength;
            mWellsRead = wellsRead;
            mReadItems = readItems;
        }

        /// <summary>
        /// No underlying container is kept, so this always returns null.
        /// </summary>
        public override object AcquiredDataContainer
        {
            get { return null; }
        }

        public override RowColumnBase[] GetWellsWithData()
        {
            // A null wells collection gives null, not an empty array.
            if (mWellsRead == null)
            {
                return null;
            }
            // Copying into a new list means each call hands out a new array, so changing the
            // returned array leaves the stored collection unchanged.
            var list = new List<RowColumnBase>(mWellsRead);
            return list.ToArray();
        }

        public override int GetNumberOfWavelengths()
        {
            return mWavelengthDataList.Length;
        }

        public override ReadData GetValue(int wavelengthIndex, int rowIndex, int columnIndex)
        {
            // Indices must lie within the array bounds; these checks only cover null wavelength
            // rows, null rows and null cells.
            if (
                mWavelengthDataList[wavelengthIndex] != null && mWavelengthDataList[wavelengthIndex][rowIndex] != null &&
                mWavelengthDataList[wavelengthIndex][rowIndex][columnIndex] != null)
            {
                return mWavelengthDataList[wavelengthIndex][rowIndex][columnIndex];
            }
            // A missing entry yields a placeholder with Value NaN and Time 0, so callers can tell
            // it apart from a real reading of 0.
            return new ReadData
                       {
                           Value = double.NaN,
                           Time = 0
                       };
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

        public override int GetStartingWavelength()
        {
            return mStartingWavelength;
        }

        public override string ReadItems()
        {
            return mReadItems;
        }
    }
}
