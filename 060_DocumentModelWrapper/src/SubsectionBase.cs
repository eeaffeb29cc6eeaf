/*
 * Treats the wrapped plate section pointer as a CSubsection and answers each query by passing it
 * to a Module1 function. The native result is returned unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using SampleModel;

namespace DocumentModelWrapper
{
    public partial class SubsectionBase : NamedPlateSection, IReferable
    {
        public unsafe SubsectionBase(SampleModel.CPlateSection* inModelObject) : base(inModelObject)
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe Boolean CheckFormulaResultKind(int valueKind)
        {
            // The int is cast to ValueKind with no range check, so callers must pass a valid
            // ValueKind value.
            return Module1.HasValueKind((CSubsection*)mModelObject, (ValueKind)valueKind);
        }

        public virtual unsafe int GetNumberOfErrors()
        {
            // Returns the native subsection error count.
            return Module1.GetSubsectionErrorCount((CSubsection*)mModelObject);
        }

        public virtual unsafe int GetNumTokens()
        {
            // Returns the native subsection count, which GetNumTokens reports as its token
            // count.
            return Module1.GetSubsectionCount((CSubsection*)mModelObject);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe Boolean EvaluateFormulas()
        {
            // Only reports Module1.IsSubsectionValid for the subsection; this method calculates
            // nothing itself.
            return Module1.IsSubsectionValid((CSubsection*)mModelObject);
        }
        private static Collection<DocumentModelWrapper.SMPOperator> sStaticOperators = null;
    }
}
