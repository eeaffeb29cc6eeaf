/*
 * Wraps a native implicit formula fit function. Its parse error and result validity are answered
 * by casting its pointer to a plain formula fit function and calling the same Module1 functions
 * that FormulaFitFunction uses. Disposal splits into DestroyObject and FinalizeObject like the
 * other fit function wrappers.
 */
using System;
using std;

namespace DocumentModelWrapper
{
    public partial class ImplicitFormulaFitFunction : IDisposable
    {
        private unsafe CurveFitModel.CImplicitFormulaFitFunction* mImplicitFormulaFitFunction;

        /// <summary>
        /// The cast applies no offset to the pointer.
        /// </summary>
        public unsafe uint GetParseError()
        {
            return Module1.GetFormulaFitIndex((CurveFitModel.CFormulaFitFunction*)this.mImplicitFormulaFitFunction);
        }

        public unsafe bool ResultKindIsValid()
        {
            return Module1.IsFormulaFitValid((CurveFitModel.CFormulaFitFunction*)this.mImplicitFormulaFitFunction);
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
