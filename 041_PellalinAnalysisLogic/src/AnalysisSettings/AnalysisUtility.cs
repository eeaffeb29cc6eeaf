using System;

namespace Pellalin.Analysis.Logic.AnalysisSettings
{
    /// <summary>
    /// A set of color crunching tools for RCC applications.
    /// </summary>
    public static class AnalysisUtility
    {
        /// <summary>
        /// The max pixel value
        /// </summary>
        private const double _MaxPixelValue = 4095.0;

        /// <summary>
        /// Converts a percent of a ranged intensity to the value represented by that percent.
        /// This provides a mapping from the inner range to the outer range. Since a paint has
        /// a rollover we will need to convert back and forth in both directions. The percent value
        /// is rounded to two decimal places.  This is based on observation that the overall split
        /// accuracy begins to degrade past two decimal pts.  Perhaps it's CPS value update granularity.
        /// </summary>
        /// <param name="percent">The inner % value ranged from 0 to 100%</param>
        /// <param name="minRange">The lower extent of the outside range.</param>
        /// <param name="maxRange">The upper extent of the outside range</param>
        /// <returns></returns>
        public static double ConvertRangePercentToIntensity(double percent, double minRange, double maxRange)
        {
            // Example: 50 percent of 0 to 4095 gives 2047.5. Inputs are not clamped, so 150
            // percent goes past maxRange.
            double convertedValue = minRange + ((percent * (maxRange - minRange)) / 100.0);
            // Rounded to two decimal places.
            return (Math.Round(convertedValue * 100)) / 100;
        }

        /// <summary>
        /// Converts the numerical value into the min-max range described by
        /// the percent value.  If, for example, the range is 1000 to 10000
        /// and the value is 1000, the percent would be 0%.  For a value of 10,000
        /// the percent would be 100%.
        /// </summary>
        /// <param name="valueInRange">The value in range.</param>
        /// <param name="minRange">The minimum range.</param>
        /// <param name="maxRange">The maximum range.</param>
        /// <returns>Value between 0 and 100</returns>
        public static double ConvertIntensityToRangePercent(double valueInRange, double minRange, double maxRange)
        {
            // An empty or reversed range would divide by zero or go negative, so the value comes
            // back unchanged and unscaled.
            if ((maxRange - minRange) <= 0.0)
            {
                return valueInRange;
            }

            // Example: 2047.5 in 0 to 4095 gives 50. The result is clamped to 0 to 100 below.
            double convertedValue = ((valueInRange - minRange) * 100.0) / (maxRange - minRange);

            var roundedValue = (Math.Round(convertedValue * 100)) / 100;

            return Math.Min(Math.Max(0.0, roundedValue), 100.0);
        }

        /// <summary>
        /// Converts the specified 12 bit intensity to a percent
        /// </summary>
        /// <param name="valueIn">The value in.</param>
        /// <returns></returns>
        public static double Convert12BitIntensityToPercent(double valueIn)
        {
            // 4095 is the largest 12-bit value, so the full pixel range maps to 0 to 100 percent.
            return ConvertIntensityToRangePercent(valueIn, 0.0, _MaxPixelValue);
        }

        /// <summary>
        /// Converts the specified percent to a 12 bit range intensity.
        /// </summary>
        /// <param name="percent">The percent.</param>
        /// <returns></returns>
        public static double ConvertPercentTo12BitIntensity(double percent)
        {
            return ConvertRangePercentToIntensity(percent, 0.0, _MaxPixelValue);
        }
    }
}
