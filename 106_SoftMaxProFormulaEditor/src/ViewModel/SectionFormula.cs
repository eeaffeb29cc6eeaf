/*
 * Wraps a NamedFormula for binding, reading name, formula text and value through to it on each
 * access.
 */
using DocumentModelWrapper;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.FormulaEditor.ViewModel
{
    public class SectionFormula : NotifyPropertyChanged
    {
        private readonly NamedFormula mFormula;

        public SectionFormula(NamedFormula Formula)
        {
            mFormula = Formula;
        }

        public string Name
        {
            get { return mFormula.Name; }

            set
            {
                mFormula.Name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Formula
        {
            get { return mFormula.GetFormula(); }

            // Passes the text to Update but raises no change notice, unlike Name; Value is
            // likewise never announced.
            set { mFormula.Update(value); }
        }

        public string Value
        {
            get { return mFormula.GetValue(); }
        }

        public NamedFormula GetFormulaObject
        {
            get { return mFormula; }
        }
    }
}
