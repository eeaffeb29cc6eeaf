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
        /// Replaces the formula text; the native model re-evaluates it.
        /// </summary>
        public virtual unsafe void Update(string formula)
        {
            Module1.SetNamedFormulaText(mModelObject, formula);
        }

        /// <summary>
        /// The result of the formula as the native model writes it under its number format.
        /// </summary>
        public virtual unsafe string GetValue()
        {
            return Module1.GetNamedFormulaValue(mModelObject);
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
