/*
 * Holds a bounded numeric setting with a fixed minimum and maximum, a step size, and a value that
 * only accepts numbers within range.
 */
namespace SoftMaxPro.ParadigmPlugIn.Fluidics
{
    public class MinMaxSetting
    {
        #region Ctor
        internal MinMaxSetting(double min, double max) : this(min, max, double.NaN)
        {
        }

        internal MinMaxSetting(double min, double max, double value)
        {
            Minimum = min;
            Maximum = max;
            Value = value;
            Increment = 0;
        }
        #endregion

        #region Properties
        public double Minimum { get; private set; }
        public double Maximum { get; private set; }
        public double Increment { get; set; }

        private double mValue;
        public double Value
        {
            get { return mValue; }
            // Out-of-range values are ignored and the old value kept: with 0–250, setting 300
            // changes nothing. NaN fails both tests, so the two-argument constructor leaves the
            // value at 0.
            set
            {
                if (value <= Maximum && value >= Minimum)
                {
                    mValue = value;
                }
            }
        }
        #endregion
    }
}
