using System.Collections.Generic;
using System.Collections.ObjectModel;
using Apex.Extensibility.Data;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.Readers;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn
{
    /// <summary>
    /// Concrete implementation of ParadigmAcquiredData Class used for implementing plate acquisition-time data (temperature) 
    /// as well as storing unprocessed instrument data (in order to support correct/apply/etc.)
    /// </summary>    
    public abstract class ParadigmAcquiredData : AcquiredData
    {
        /// <summary>
        /// Data read temperature
        /// </summary>
        private readonly float mTemperature;
        /// <summary>
        /// Data acquisition settings
        /// </summary>
        private readonly SettingsType mAcquisitionType;
        /// <summary>
        /// Data acquisition read items
        /// </summary>
        private readonly string mReadItems;
        /// <summary>
        /// Data acquisition validation
        /// </summary>
        private readonly ChecksumResult mChecksumResult;
        /// <summary>
        /// Data set index
        /// </summary>
        private readonly int mDatasetIndex;
        /// <summary>
        /// This field is set only by the constructor that takes a container; otherwise it stays
        /// null.
        /// </summary>
        private readonly object mDataContainer;

        /// <summary>
        /// Initializes a new instance of the ParadigmAcquiredData class
        /// </summary>
        /// <param name="temperature">Data read temperature</param>
        /// <param name="settingsType">Data acquisition settings</param>
        /// <param name="readItems">Data acquisition read items</param>
        /// <param name="checksumResult">Data acquisition validation</param>
        /// <param name="dataSetIndex">Data set index</param>
        public ParadigmAcquiredData(float temperature, SettingsType settingsType, string readItems, ChecksumResult checksumResult,
            int dataSetIndex)
        {
            // These values are fixed at construction; the instance never changes afterwards.
            mTemperature = temperature;
            mAcquisitionType = settingsType;
            mReadItems = readItems;
            mChecksumResult = checksumResult;
            mDatasetIndex = dataSetIndex;
        }

        /// <summary>
        /// Initializes a new instance of the ParadigmAcquiredData class
        /// </summary>
        /// <param name="temperature">Data read temperature</param>
        /// <param name="settingsType">Data acquisition settings</param>
        /// <param name="readItems">Data acquisition read items</param>
        /// <param name="checksumResult">Data acquisition validation</param>
        /// <param name="dataSetIndex">Data set index</param>
        /// <param name="dataContainer">Ardent data container; SOFT-10014 support for correct/apply/etc. </param>
        public ParadigmAcquiredData(float temperature, SettingsType settingsType, string readItems, ChecksumResult checksumResult,
            int dataSetIndex, object dataContainer)
            : this(temperature, settingsType, readItems, checksumResult, dataSetIndex)
        {
            // The container is stored as given, with no type check, so it may be a raw container
            // object or a string.
            mDataContainer = dataContainer;
        }

        /// <inheritdoc />
        public override object AcquiredDataContainer
        {
            get { return mDataContainer; }
        }

        /// <summary>
        /// Gets Data acquisition settings
        /// </summary>
        /// <returns>Data acquisition settings</returns>
        public override SettingsType GetAcquisitionType()
        {
            return mAcquisitionType;
        }

        /// <summary>
        /// Retrieves the plate read temperature set in the acquisition settings
        /// </summary>
        /// <returns>Data read temperature</returns>
        public override float GetReadTemperature()
        {
            return mTemperature;
        }

        /// <summary>
        /// Gets Data acquisition validation
        /// </summary>
        /// <returns>Validation status</returns>
        public override ChecksumResult GetChecksumResult()
        {
            return mChecksumResult;
        }

        /// <summary>
        /// Retrieves information set in the settings that were used to identify the read type for acquisition
        /// (Absorbance, Fluorescence, etc.)
        /// </summary>
        /// <returns>Data acquisition read items</returns>
        public override string ReadItems()
        {
            return mReadItems;
        }

        /// <summary>
        /// Data set index
        /// </summary>
        /// <returns>Data set index read</returns>
        public override int GetDataSetIndex()
        {
            return mDatasetIndex;
        }
    }

    /// <summary>
    /// Class used to store acquisition-time plate data (absorbance, fluorescence, luminescence)
    /// </summary>                        
    public class ReadAcquiredData : ParadigmAcquiredData
    {
        /// <summary>
        /// 3 dimensional array for indexing - [wavelength][row][column]
        /// </summary>        
        private readonly ReadData[][][] mWavelengthDataList;
        /// <summary>
        /// Value representing time & date of acquisition
        /// </summary>        
        private readonly double mTimeValue;
        /// <summary>
        /// Collection of wells read
        /// </summary>        
        private readonly Collection<RowColumnBase> mWellsRead;
        /// <summary>
        /// The starting wavelength
        /// </summary>
        private readonly int mStartingWavelength;

        /// <summary>
        /// Initializes a new instance of the ReadAcquiredData class
        /// </summary>
        /// <param name="wavelengthDataList">3 dimensional array for indexing - [wavelength][row][column]</param>
        /// <param name="dataSetIndex">Data set index read</param>
        /// <param name="timeValue">Value representing time & date of acquisition</param>
        /// <param name="temperature">Data read temperature</param>
        /// <param name="checksumResult">Data acquisition validation</param>
        /// <param name="acquisitionType">Data acquisition</param>
        /// <param name="wellsRead">Collection of wells read</param>
        /// <param name="wavelength">The starting wavelength</param>
        public ReadAcquiredData(
            ReadData[][][] wavelengthDataList,
            int dataSetIndex,
            double timeValue,
            float temperature,
            ChecksumResult checksumResult,
            SettingsType acquisitionType,
            Collection<RowColumnBase> wellsRead,
            int wavelength,
            string readItems)
            : this(dataSetIndex, timeValue, temperature, checksumResult, acquisitionType, wellsRead, wavelength, readItems)
        {
            // The other constructors leave this array null, which makes the wavelength count 0 and
            // makes GetValue throw NullReferenceException.
            mWavelengthDataList = wavelengthDataList;
        }

        /// <summary>
        /// Initializes a new instance of the ReadAcquiredData class
        /// </summary>
        /// <param name="dataSetIndex">Data set index read</param>
        /// <param name="timeValue">Value representing time & date of acquisition</param>
        /// <param name="temperature">Data read temperature</param>
        /// <param name="checksumResult">Data acquisition validation</param>
        /// <param name="acquisitionType">Data acquisition</param>
        /// <param name="wellsRead">Collection of wells read</param>
        /// <param name="wavelength">The starting wavelength</param>
        public ReadAcquiredData(
            int dataSetIndex,
            double timeValue,
            float temperature,
            ChecksumResult checksumResult,
            SettingsType acquisitionType,
            Collection<RowColumnBase> wellsRead,
            int wavelength,
            string readItems)
            : base(temperature, acquisitionType, readItems, checksumResult, dataSetIndex)
        {
            // No raw container is passed, so AcquiredDataContainer returns null for this instance.
            mTimeValue = timeValue;
            mStartingWavelength = wavelength;
            mWellsRead = wellsRead;
        }

        /// <summary>
        /// Initializes a new instance of the ReadAcquiredData class
        /// </summary>
        /// <param name="rawDataContainer">Ardent data container; SOFT-10014 support for correct/apply/etc. </param>
        /// <param name="dataSetIndex">Data set index read</param>
        /// <param name="timeValue">Value representing time & date of acquisition</param>
        /// <param name="temperature">Data read temperature</param>
        /// <param name="checksumResult">Data acquisition validation</param>
        /// <param name="acquisitionType">Data acquisition</param>
        /// <param name="wellsRead">Collection of wells read</param>
        /// <param name="wavelength">The starting wavelength</param>
        public ReadAcquiredData(
            RawDataContainer rawDataContainer,
            int dataSetIndex,
            double timeValue,
            float temperature,
            ChecksumResult checksumResult,
            SettingsType acquisitionType,
            Collection<RowColumnBase> wellsRead,
            int wavelength,
            string readItems)
            : base(temperature, acquisitionType, readItems, checksumResult, dataSetIndex, rawDataContainer)
        {
            // The raw container goes to the base class, which exposes it through
            // AcquiredDataContainer.
            mTimeValue = timeValue;
            mStartingWavelength = wavelength;
            mWellsRead = wellsRead;
        }

        /// <summary>
        /// Initializes a new instance of the ReadAcquiredData class
        /// </summary>
        /// <param name="rawDataContainer">Ardent data container; SOFT-10014 support for correct/apply/etc. </param>
        /// <param name="dataSetIndex">Data set index read</param>
        /// <param name="timeValue">Value representing time & date of acquisition</param>
        /// <param name="temperature">Data read temperature</param>
        /// <param name="checksumResult">Data acquisition validation</param>
        /// <param name="acquisitionType">Data acquisition</param>
        /// <param name="wellsRead">Collection of wells read</param>
        /// <param name="wavelength">The starting wavelength</param>
        /// <param name="readItems">Data acquisition read items</param>
        public ReadAcquiredData(
			string rawDataContainer,
            int dataSetIndex,
            double timeValue,
            float temperature,
            ChecksumResult checksumResult,
            SettingsType acquisitionType,
            Collection<RowColumnBase> wellsRead,
            int wavelength,
            string readItems)
            : base(temperature, acquisitionType, readItems, checksumResult, dataSetIndex, rawDataContainer)
        {
            // This overload stores the container as a string; readers of AcquiredDataContainer
            // must allow for either type.
            mTimeValue = timeValue;
            mStartingWavelength = wavelength;
            mWellsRead = wellsRead;
        }


        /// <summary>
        /// Retrieves an array of unique row/column pairs in which data exists
        /// </summary>        
        /// <returns>An array of RowColumnBase indicating wells with acquired data</returns>        
        public override RowColumnBase[] GetWellsWithData()
        {
            // Null means no well list was supplied. It differs from an empty array, which means a
            // list with no wells.
            if (mWellsRead == null) return null;
            // A copy is returned, so callers cannot change the stored well list.
            var wellsWithDataList = new List<RowColumnBase>(mWellsRead);
            return wellsWithDataList.ToArray();
        }

        /// <inheritdoc/>
        public override int GetNumberOfWavelengths()
        {
            // A missing array counts as zero wavelengths instead of throwing.
            return mWavelengthDataList == null ? 0 : mWavelengthDataList.Length;
        }

        /// <inheritdoc/>
        public override ReadData GetValue(int wavelengthIndex, int rowIndex, int columnIndex)
        {
            // Only null entries are replaced. An index outside the array bounds still throws
            // IndexOutOfRangeException.
            if (mWavelengthDataList[wavelengthIndex] == null ||
                mWavelengthDataList[wavelengthIndex][rowIndex] == null ||
                mWavelengthDataList[wavelengthIndex][rowIndex][columnIndex] == null)
            {
                // Ardent will sometimes expect non-null result for ReadData, so create an empty one
                var readData = new ReadData { Value = double.NaN, Time = 0 };
                // A fresh object is built for each call, so changing it never affects stored data.
                return readData; 
            }
            return mWavelengthDataList[wavelengthIndex][rowIndex][columnIndex];
        }

        /// <summary>
        /// Retrieves the time/date value
        /// </summary>
        /// <returns>Value indicating time and date of acquisition</returns>
        public double GetTimeValue()
        {
            return mTimeValue;
        }

        /// <inheritdoc/>
        public override int GetStartingWavelength()
        {
            return this.mStartingWavelength;
        }
    }

    /// <summary>
    /// Class used to store event data
    /// </summary>
    public class ReadEventData : ParadigmAcquiredData
    {
        /// <summary>
        /// Dictionary for each wavelength, containing a dictionary of well/value
        /// Looks like &lt;wavelength, Dictionary&lt;row, Dictionary&lt;column,value&gt;&gt;&gt;
        /// </summary>
        private readonly Collection<WavelengthData> mWavelengthDataList;

        /// <summary>
        /// Initializes a new instance of the ReadEventData class
        /// </summary>
        /// <param name="wavelengthDataList">Dictionary of wavelengths -> rows -> columns -> values</param>
        /// <param name="dataSetIndex">Data set index</param>
        /// <param name="timeValue">Value representing time & date of acquisition</param>
        /// <param name="temperature">Data acquisition</param>
        /// <param name="checksumResult">Data acquisition</param>
        /// <param name="acquisitionType">Data acquisition</param>
        /// <param name="readItems">Data acquisition</param>
        public ReadEventData(
            Collection<WavelengthData> wavelengthDataList,
            int dataSetIndex,
            double timeValue,
            float temperature,
            ChecksumResult checksumResult,
            SettingsType acquisitionType,
            string readItems)
            : base(temperature, acquisitionType, readItems, checksumResult, dataSetIndex)
        {
            mWavelengthDataList = wavelengthDataList;
        }


        /// <inheritdoc/>
        public override RowColumnBase[] GetWellsWithData()
        {
            // Event data has no well list, so this returns null, never an empty array.
            return null;
        }

        /// <inheritdoc/>
        public override int GetStartingWavelength()
        {
            // Event data has no starting wavelength, so this returns 0.
            return 0;
        }

        /// <inheritdoc/>
        public override int GetNumberOfWavelengths()
        {
            // A null collection throws here, unlike ReadAcquiredData, which reports 0.
            return mWavelengthDataList.Count;
        }

        /// <inheritdoc/>
        public override ReadData GetValue(int wavelengthIndex, int rowIndex, int columnIndex)
        {
            // Missing entries are not replaced with NaN here; lookups rely on the indexers of
            // WavelengthData and its rows.
            return mWavelengthDataList[wavelengthIndex][rowIndex][columnIndex];
        }
    }

}
