/*
 * Shared plate-data logic for XML imports. The constructor reads the plate's columns, rows and
 * wavelength count. The query methods then answer lookups over the raw points that a subclass
 * supplies through GetRawData. Raw points store one-based indices, while the public queries take
 * and return zero-based ones, so each query subtracts 1. Subclasses overwrite the protected counts
 * in their own constructors, which run after this constructor has set time points and well points
 * to 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GALRARIX.Import.Interfaces;
using GALRARIX.Import.Interfaces.Utility;
using GALRARIX.FileImport.Xml.Utilities;

namespace GALRARIX.FileImport.Xml.PlateData
{
	public abstract class PlateDataBase : IImportPlateData
	{
		/// <summary>
		/// any errors?
		/// </summary>
		private bool? _containsError;

		/// <summary>
		/// amount of columns of well plate
		/// </summary>
		private readonly int _numCols;
		/// <summary>
		/// amount of rows of well pate
		/// </summary>
		private readonly int _numRows;
		/// <summary>
		/// amount of time point
		/// </summary>
		protected int _numTimePoints;
		/// <summary>
		/// amount of wavelength
		/// </summary>
		protected int _numWavelengths;
		/// <summary>
		/// amount of well point
		/// </summary>
		protected int _numWellPoints;

		/// <summary>
		/// retrieve raw data from XML
		/// </summary>
		/// <returns></returns>
		protected abstract IEnumerable<IRawDataPoint> GetRawData();

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="element"></param>
		protected internal PlateDataBase(XElement element)
		{
			var plateDimension = element
									.TryGetElement("Microplate")
									.TryGetElement("Dimension");
			_numCols = plateDimension.TryGetAttributeValue<int> ("Columns");
			_numRows = plateDimension.TryGetAttributeValue<int>("Rows");

			var instrumentSetting = element.TryGetElement("InstrumentSettings");
			// Without a WavelengthSettings element, one wavelength is assumed; otherwise the
			// NumberOfWavelengths attribute is used.
			_numWavelengths = instrumentSetting.Element("WavelengthSettings") == null ? 1 : instrumentSetting
					.TryGetElement("WavelengthSettings")
					.TryGetAttributeValue<Int32>("NumberOfWavelengths");

			_numTimePoints = 1;
			_numWellPoints = 1;
		}

		public int GetNumCols()
		{
			return _numCols;
		}

		public int GetNumRows()
		{
			return _numRows;
		}

		public virtual IEnumerable<XYPair> GetReadWellPositions()
		{
			// A point with row 2 and column 5 yields position (1, 4). Repeats of the same well
			// across wavelengths or well points collapse according to XYPair equality.
			return GetRawData().Select(data => new XYPair(data.GetRowIndex() - 1, data.GetColIndex() - 1)).Distinct();
		}

		public int GetNumTimePoints()
		{
			return _numTimePoints;
		}

		public int GetNumWavelengths()
		{
			return _numWavelengths;
		}

		public int GetNumWellPoints()
		{
			return _numWellPoints;
		}

		public virtual IEnumerable<XYPair> GetWellPointPositions()
		{
			yield break;
		}

		public IEnumerable<string> GetAdditionalDataIdentifiers()
		{
			yield break;
		}

		public bool GetDataContainsNaNAndErrors()
		{
			// Computed on the first call by scanning every raw point for NaN in either value, then
			// cached in the nullable field for later calls.
			return _containsError.HasValue ? _containsError.Value : (_containsError = GetRawData().Any(data => Double.IsNaN(data.GetRawValue()) || Double.IsNaN(data.GetRawValueB()))).Value;
		}

		public virtual IRawDataPoint GetWellData(int rowIndex, int colIndex, int wellPointIndex, int timePointIndex, int wavelengthIndex)
		{
            // A linear scan that returns the first match, or null if nothing matches. For example,
            // rowIndex 0 and colIndex 2 match a stored point with row 1 and column 3.
            return GetRawData().FirstOrDefault(data => data.GetRowIndex() - 1 == rowIndex && 
                                                data.GetColIndex() - 1 == colIndex && 
                                                data.GetWellPointIndex() - 1 == wellPointIndex &&
                                                data.GetTimePointIndex() - 1 == timePointIndex &&
                                                data.GetWavelengthIndex() - 1 == wavelengthIndex);
		}
	}
}
