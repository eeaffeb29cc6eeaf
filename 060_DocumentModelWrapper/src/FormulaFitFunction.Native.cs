namespace DocumentModelWrapper
{
    /// <summary>
    /// Builds and frees the native fit function that checks an explicit function's formulas.
    /// </summary>
    public partial class FormulaFitFunction
    {
        public unsafe FormulaFitFunction(ExplicitFunctionDescriptor descriptor)
        {
            this.mFormulaFitFunction = Module1.NewFormulaFitFunction(descriptor.Formula, descriptor.FunctionDerivativeFormulas);
        }

        ~FormulaFitFunction()
        {
            this.Dispose(false);
        }

        private unsafe void DestroyObject()
        {
            this.FinalizeObject();
        }

        /// <summary>
        /// Frees the native function once; a second call finds the pointer null.
        /// </summary>
        private unsafe void FinalizeObject()
        {
            if (this.mFormulaFitFunction != null)
            {
                Module1.DeleteFormulaFitFunction(this.mFormulaFitFunction);
                this.mFormulaFitFunction = null;
            }
        }
    }
}
