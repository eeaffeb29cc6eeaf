namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Comparison of numbers for the section ordering of an experiment.
    /// </summary>
    internal static class MathHelper
    {
        /// <summary>
        /// Less than zero when first is smaller than second, zero when equal, greater than zero otherwise.
        /// </summary>
        public static int CompareDouble(double first, double second)
        {
            return first.CompareTo(second);
        }
    }
}
