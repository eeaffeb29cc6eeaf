/*
 * Converts a value to ushort by a plain cast. Fractions are truncated (12.9 becomes 12), and
 * nothing is clamped to 0 to 65535.
 */
namespace SoftMaxPro.MembraneReadLibrary.Normalization
{
    internal class NormalizationManipulationNoOp : INormalizationManipulationStrategy
    {
        #region INormalizationManipulationStrategy Members

        public ushort Execute(double value, double maxValue, double minValue)
        {
            return (ushort)value;
        }

        #endregion
    }
}
