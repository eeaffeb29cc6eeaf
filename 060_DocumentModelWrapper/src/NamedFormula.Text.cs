namespace DocumentModelWrapper
{
    /// <summary>
    /// The formula text and number format members of IFormula.
    /// </summary>
    public partial class NamedFormula
    {
        public virtual unsafe string GetFormula()
        {
            return Module1.GetNamedFormulaText(mModelObject);
        }

        /// <summary>
        /// Writes the managed format into the native format that GetNumberFormat reads.
        /// </summary>
        public virtual unsafe void SetNumberFormat(DocumentModelInterface.NumberFormatBase numberFormat)
        {
            Module1.SetNumberFormat(Module1.GetNamedFormulaFormat(mModelObject), numberFormat.mUseScientificNotation, numberFormat.mUseSignificantFigures, numberFormat.mNumDecimalPlaces, numberFormat.mNumSignificantFigures);
        }
    }
}
