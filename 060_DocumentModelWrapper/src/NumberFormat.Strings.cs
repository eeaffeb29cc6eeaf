using System;

namespace DocumentModelWrapper
{
    public partial class NumberFormat
    {
        /// <summary>
        /// Writes the value as the native model formats it under these settings.
        /// </summary>
        public unsafe string GetStringRepresentationOf(Double value)
        {
            SampleModel.NumberFormat format;
            Module1.SetNumberFormat(&format, mUseScientificNotation, mUseSignificantFigures, mNumDecimalPlaces, mNumSignificantFigures);
            return Module1.FormatNumber(&format, value);
        }
    }
}
