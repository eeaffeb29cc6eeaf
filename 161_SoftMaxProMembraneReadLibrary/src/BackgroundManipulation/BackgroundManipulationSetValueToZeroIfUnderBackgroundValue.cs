namespace SoftMaxPro.MembraneReadLibrary.BackgroundManipulation
{
    /// <summary>
    /// will set any pixel value under the background value to zero. Will not substract a given value from the rest.
    /// </summary>
    internal class BackgroundManipulationSetValueToZeroIfUnderBackgroundValue : IBackgroundManipulation, IBackgroundManipulationSetter
    {
        private double mBackgroundValue = 0;

        public void SetBackgroundValue(object value)
        {
            // Only a boxed double is accepted; an int or any other type leaves the old value as it
            // is.
            if (value is double)
            {
                mBackgroundValue = (double)value;
            }
        }

        public double GetBackgroundValue()
        {
            return this.mBackgroundValue;
        }

        public double Execute(double value)
        {
            // Values equal to the background are kept; only values strictly below it become 0.
            if (value < this.mBackgroundValue)
            {
                return 0;
            }

            return value;
        }
    }
}
