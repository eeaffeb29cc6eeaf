/*
 * Adds calculator queries to a named model object by reinterpreting the inherited cuvette-set
 * pointer as a native subsection. It then forwards result-kind checks, error and token counts, and
 * formula evaluation to Module1.
 */
using System;
using System.Runtime.InteropServices;

namespace DocumentModelWrapper
{
    public unsafe partial class FormulaEnabledObject : NamedModelObject, IReferable
    {
        public FormulaEnabledObject(SampleModel.CCuvetteSetSection* inModelObject) : base(inModelObject)
        {
        }

        #region Calculator

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean CheckFormulaResultKind(int valueKind)
        {
            // The int is cast directly to ValueKind with no range check, so any integer value
            // reaches the native call.
            return Module1.HasValueKind((SampleModel.CSubsection*)mModelObject, (ValueKind)valueKind);
        }

        // Number of calculator errors
        public virtual int GetNumberOfErrors()
        {
            return Module1.GetSubsectionErrorCount((SampleModel.CSubsection*)mModelObject);
        }

        public virtual int GetNumTokens()
        {
            return Module1.GetSubsectionCount((SampleModel.CSubsection*)mModelObject);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool EvaluateFormulas()
        {
            // Returns the native validity result as the evaluation outcome.
            return Module1.IsSubsectionValid((SampleModel.CSubsection*)mModelObject);
        }

        private static System.Collections.ObjectModel.Collection<DocumentModelWrapper.SMPOperator> sStaticOperators = null;
        #endregion
    }
}
