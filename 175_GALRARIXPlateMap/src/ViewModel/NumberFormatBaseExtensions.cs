namespace GALRARIX.PlateMap.ViewModel
{
    using DocumentModelInterface;

    /// <summary>
    /// Comparison of two number formats, field by field.
    /// </summary>
    internal static class NumberFormatBaseExtensions
    {
        /// <summary>
        /// Whether both formats give the same notation and precision.
        /// </summary>
        public static bool IsEqual(this NumberFormatBase numberFormat, NumberFormatBase other)
        {
            return numberFormat.mUseScientificNotation == other.mUseScientificNotation
                && numberFormat.mUseDecimalPlaces == other.mUseDecimalPlaces
                && numberFormat.mNumDecimalPlaces == other.mNumDecimalPlaces
                && numberFormat.mUseSignificantFigures == other.mUseSignificantFigures
                && numberFormat.mNumSignificantFigures == other.mNumSignificantFigures;
        }
    }
}
