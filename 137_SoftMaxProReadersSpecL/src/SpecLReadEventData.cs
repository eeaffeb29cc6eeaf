namespace SoftMaxPro.ReadersSpecL
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using GALRARIX.CommonComponents.PlateUtility;

    using SoftMaxPro.Readers;
    using SoftMaxPro.ReaderInterface;

    /// <summary>
    /// Read results for one data set, indexed by wavelength, then row, then column.
    /// </summary>
    public class SpecLReadEventData : AcquiredData
    {
        private readonly Collection<WavelengthData> mWavelengthDataList;
        private readonly int mDatasetIndex;
        private readonly float mTemperature;
        private readonly ChecksumResult mChecksumResult;
        private readonly SoftMaxPro.ReaderInterface.SettingsType mAcquisitionType;
        private readonly string mReadItems;
        private Collection<RowColumnBase> _mWellsWithData;

        public SpecLReadEventData(Collection<WavelengthData> wavelengthDataList, int dataSetIndex, float temperature, ChecksumResult checksumResult, SoftMaxPro.ReaderInterface.SettingsType acquisitionType, string readItems)
        {
            // spectra specific starting wavelength index
            // all wavelength data will be loaded with a special starting wavelength index
            StartingWavelengthIndex = 0;

            mWavelengthDataList = wavelengthDataList;
            mDatasetIndex = dataSetIndex;
            mTemperature = temperature;
            mChecksumResult = checksumResult;
            mAcquisitionType = acquisitionType;
            mReadItems = readItems;
            // The well list is built once here, so wells added to the wavelength data later do not
            // appear in it.
            _mWellsWithData = CreateWellsWithData();
        }

        public int StartingWavelengthIndex { get; set; }

        public override object AcquiredDataContainer => null;

        public override RowColumnBase[] GetWellsWithData()
        {
            // This null branch is never taken, because the constructor always assigns a
            // collection.
            if (_mWellsWithData == null)
            {
                return null;
            }

            // Returns a copy so callers cannot change the stored well list.
            RowColumnBase[] wellsWithData = new RowColumnBase[_mWellsWithData.Count];
            _mWellsWithData.CopyTo(wellsWithData, 0);
            return wellsWithData;
        }

        /// <summary>
        /// Only the first wavelength's wells are listed; the loop breaks after one pass. An empty
        /// wavelength list gives no wells.
        /// </summary>
        private Collection<RowColumnBase> CreateWellsWithData()
        {
            var wellsWithData = new Collection<RowColumnBase>();

            // since we need first set as wavelength list, we are using the first set from list.
            foreach (WavelengthData data in this.mWavelengthDataList)
            {
                // we need wells having data only, so using the available wells in the first set only
                foreach (int rowIndex in data.Keys)
                {
                    foreach (int colIndex in data[rowIndex].Keys)
                    {
                        wellsWithData.Add(new RowColumn(rowIndex, colIndex));
                    }
                }

                break;
            }

            return wellsWithData;
        }

        public override int GetStartingWavelength()
        {
            return StartingWavelengthIndex;
        }

        /// <summary>
        /// Gets the number of wavelengths in the data set
        /// </summary>
        /// <returns>a numeric respresentation of the number of wavelengths in the data set</returns>
        public override int GetNumberOfWavelengths()
        {
            return mWavelengthDataList.Count;
        }

        /// <summary>
        /// Gets the data for the specified wavelength, row and column
        /// </summary>
        /// <param name="wavelengthIndex">The wavelength index.</param>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="columnIndex">The column index.</param>
        /// <returns>a <see cref="SoftMaxPro.ReaderInterface.ReadData" /></returns>
        public override ReadData GetValue(int wavelengthIndex, int rowIndex, int columnIndex)
        {
            try
            {
                // A well missing from a dictionary yields an empty ReadData instead of an
                // exception. A wavelength index out of range still throws.
                return mWavelengthDataList[wavelengthIndex][rowIndex][columnIndex];
            }
            catch (KeyNotFoundException)
            {
                return new ReadData();
            }
        }

        /// <summary>
        /// Gets the index of the data set.
        /// </summary>
        /// <returns>a numeric value representing the 0-based data set index</returns>
        public override int GetDataSetIndex()
        {
            return mDatasetIndex;
        }

        /// <summary>
        /// Gets the average temperature.
        /// </summary>
        /// <returns>a floating point number the temperature</returns>
        public override float GetReadTemperature()
        {
            return mTemperature;
        }

        /// <summary>
        /// Gets the result of the calculation of the 'save' checksum.  A column containing the 'save' checksum is
        /// contained in the data set file that this class reads.
        /// </summary>
        /// <returns>pass, fail, or not used</returns>
        public override ChecksumResult GetChecksumResult()
        {
            return mChecksumResult;
        }

        /// <summary>
        /// Gets the acquisition type.
        /// </summary>
        /// <returns>a <see cref="SoftMaxPro.ReaderInterface.SettingsType" /></returns>
        public override SoftMaxPro.ReaderInterface.SettingsType GetAcquisitionType()
        {
            return mAcquisitionType;
        }

        public override string ReadItems()
        {
            return mReadItems;
        }
    }
}
