using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Parameters for Add Image transform
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    internal class AddSubtractImagesInputParameters : InputParametersBase
    {
        /// <summary>
        /// Add Image Constant Parameter Name
        /// </summary>
        private const string ConstantParameterId = "Constant";

        /// <summary>
        /// Initializes a new instance of the AddSubtractImagesInputParameters class.
        /// </summary>
        public AddSubtractImagesInputParameters()
        {
            // Default 0.0, unlike the 1.0 used for constant-only operations.
            this.Constant = ValueParameter<double>.Create(this, ConstantParameterId, UserStrings.ArithmeticConstantParameterName, UserStrings.ArithmeticConstantParameterDescription, 0.0d);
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

    /// <summary>
    /// Parameters for Multiply/Divide Image transformS
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    internal class MultiplyDivideImagesInputParameters : InputParametersBase
    {
        /// <summary>
        /// Add To Image Constant Parameter Name
        /// </summary>
        private const string ConstantParameterId = "Constant";

        /// <summary>
        /// Normalize Parameter Id
        /// </summary>
        private const string NormalizeParameterId = "Normalize";

        /// <summary>
        /// Initializes a new instance of the MultiplyDivideImagesInputParameters class.
        /// </summary>
        public MultiplyDivideImagesInputParameters()
        {
            // Default 1.0, which leaves the result unscaled.
            this.Constant = ValueParameter<double>.Create(this, ConstantParameterId, UserStrings.MultiplierConstantParameterName, UserStrings.MultiplierConstantParameterDescription, 1.0d);
            this.Constant.SetIsPersistent(true);

            // Normalization is off unless the user enables it.
            this.Normalize = ValueParameter<bool>.Create(this, NormalizeParameterId, UserStrings.NormalizeParameterName, UserStrings.NormalizeParameterDescription, false);
            this.Normalize.SetIsPersistent(true);
        }

        /// <summary>
        /// Gets the constant value
        /// </summary>
        public ValueParameter<double> Constant
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the normalize parameter
        /// </summary>
        public ValueParameter<bool> Normalize
        {
            get;
            private set;
        }
    }
}
