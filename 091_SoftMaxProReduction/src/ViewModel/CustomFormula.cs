using DocumentModelWrapper;
using SoftMaxPro.FormulaEditor.ViewModel;

namespace SoftMaxPro.Reduction.ViewModel
{
    /// <summary>
    /// This derived formula is provided to prevent the user from ever seeing the expanded formula.
    /// </summary>
    public class CustomFormula : SectionFormula
    {
        private NumberFormat mNumberFormat = new NumberFormat();


        /// <summary>
        /// The significant-digit count is stored on this formula's own number format and applied to
        /// the wrapped formula object, so every value it shows is rounded to that many figures.
        /// </summary>
        public CustomFormula(NamedFormula formula, byte significantDigits)
            : base(formula)
        {
            mNumberFormat.mNumSignificantFigures = significantDigits;
            base.GetFormulaObject.SetNumberFormat(mNumberFormat);
        }
    }
}
