/*
 * Linearly maps the range minValue to maxValue onto 0 to 65535, clamping values that fall outside
 * it.
 */
namespace SoftMaxPro.MembraneReadLibrary.Normalization
{
    internal class NormalizationManipulation : INormalizationManipulationStrategy
    {
        #region INormalizationManipulationStrategy Members

        public ushort Execute(double value, double maxValue, double minValue)
        {
            // Example: min 100, max 300 and value 200 give 32767.5, which the cast truncates to
            // 32767. Values below 100 give 0, and values above 300 give 65535.
            double result = ((value-minValue) / (maxValue-minValue) * 65535) + 0;
            if (result > 65535)
            {
                return 65535;
            }

            if (result < 0)
            {
                return 0;
            }

            return (ushort) result;
        }

        #endregion
    }
}
