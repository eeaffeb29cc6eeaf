/*
 * Adds formula and calculation queries to a formula column wrapper, forwarding most calls to
 * Module1 with the wrapped pointer. The calculator view is the native column pointer itself, and
 * the change and circular flags are read and written as single bytes at fixed offsets from that
 * pointer.
 */
using DocumentModelInterface;

namespace DocumentModelWrapper
{
    public partial class FormulaColumn : FormulaColumnBase, IFormulaColumn, ICalculator
    {
        /// <summary>
        /// Copies only the pointer, so both wrappers then refer to the same native column;
        /// mOwnsModelObject is left as it was.
        /// </summary>
        public unsafe DocumentModelWrapper.FormulaColumn op_Assign(DocumentModelWrapper.FormulaColumn other)
        {
            this.mModelObject = other.mModelObject;
            return this;
        }

        public virtual unsafe bool IsListColumn()
        {
            return Module1.IsFormulaColumnValid(this.mModelObject);
        }

        public virtual unsafe bool IsNumerical()
        {
            return Module1.IsFormulaColumnEmpty(this.mModelObject);
        }

        public virtual unsafe IFormula GetFormula()
        {
            return new NamedFormula(Module1.GetFormulaColumnNamed(this.mModelObject));
        }

        public unsafe uint GetParseError()
        {
            return Module1.GetFormulaColumnIndex(this.mModelObject);
        }

        public unsafe uint GetThreadError()
        {
            return Module1.GetFormulaColumnCount(this.mModelObject);
        }


        /// <summary>
        /// No offset is applied, so the calculator starts at the same address as the column.
        /// </summary>
        public virtual unsafe SampleModel.CCalculator* GetCalculator()
        {
            return (SampleModel.CCalculator*)this.mModelObject;
        }

        /// <summary>
        /// Byte 6 from the start; any nonzero value counts as changed. GraphSection reads the same
        /// relative offsets 6 and 5 from its own calculator address.
        /// </summary>
        public virtual unsafe bool CalculationChanged()
        {
            return *((byte*)this.mModelObject + 6) != 0;
        }

        public virtual unsafe void ClearCalculationChanged()
        {
            *(sbyte*)((byte*)this.mModelObject + 6) = 0;
        }

        /// <summary>
        /// Byte 5 from the start, where nonzero means circular.
        /// </summary>
        public virtual unsafe bool IsCircular()
        {
            return *((byte*)this.mModelObject + 5) != 0;
        }
    }
}
