/*
 * Applies a base-10 logarithm, mapping zero, negative and NaN inputs to 0.
 */
using System;

namespace SoftMaxPro.MembraneReadLibrary.LogManipulation
{
    internal class LogManipulationUseLog : ILogManipulationStrategy
    {
        #region ILogManipulationStrategy Members

        public double Execute(double value)
        {
            if (!(value > 0))
            {
                return 0;
            }

            // For example 1000 gives 3, but 0.1 gives -1, so results can still be negative.
            return Math.Log10(value);
        }

        #endregion
    }
}
