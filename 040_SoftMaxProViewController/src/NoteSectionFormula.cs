/*
 * Wraps a named formula for a note section and copies the editor view model's settings into it on
 * construction. The number-format properties read and write through the underlying formula object.
 * Each format sub-property setter fetches the current format, changes one field and writes the
 * whole format back. Description, Comments, HideName and EnableIntellisense are plain properties
 * held only on this object. Calculation-change tracking passes straight through to the formula
 * object.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using System.Windows;
using SoftMaxPro.FormulaEditor.ViewModel;
using DocumentModelInterface;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;

namespace SoftMaxPro.ViewController
{
    public class NoteSectionFormula : SectionFormula
    {
        public NoteSectionFormula(DocumentModelWrapper.NamedFormula formula, FormulaEditorViewModel viewModel) : base(formula)
        {
            // NumberFormat goes straight into the formula object, while the four assignments after
            // it only set properties on this instance.
            NumberFormat = viewModel.NumberFormat;
            EnableIntellisense = viewModel.EnableIntellisense;
            Description = viewModel.Description;
            Comments = viewModel.Comments;
            HideName = viewModel.HideName;
        }

        /// <summary>
        /// Both this method and ClearCalculationChanged delegate to the formula object, which holds
        /// the flag; this wrapper keeps no copy.
        /// </summary>
        public bool CalculationChanged()
        {
            return GetFormulaObject.CalculationChanged();
        }

        public void ClearCalculationChanged()
        {
            GetFormulaObject.ClearCalculationChanged();
        }

        public bool EnableIntellisense { get; set; }

        public NumberFormatBase NumberFormat
        {
            get { return GetFormulaObject.GetNumberFormat(); }
            set { GetFormulaObject.SetNumberFormat(value); }
        }

        public bool IsSignificantFigures
        {
            get { return GetFormulaObject.GetNumberFormat().mUseSignificantFigures; }
            set
            {
                // Read-modify-write: the format is fetched, one field is changed, and the result
                // goes back through SetNumberFormat. This keeps the change in the formula object
                // whether or not GetNumberFormat hands out a copy. Each format property below uses
                // the same pattern.
                var oFormat = GetFormulaObject.GetNumberFormat();
                oFormat.mUseSignificantFigures = value;
                GetFormulaObject.SetNumberFormat(oFormat);

            }
        }

        /// <summary>
        /// Stored as a byte, so the count runs from 0 to 255; no range check is made here.
        /// </summary>
        public byte NumSignificantFigure
        {
            get { return GetFormulaObject.GetNumberFormat().mNumSignificantFigures; }
            set
            {
                var oFormat = GetFormulaObject.GetNumberFormat();
                oFormat.mNumSignificantFigures = value;
                GetFormulaObject.SetNumberFormat(oFormat);
            }
        }

        /// <summary>
        /// IsSignificantFigures, IsDecimalPlaces and IsScientificNotation are separate flags, each
        /// set on its own; nothing here clears one when another is set.
        /// </summary>
        public bool IsDecimalPlaces
        {
            get { return GetFormulaObject.GetNumberFormat().mUseDecimalPlaces; }
            set
            {
                var oFormat = GetFormulaObject.GetNumberFormat();
                oFormat.mUseDecimalPlaces = value;
                GetFormulaObject.SetNumberFormat(oFormat);
            }
        }

        public byte NumDecimalPlaces
        {
            get { return GetFormulaObject.GetNumberFormat().mNumDecimalPlaces; }
            set
            {
                var oFormat = GetFormulaObject.GetNumberFormat();
                oFormat.mNumDecimalPlaces = value;
                GetFormulaObject.SetNumberFormat(oFormat);
            }
        }

        public bool IsScientificNotation
        {
            get { return GetFormulaObject.GetNumberFormat().mUseScientificNotation; }
            set
            {
                var oFormat = GetFormulaObject.GetNumberFormat();
                oFormat.mUseScientificNotation = value;
                GetFormulaObject.SetNumberFormat(oFormat);
            }
        }

        public string Description { get; set; }

        public string Comments { get; set; }

        public bool HideName { get; set; }
    }
}
