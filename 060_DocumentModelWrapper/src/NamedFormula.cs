/*
 * Exposes a native CNamedFormula through the calculator and formula interfaces. It reads and
 * writes single bytes of the native object directly and fetches the number format through Module1.
 */
using System;
using System.Runtime.InteropServices;
using DocumentModelInterface;
using SampleModel;

namespace DocumentModelWrapper
{
    public partial class NamedFormula : NamedFormulaBase, ICalculator, DocumentModelInterface.IFormula
    {
        public unsafe NamedFormula(SampleModel.CNamedFormula* inModelObject) : base(inModelObject)
        {
        }
        public virtual unsafe DocumentModelInterface.NumberFormatBase GetNumberFormat()
        {
            // Each call builds a new managed NumberFormat that copies the native bytes, so later
            // native changes are not seen by it.
            return new DocumentModelWrapper.NumberFormat(Module1.GetNamedFormulaFormat(mModelObject));
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetResult()
        {
            return *((Byte*)mModelObject + 84) != 0;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool CalculationChanged()
        {
            return *((Byte*)mModelObject + 6) != 0;
        }
        public virtual unsafe void ClearCalculationChanged()
        {
            *((SByte*)mModelObject + 6) = 0;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsCircular()
        {
            return *((Byte*)mModelObject + 5) != 0;
        }
        public virtual unsafe CCalculator* GetCalculator()
        {
            // Reinterprets the same address as a CCalculator, with no offset adjustment.
            return (CCalculator*)mModelObject;
        }
    }
}
