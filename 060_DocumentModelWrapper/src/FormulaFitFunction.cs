/*
 * Wraps a native formula fit function, forwarding a parse error code, a result validity check and
 * per-parameter queries to Module1. The per-parameter calls pass parameterIndex unchecked, and
 * ReferencesParameter views the same pointer as a function of parameters before querying it.
 * Explicit disposal goes to DestroyObject and finalization to FinalizeObject, as in the other fit
 * function wrappers.
 */
using System;
using std;

namespace DocumentModelWrapper
{
    public partial class FormulaFitFunction : IDisposable
    {
        private unsafe CurveFitModel.CFormulaFitFunction* mFormulaFitFunction;

        public unsafe uint GetParseError()
        {
            return Module1.GetFormulaFitIndex(this.mFormulaFitFunction);
        }

        public unsafe bool ResultKindIsValid()
        {
            return Module1.IsFormulaFitValid(this.mFormulaFitFunction);
        }

        public unsafe uint GetDerivativeParseError(uint parameterIndex)
        {
            return Module1.GetFormulaFitCount(this.mFormulaFitFunction, parameterIndex);
        }

        public unsafe bool DerivativeResultKindIsValid(uint parameterIndex)
        {
            return Module1.HasFormulaFitAt(this.mFormulaFitFunction, parameterIndex);
        }

        /// <summary>
        /// The pointer cast applies no offset, so Module1.IsFunctionParameterSet receives the fit
        /// function's own address.
        /// </summary>
        public unsafe bool ReferencesParameter(uint parameterIndex)
        {
            return Module1.IsFunctionParameterSet((CurveFitModel.CFunctionOfParameters*)this.mFormulaFitFunction, parameterIndex);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DestroyObject();
                return;
            }
            this.FinalizeObject();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
