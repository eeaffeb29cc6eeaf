namespace DocumentModelInterface
{
    /// <summary>
    /// How a formula result is written: scientific notation, and either a number of decimal places
    /// or a number of significant figures.
    /// </summary>
    public class NumberFormatBase
    {
        public bool mUseScientificNotation;
        public bool mUseDecimalPlaces;
        public byte mNumDecimalPlaces;
        public bool mUseSignificantFigures;
        public byte mNumSignificantFigures;

        public NumberFormatBase()
        {
        }

        public NumberFormatBase(bool useScientificNotation, bool useDecimalPlaces, byte numDecimalPlaces, bool useSignificantFigures, byte numSignificantFigures)
        {
            mUseScientificNotation = useScientificNotation;
            mUseDecimalPlaces = useDecimalPlaces;
            mNumDecimalPlaces = numDecimalPlaces;
            mUseSignificantFigures = useSignificantFigures;
            mNumSignificantFigures = numSignificantFigures;
        }
    }
}
