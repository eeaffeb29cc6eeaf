/*
 * Reads and writes the curve-fit parameter settings of the wrapped graph by passing the parameter
 * index straight to a Module1 graph function. Nothing is stored on the managed side, so each call
 * reflects the current native state.
 */
using System.Runtime.InteropServices;

namespace DocumentModelWrapper
{
    /// <summary>
    /// The per-parameter members of ICurveFitParameterContainer, over the same native graph calls
    /// as the confidence-interval setter.
    /// </summary>
    public partial class GraphSection
    {
        public virtual unsafe string GetParameterInputValueFormula(uint parameterIndex)
        {
            return Module1.GetGraphParameterFormula(this.mModelObject, parameterIndex);
        }

        /// <summary>
        /// This writes the formula that GetParameterInputValueFormula reads back for the same
        /// parameter index.
        /// </summary>
        public virtual unsafe void SetParameterInputValueFormula(uint parameterIndex, string inputValueFormula)
        {
            Module1.SetGraphParameterFormula(this.mModelObject, parameterIndex, inputValueFormula);
        }

        public virtual unsafe string GetFunctionParameterName(uint parameterIndex)
        {
            return Module1.GetGraphParameterName(this.mModelObject, parameterIndex);
        }

        /// <summary>
        /// The flag for the given parameter index comes back from native code marshalled as a
        /// one-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool GetCalculateConfidenceInterval(uint parameterIndex)
        {
            return Module1.IsGraphItemVisible(this.mModelObject, parameterIndex);
        }
    }
}
