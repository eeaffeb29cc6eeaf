/*
 * Wraps one imported Measurement with its row, column, well point, wavelength and time point
 * indices as a read-only IRawDataPoint. The constructor copies the measurement's values and times
 * once, so later changes to that Measurement object do not reach this point. Every getter returns
 * a stored field.
 */
using GALRARIX.Import.Interfaces;
using System.Collections.Generic;

namespace GALRARIX.FileImport.PlateFormat
{
    internal class WellPointDataPoint : IRawDataPoint
    {
        private readonly int _colIndex;
        private readonly double _rawValue;
        private readonly double _rawValueB;
        private readonly int _rowIndex;
        private readonly double _time;
        private readonly double _timeB;
        private readonly int _timePointIndex;
        private readonly int _wavelengthIndex;
        private readonly int _wellPointIndex;

        internal WellPointDataPoint(Measurement measurement, int rowIndex, int colIndex, int wellPointIndex, int wavelengthIndex,
            int timePointIndex)
        {
            _rowIndex = rowIndex;
            _colIndex = colIndex;
            _wellPointIndex = wellPointIndex;
            _wavelengthIndex = wavelengthIndex;
            _timePointIndex = timePointIndex;
            // A null measurement gives NaN for both values, while both times keep the default 0.0.
            // A missing reading therefore shows in its values, not its times.
            if (measurement != null)
            {
                _rawValue = measurement.Value;
                _rawValueB = measurement.ValueB;
                _time = measurement.Time;
                _timeB = measurement.TimeB;
            }
            else
            {
                _rawValue = double.NaN;
                _rawValueB = double.NaN;
            }
        }

        public int GetRowIndex()
        {
            return _rowIndex;
        }

        public int GetColIndex()
        {
            return _colIndex;
        }

        public int GetWellPointIndex()
        {
            return _wellPointIndex;
        }

        public int GetTimePointIndex()
        {
            return _timePointIndex;
        }

        public int GetWavelengthIndex()
        {
            return _wavelengthIndex;
        }

        public double GetRawValue()
        {
            return _rawValue;
        }

        public double GetRawValueB()
        {
            return _rawValueB;
        }

        public double GetTime()
        {
            return _time;
        }

        public double GetTimeB()
        {
            return _timeB;
        }

        /// <summary>
        /// Measurement has no temperature, so this always returns 0.0.
        /// </summary>
        public double GetTemperature()
        {
            return 0.0;
        }

        /// <summary>
        /// Always null: this point carries no extra named values.
        /// </summary>
        public IDictionary<string, double> GetAdditionalValues()
        {
            return null;
        }
    }
}
