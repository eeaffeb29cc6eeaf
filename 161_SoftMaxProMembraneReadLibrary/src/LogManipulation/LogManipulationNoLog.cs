/*
 * Identity strategy for NoLog: every value, including NaN and negatives, is returned unchanged.
 */
namespace SoftMaxPro.MembraneReadLibrary.LogManipulation
{
    internal class LogManipulationNoLog : ILogManipulationStrategy
    {
        #region ILogManipulationStrategy Members

        public double Execute(double value)
        {
            return value;
        }

        #endregion
    }
}
