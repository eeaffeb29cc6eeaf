namespace GALRARIX.FileImport.PlateFormat
{
    /// <summary>
    /// A value/time pair given according to the filter information.
    /// </summary>
    public class Measurement
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public Measurement()
        {
            // Value and Time start at 0.0, so a measurement that never gets a reading reports zero
            // rather than NaN.
            Value = 0.0;
            // ValueB and TimeB start as NaN so a single-read protocol is told apart from one with
            // Top and Bottom readings.
            ValueB = double.NaN;
            Time = 0.0;
            TimeB = double.NaN;
        }

        #endregion

        /// <summary>
        /// parameterless value
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// value for protocols with Top and Bottom measurement
        /// </summary>
        public double ValueB { get; set; }

        /// <summary>
        /// time point for measurement in seconds
        /// </summary>
        public double Time { get; set; }

        /// <summary>
        /// time point for measurement in seconds for protocols with Top and Bottom measurement
        /// </summary>
        public double TimeB { get; set; }
    }

}
