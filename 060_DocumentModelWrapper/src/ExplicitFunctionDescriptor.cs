using System;

namespace DocumentModelWrapper
{
    /// <summary>
    /// A user-defined explicit curve-fit function: its formula plus one derivative formula for
    /// each fit parameter.
    /// </summary>
    public class ExplicitFunctionDescriptor : FunctionDescriptor
    {
        /// <summary>
        /// The number of fit parameters an explicit function may use (A to E).
        /// </summary>
        public const int cNumParameters = 5;

        public ExplicitFunctionDescriptor(string name) : base(name)
        {
            FunctionDerivativeFormulas = new string[cNumParameters];
            for (int i = 0; i < cNumParameters; i++)
            {
                FunctionDerivativeFormulas[i] = string.Empty;
            }
        }

        public ExplicitFunctionDescriptor(string name, ExplicitFunctionDescriptor other) : base(name, other)
        {
            FunctionDerivativeFormulas = (string[])other.FunctionDerivativeFormulas.Clone();
        }

        /// <summary>
        /// The derivative of the function by each parameter, indexed by parameter.
        /// </summary>
        public string[] FunctionDerivativeFormulas { get; set; }
    }
}
