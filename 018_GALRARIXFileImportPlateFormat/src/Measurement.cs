using System.Collections.Generic;

namespace GALRARIX.FileImport.PlateFormat
{
    /// <summary>
    /// Holds a signal, reference or absorbance value.
    /// </summary>
    public class Measurement
    {
        /// <summary>
        /// All fields start as NaN, so a value the file never set can be told apart from a real
        /// zero.
        /// </summary>
        private double mTime = double.NaN;

        /// <summary>
        /// The B time is NaN unless a secondary side is present.
        /// </summary>
        private double mTimeB = double.NaN;

        private double mValue = double.NaN;

        /// <summary>
        /// The B value stays NaN when there is no secondary reading.
        /// </summary>
        private double mValueB = double.NaN;

        /// <summary>
        /// Gets or sets the total read time the plate began measuring this value.
        /// </summary>
        public double Time
        {
            get => mTime;
            set => mTime = value;
        }

        /// <summary>
        /// Gets or sets some secondary data time that may be used for representing B side data.
        /// </summary>
        /// <value>The time b.</value>
        public double TimeB
        {
            get => mTimeB;
            set => mTimeB = value;
        }

        /// <summary>
        /// Gets or sets the signal, reference, or absorbance value.
        /// </summary>
        public double Value
        {
            get => mValue;
            set => mValue = value;
        }

        /// <summary>
        /// Gets or sets some secondary data value that may be used for representing B side data.
        /// </summary>
        /// <value>The value b.</value>
        public double ValueB
        {
            get => mValueB;
            set => mValueB = value;
        }

        /// <summary>
        /// Gets or sets the map data for a well scan.
        /// </summary>
        public Dictionary<string, double> MapData { get; set; }
    }
}
