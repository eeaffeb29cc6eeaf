/*
 * Holds one finished plate read as an immutable snapshot and answers AcquiredData queries from it.
 * Readings sit in a jagged array indexed by wavelength, then row, then column, beside the dataset
 * index, time, temperature, checksum, acquisition type, wells read, starting wavelength and read
 * items, all set once in the constructor. GetValue returns a NaN reading wherever no reading is
 * stored.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.FilterMaxPlugIn
{
	public class ReadAcquiredData : AcquiredData
	{
		/// <summary>
		/// Indexed [wavelength][row][column]; a wavelength or row slot may be null where nothing
		/// was stored.
		/// </summary>
		private readonly ReadData[][][] mWavelengthDataList;
		private readonly int mDatasetIndex;
		private readonly double mTimeValue;
		private readonly float mTemperature;
		private readonly ChecksumResult mChecksumResult;
		private readonly SettingsType mAcquisitionType;
		private readonly Collection<RowColumnBase> mWellsRead;
		private readonly int mStartingWavelength;
		private readonly string mReadItems;

		public ReadAcquiredData(ReadData[][][] wavelengthDataList, int dataSetIndex, double timeValue, float temperature,
			ChecksumResult checksumResult, SettingsType acquisitionType, Collection<RowColumnBase> wellsRead, int wavelength, string readItems)
		{
			mWavelengthDataList = wavelengthDataList;
			mDatasetIndex = dataSetIndex;
			mTimeValue = timeValue;
			mTemperature = temperature;
			mChecksumResult = checksumResult;
			mAcquisitionType = acquisitionType;
			mStartingWavelength = wavelength;
			mWellsRead = wellsRead;
			mReadItems = readItems;
		}

		public override object AcquiredDataContainer
		{
			get { return null; }
		}

		public override RowColumnBase[] GetWellsWithData()
		{
			if (mWellsRead == null)
				return null;

			// Copies the wells into a new array, so a caller that changes the returned array does
			// not change the stored collection.
			List<RowColumnBase> list = new List<RowColumnBase>(mWellsRead);

			return list.ToArray();
		}

		public override int GetNumberOfWavelengths()
		{
			// Counts every outer slot, including null ones, so this equals the first dimension of
			// the array passed in.
			return mWavelengthDataList.Length;
		}

		public override ReadData GetValue(int wavelengthIndex, int rowIndex, int columnIndex)
		{
			// Each level is checked for null, but indices outside the array bounds still throw
			// IndexOutOfRangeException. For example, if row 3 of wavelength 0 is null, GetValue(0,
			// 3, 5) falls through and returns a reading with Value NaN and Time 0.
			if (mWavelengthDataList[wavelengthIndex] != null && mWavelengthDataList[wavelengthIndex][rowIndex] != null && mWavelengthDataList[wavelengthIndex][rowIndex][columnIndex] != null)
				return mWavelengthDataList[wavelengthIndex][rowIndex][columnIndex];

			ReadData value = new ReadData();
			value.Value = double.NaN;
			value.Time = 0;
			return value;
		}

		public override int GetDataSetIndex()
		{
			return mDatasetIndex;
		}

		/// <summary>
		/// Not an override, so callers reach it only through the ReadAcquiredData type itself.
		/// </summary>
		public double GetTimeValue()
		{
			return mTimeValue;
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

		/// <summary>
		/// The starting wavelength
		/// </summary>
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
