namespace SoftMaxProApp
{
    /// <summary>
    /// Interface to calculate the axis scale
    /// </summary>
    internal interface IAxisScaleCalculator
    {
        /// <summary>
        /// Calculates the axis range.
        /// </summary>
        /// <param name="dataMin">The minimum value of the data</param>
        /// <param name="dataMax">The maximum value of the data</param>
        /// <param name="viewLength">The view length</param>
        /// <param name="viewIncMin">The view increment min value</param>
        /// <returns>The axis range</returns>
        AxisRangeSettings Calculate(double dataMin, double dataMax, double viewLength, double viewIncMin);
    }
}
