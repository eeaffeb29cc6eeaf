using System;

namespace GALRARIX.Utilities
{
    /// <summary>
    /// Range arithmetic in which a NaN stands for a missing value.
    /// </summary>
    public static class MathUtilities
    {
        /// <summary>
        /// The smaller of the two values; a NaN yields the other value.
        /// </summary>
        public static double MinIgnoreNaN(double first, double second)
        {
            if (double.IsNaN(first)) return second;
            if (double.IsNaN(second)) return first;
            return Math.Min(first, second);
        }

        /// <summary>
        /// The larger of the two values; a NaN yields the other value.
        /// </summary>
        public static double MaxIgnoreNaN(double first, double second)
        {
            if (double.IsNaN(first)) return second;
            if (double.IsNaN(second)) return first;
            return Math.Max(first, second);
        }
    }
}
