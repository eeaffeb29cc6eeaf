namespace SoftMaxPro.MembraneReadLibrary.BackgroundManipulation
{
    /// <summary>
    /// substracts a defined value from all pixel of the picture.
    /// substracts the value from each pixel.
    /// </summary>
    internal class BackgroundManipulationSubstractValue : IBackgroundManipulationSetter, IBackgroundManipulation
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
            return mBackgroundValue;
        }

        public double Execute(double value)
        {
            double result = value - this.mBackgroundValue;
            // Results of zero or below, and NaN, all become 0, so the output is never negative.
            if (!(result > 0))
            {
                return 0;
            }

            return result;
        }
    }
}
