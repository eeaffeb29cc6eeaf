namespace DocumentModelWrapper
{
    /// <summary>
    /// Builds and frees the native fit function that checks a differential function's formulas.
    /// </summary>
    public partial class DifferentialFormulaFitFunction
    {
        /// <summary>
        /// The function is built with its start x and settings, then each component's formulas
        /// are set by index.
        /// </summary>
        public unsafe DifferentialFormulaFitFunction(DifferentialFunctionDescriptor descriptor)
        {
            this.mDifferentialFormulaFitFunction = Module1.NewDifferentialFormulaFitFunction(descriptor.X0Formula, (uint)descriptor.NumComponents, (uint)descriptor.ReferenceComponentIndex, descriptor.UseStiffIntegration);
            for (uint i = 0; i < descriptor.DifferentialComponentDescriptors.Length; i++)
            {
                DifferentialComponentDescriptor component = descriptor.DifferentialComponentDescriptors[i];
                Module1.SetDifferentialComponentFormulas(this.mDifferentialFormulaFitFunction, i, component.F0Formula, component.dFdXFormula, component.dJdXFormula, component.JFormulas);
            }
        }

        ~DifferentialFormulaFitFunction()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// The name the components are called by, numbered from 1 (for example "F1").
        /// </summary>
        public static string GetComponentBaseName()
        {
            return Module1.GetDifferentialComponentBaseName();
        }

        private unsafe void DestroyObject()
        {
            this.FinalizeObject();
        }

        private unsafe void FinalizeObject()
        {
            if (this.mDifferentialFormulaFitFunction != null)
            {
                Module1.DeleteDifferentialFormulaFitFunction(this.mDifferentialFormulaFitFunction);
                this.mDifferentialFormulaFitFunction = null;
            }
        }
    }
}
