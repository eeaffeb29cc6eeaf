using System.ComponentModel.Composition;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Implements TransformBase Class for image arithmetic transforms"
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AddConstantTransform : ArithmeticTransformBase
    {
        /// <summary>
        /// Initializes a new instance of the AddConstantTransform class.
        /// </summary>
        public AddConstantTransform()
            : base("ImageArithmetic.AddConstant", UserStrings.AddConstantTransformName, 1)
        {
        }

        /// <summary>
        /// Creates the default parameters for this transform
        /// </summary>
        /// <returns>Returns the transform parameters</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // An empty second name gives a single input image, so Run passes null as source B.
            return this.CreateInputParameters(new ConstantOperationsInputParameters(), TransformBase.DefaultSourceImageName, string.Empty, UserStrings.AddConstantTransformName);
        }

        /// <summary>
        /// Run the transform.  This is in addition to the transform specific processing.
        /// </summary>
        /// <param name="parameters">The transform parameters.  They must pass IsValidParameterList.</param>
        /// <param name="sourcePixelsA">Source pixels A.</param>
        /// <param name="sourcePixelsB">Source pixels B.</param>
        /// <param name="resultPixels">The data sink for the result pixels.</param>
        /// <returns>boolean result</returns>
        [System.CLSCompliant(false)]
        protected override bool ProtectedRun(TransformParameters parameters, Pixels sourcePixelsA, Pixels sourcePixelsB, Pixels16 resultPixels)
        {
            // A mismatched parameter type returns false, which Run turns into an exception.
            ConstantOperationsInputParameters constantToAddParametersInput = parameters.InputParameters as ConstantOperationsInputParameters;
            if (constantToAddParametersInput == null)
            {
                return false;
            }

            // The default is 1.0, so an untouched setting adds 1 to every pixel.
            double constant = constantToAddParametersInput.Constant.GetValue();

            // B is passed as null regardless of what Run supplied; only image A and the constant
            // are used.
            return PixelOperations.PerformArithmeticOperation(sourcePixelsA, null, constant, resultPixels, ImageArithmeticOperationType.AddConstant, false);
        }
    }
}
