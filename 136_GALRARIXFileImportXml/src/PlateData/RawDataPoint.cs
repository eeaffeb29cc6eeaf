using System.Collections.Generic;
using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.Xml.PlateData
{
	/// <summary>
	/// One measured value of one well. Setters are internal and write-only, so only this assembly
	/// can fill a point, and public readers see it through the getters alone.
	/// </summary>
	internal class RawDataPoint : IRawDataPoint
	{
		/// <summary>
		/// the row index
		/// </summary>
		private int _rowIndex;
		/// <summary>
		/// the column index
		/// </summary>
		private int _colIndex;
		/// <summary>
		/// the well point index
		/// </summary>
		private int _wellPointIndex;
		/// <summary>
		/// the time point index
		/// </summary>
		private int _timePointIndex;
		/// <summary>
		/// the wavelength index
		/// </summary>
		private int _wavelengthIndex;

		/// <summary>
		/// raw value
		/// </summary>
		private double _rawValue;
		/// <summary>
		/// raw value B
		/// </summary>
		private double _rawValueB;

		/// <summary>
		/// read time
		/// </summary>
		private double _time;
		/// <summary>
		/// read time B
		/// </summary>
		private double _timeB;
		/// <summary>
		/// Temperature
		/// </summary>
		private double _temperature;
        /// <summary>
        /// additional data
        /// </summary>
	    private IDictionary<string, double> _additionalValues; 

		public RawDataPoint()
		{
            // Starts with an empty dictionary, so GetAdditionalValues returns non-null unless a
            // caller sets the property to null.
            AdditionalValues =new Dictionary<string, double>();
		    // All indices start at 1 because the readers treat them as 1-based. A parser that sets
		    // none of them places the point at the first row, column, well point, time point and
		    // wavelength.
		    RowIndex = ColIndex = WellPointIndex = TimePointIndex = WavelengthIndex = 1;
		}

		internal  int RowIndex { set { _rowIndex = value; } }
		/// <summary>
		/// row index
		/// </summary>
		/// <returns></returns>
		public int GetRowIndex()
		{
			return _rowIndex;
		}

		internal  int ColIndex { set { _colIndex = value; } }

		/// <summary>
		/// column index
		/// </summary>
		/// <returns></returns>
		public int GetColIndex()
		{
			return _colIndex;
		}

		internal  int WellPointIndex { set { _wellPointIndex = value; } }

		/// <summary>
		/// well point index
		/// </summary>
		/// <returns></returns>
		public int GetWellPointIndex()
		{
			return _wellPointIndex;
		}

		internal  int TimePointIndex { set { _timePointIndex = value; } }

		/// <summary>
		/// time point index
		/// </summary>
		/// <returns></returns>
		public int GetTimePointIndex()
		{
			return _timePointIndex;
		}

		internal  int WavelengthIndex { set { _wavelengthIndex = value; } }

		/// <summary>
		/// wavelength index
		/// </summary>
		/// <returns></returns>
		public int GetWavelengthIndex()
		{
			return _wavelengthIndex;
		}

		internal  double RawValue    { set { _rawValue = value; } }

		/// <summary>
		/// raw value
		/// </summary>
		/// <returns></returns>
		public double GetRawValue()
		{
			return _rawValue;
		}

	    internal  double RawValueB   { set { _rawValueB = value; } }

		/// <summary>
		/// raw data B
		/// </summary>
		/// <returns></returns>
		public double GetRawValueB()
		{
			return _rawValueB;
		}

		internal  double Time        { set { _time = value; } }
		public double GetTime()
		{
			return _time;
		}

		internal  double TimeB       { set { _timeB = value; } }
		public double GetTimeB()
		{
			return _timeB;
		}

		internal  double Temperature { set { _temperature = value; } }

		/// <summary>
		/// tempertature
		/// </summary>
		/// <returns></returns>
		public double GetTemperature()
		{
			return _temperature;
		}

	    internal  IDictionary<string, double> AdditionalValues { 
            set { _additionalValues = value; } 
	    }

        /// <summary>
        /// additional value
        /// </summary>
        /// <returns></returns>
	    public IDictionary<string, double> GetAdditionalValues()
	    {
	        return _additionalValues;
	    }
	}
}
