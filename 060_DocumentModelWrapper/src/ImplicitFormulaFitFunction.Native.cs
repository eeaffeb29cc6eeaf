/*
 * Creates a native fit function from an implicit function's formula and frees it when this wrapper
 * is finalized. The constructor is the only place the native pointer is set, and FinalizeObject is
 * the only place it is released.
 */
namespace DocumentModelWrapper
{
    /// <summary>
    /// Builds and frees the native fit function that checks an implicit function's formula.
    /// </summary>
    public partial class ImplicitFormulaFitFunction
    {
        public unsafe ImplicitFormulaFitFunction(FunctionDescriptor descriptor)
        {
            // A null descriptor throws NullReferenceException here, before any native object
            // exists.
            this.mImplicitFormulaFitFunction = Module1.NewImplicitFormulaFitFunction(descriptor.Formula);
        }

        ~ImplicitFormulaFitFunction()
        {
            this.Dispose(false);
        }

        private unsafe void DestroyObject()
        {
            this.FinalizeObject();
        }

        private unsafe void FinalizeObject()
        {
            if (this.mImplicitFormulaFitFunction != null)
            {
                Module1.DeleteImplicitFormulaFitFunction(this.mImplicitFormulaFitFunction);
                // Clearing the pointer makes any later call do nothing, so the native function is
                // freed at most once.
                this.mImplicitFormulaFitFunction = null;
            }
        }
    }
}
