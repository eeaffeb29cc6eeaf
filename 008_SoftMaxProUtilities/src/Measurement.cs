namespace SoftMaxPro.Utilities
{
    using System.Collections.Generic;

    public class Measurement
    {
        #region Properties

        /// <summary>
        /// Gets or sets the time in seconds.
        /// </summary>
        public double Time { get => mTime; set => mTime = value; }

        /// <summary>
        /// Gets or sets the time of the second cuvette, in seconds; NaN for non-simultaneous.
        /// </summary>
        public double TimeB { get => mTimeB; set => mTimeB = value; }

        /// <summary>
        /// Gets or sets the value of the mesaurement.
        /// </summary>
        public double Value { get => mValue; set => mValue = value; }

        /// <summary>
        /// Gets or sets the value of the measurement for the second cuvette; NaN for non-simultaneous.
        /// </summary>
        public double ValueB { get => mValueB; set => mValueB = value; }

        /// <summary>
        /// Gets or sets the map data, mapping reference channel names to measurement values.
        /// </summary>
        public Dictionary<string, double> MapData { get; set; }

        #endregion

        #region Member Variables

        /// <summary>
        /// Member variable to hold Time property.
        /// </summary>
        private double mTime = double.NaN;

        /// <summary>
        /// Member variable to hold TimeB property.
        /// </summary>
        private double mTimeB = double.NaN;

        /// <summary>
        /// Member variable to hold Value property.
        /// </summary>
        private double mValue = double.NaN;

        /// <summary>
        /// Member variable to hold ValueB property.
        /// </summary>
        private double mValueB = double.NaN;

        #endregion
    }
}
