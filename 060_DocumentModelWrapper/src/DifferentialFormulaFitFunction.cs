/*
 * Wraps a native differential formula fit function behind managed methods that each forward one
 * pointer to a Module1 query and return its result unchanged. Two methods query the function as a
 * whole. The rest first fetch one component with Module1.GetDifferentialFitComponent using the
 * caller's componentIndex and then query that component, and the two J methods also pass a second
 * index j. Nothing is cached, so every call fetches the component again and reflects the native
 * state at that moment. Disposal splits explicit disposal from finalization.
 */
using System;
using std;

namespace DocumentModelWrapper
{
    public partial class DifferentialFormulaFitFunction : IDisposable
    {
        /// <summary>
        /// Native function this wrapper reads; every query passes it to Module1, so it must stay
        /// valid for as long as any method is called.
        /// </summary>
        private unsafe CurveFitModel.CDifferentialFormulaFitFunction* mDifferentialFormulaFitFunction;

        public unsafe uint GetInitialXParseError()
        {
            return Module1.GetDifferentialFitCount(this.mDifferentialFormulaFitFunction);
        }

        public unsafe bool InitialXResultKindIsValid()
        {
            return Module1.IsDifferentialFitValid(this.mDifferentialFormulaFitFunction);
        }

        /// <summary>
        /// componentIndex is passed straight through with no range check here, so any bound is
        /// enforced, if at all, by Module1.GetDifferentialFitComponent.
        /// </summary>
        public unsafe uint GetInitialValueParseError(uint componentIndex)
        {
            return Module1.GetDifferentialComponentSize(Module1.GetDifferentialFitComponent(this.mDifferentialFormulaFitFunction, componentIndex));
        }

        public unsafe bool InitialValueResultKindIsValid(uint componentIndex)
        {
            return Module1.HasDifferentialComponent(Module1.GetDifferentialFitComponent(this.mDifferentialFormulaFitFunction, componentIndex));
        }

        public unsafe uint GetDerivativeParseError(uint componentIndex)
        {
            return Module1.GetDifferentialComponentIndex(Module1.GetDifferentialFitComponent(this.mDifferentialFormulaFitFunction, componentIndex));
        }

        public unsafe bool DerivativeResultKindIsValid(uint componentIndex)
        {
            return Module1.IsDifferentialComponentSet(Module1.GetDifferentialFitComponent(this.mDifferentialFormulaFitFunction, componentIndex));
        }

        /// <summary>
        /// j selects an entry within the fetched component and, like componentIndex, is forwarded
        /// unchecked.
        /// </summary>
        public unsafe uint GetJParseError(uint componentIndex, uint j)
        {
            return Module1.GetDifferentialComponentAt(Module1.GetDifferentialFitComponent(this.mDifferentialFormulaFitFunction, componentIndex), j);
        }

        public unsafe bool JResultKindIsValid(uint componentIndex, uint j)
        {
            return Module1.HasDifferentialComponentAt(Module1.GetDifferentialFitComponent(this.mDifferentialFormulaFitFunction, componentIndex), j);
        }

        public unsafe uint GetdJdxParseError(uint componentIndex)
        {
            return Module1.GetDifferentialComponentCount(Module1.GetDifferentialFitComponent(this.mDifferentialFormulaFitFunction, componentIndex));
        }

        public unsafe bool dJdxResultKindIsValid(uint componentIndex)
        {
            return Module1.IsDifferentialComponentValid(Module1.GetDifferentialFitComponent(this.mDifferentialFormulaFitFunction, componentIndex));
        }

        /// <summary>
        /// disposing is true only when called from Dispose(), which leads to DestroyObject; the
        /// false path, used for finalization, leads to FinalizeObject instead.
        /// </summary>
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
            // After explicit disposal the finalizer is suppressed, so the runtime does not also
            // run the finalization path for this object.
            GC.SuppressFinalize(this);
        }
    }
}
