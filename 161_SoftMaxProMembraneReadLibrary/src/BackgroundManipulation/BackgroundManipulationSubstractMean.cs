using Apex.Extensibility.Data;

namespace SoftMaxPro.MembraneReadLibrary.BackgroundManipulation
{
    /// <summary>
    /// substracts the mean value of the complete picture from all pixel of the picture.
    /// substracts the mean from each pixel.
    /// </summary>
    internal class BackgroundManipulationSubstractMean : IBackgroundManipulation, IBackgroundManipulationSetter
    {
        private double mBackgroundValue = 0;

        /// <summary>
        /// Anything that is not WellData is ignored, and the previous mean is kept.
        /// </summary>
        public void SetBackgroundValue(object welldata)
        {
            WellData wellData = welldata as WellData;
            if (wellData == null)
            {
                return;
            }

            double stddev, error;
            Nordanix.Analysis.AnalysisStatus status;
            // The status, standard deviation and error returned by Mean are discarded and not
            // checked.
            this.mBackgroundValue = wellData.Mean(out status, out stddev, out error);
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
