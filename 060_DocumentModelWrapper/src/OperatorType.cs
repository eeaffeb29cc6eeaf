using System.Linq;

namespace DocumentModelWrapper
{
    // Token types are the different types that can be entered into a formula
    public enum OperatorType
    {
        /// <summary>
        /// Operators say where a formula value comes from.
        /// </summary>
        MethodOp,    // A parameter used in the method
        ReferenceOp, // A value from the reference protocol, if opened
        FormulaOp    // A sub-formula
    }
}
