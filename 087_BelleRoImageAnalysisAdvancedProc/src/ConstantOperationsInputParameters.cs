using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Parameters for ConstatsOperations transforms
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    internal class ConstantOperationsInputParameters : InputParametersBase
    {
        /// <summary>
        /// Add Image Constant Parameter Name
        /// </summary>
        private const string ConstantParameterId = "Constant";

        /// <summary>
        /// Initializes a new instance of the ConstantOperationsInputParameters class.
        /// </summary>
        public ConstantOperationsInputParameters()
        {
            // Default 1.0; the id "Constant" is the key under which the value is persisted.
            this.Constant = ValueParameter<double>.Create(this, ConstantParameterId, UserStrings.ArithmeticConstantParameterName, UserStrings.ArithmeticConstantParameterDescription, 1.0d);
            this.Constant.SetIsPersistent(true);
        }

        /// <summary>
        /// Gets the constant value
        /// </summary>
        public ValueParameter<double> Constant
        {
            get;
            private set;
        }
    }
}
