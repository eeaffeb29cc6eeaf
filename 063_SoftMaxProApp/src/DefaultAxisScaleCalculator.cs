/*
 * Picks an axis increment from the data span and the smallest allowed tick spacing, then widens
 * the range out to whole increments.
 */
using System;

namespace SoftMaxProApp
{
    internal class DefaultAxisScaleCalculator : IAxisScaleCalculator
    {
        public AxisRangeSettings Calculate(double dataMin, double dataMax, double viewLength, double viewIncMin)
        {
            double increment = new MantissaExponent((dataMax - dataMin) * (viewIncMin / viewLength)).Ceiling().ToDouble();
            // For increment 5 and data from 3 to 42, min becomes 0 and max becomes 45.
            double min = Math.Floor(dataMin / increment) * increment;
            double max = Math.Ceiling(dataMax / increment) * increment;

            return new AxisRangeSettings { Increment = increment, Min = min, Max = max };
        }
    }
}
