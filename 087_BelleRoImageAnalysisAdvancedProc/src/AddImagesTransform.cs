using System.ComponentModel.Composition;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Implements TransformBase Class for image arithmetic transforms"
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AddImagesTransform : ArithmeticTransformBase
    {
        /// <summary>
        /// Initializes a new instance of the AddImagesTransform class.
        /// </summary>
        public AddImagesTransform()
            : base("ImageArithmetic.Add", UserStrings.AddImagesTransformName, 1)
        {
        }

        /// <summary>
        /// Creates the default parameters for this transform
        /// </summary>
        /// <returns>Returns the transform parameters</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // Two display names give two input images, which Run requires to be equal in width and
            // height.
            return this.CreateInputParameters(new AddSubtractImagesInputParameters(), UserStrings.AddImagesSourceImageName, UserStrings.AddImagesSourceImage2Name, UserStrings.AddImagesTransformName);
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
            AddSubtractImagesInputParameters addImagesParametersInput = parameters.InputParameters as AddSubtractImagesInputParameters;
            if (addImagesParametersInput == null)
            {
                return false;
            }

            // The default is 0.0, so by default only the two images are summed.
            double constant = addImagesParametersInput.Constant.GetValue();

            // The constant is passed along with both images; its effect is decided inside
            // PerformArithmeticOperation.
            return PixelOperations.PerformArithmeticOperation(sourcePixelsA, sourcePixelsB, constant, resultPixels, ImageArithmeticOperationType.AddImage, false);
        }
    }
}
