/*
 * Divides one image by another by delegating to the shared image-arithmetic routine. ProtectedRun
 * receives two source images and a 16-bit result from its base class. This class only builds the
 * default parameter list and passes the constant and normalize flag through.
 */
using System;
using System.ComponentModel.Composition;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>Divide one image from another.</summary>
    /// <example><code source="..\Documentation\TransformBaseCode.cs" region="ExportDocumentedCustomType"/>
    /// <code source="..\Source\UnitTests\BelleRo.ImageAnalysis.AdvancedProcessing\DivideImagesTransformTests.cs" region="DescriptionExample"/>
    /// </example>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DivideImagesTransform : ArithmeticTransformBase
    {
        public DivideImagesTransform()
            : base("ImageArithmetic.Divide", UserStrings.DivideImagesTransformName, 1)
        {
        }

        /// <summary>Create a set of default parameters.</summary>
        /// <returns>default parameters for transform.</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // The parameter object is MultiplyDivideImagesInputParameters, whose Constant and
            // Normalize values ProtectedRun reads back.
            var result = CreateInputParameters(
                new MultiplyDivideImagesInputParameters(),
                UserStrings.DivideImagesSourceImageName,
                UserStrings.DivideImagesSourceImage2Name,
                UserStrings.DivideImagesTransformName);
            return result;
        }

        [CLSCompliant(false)]
        protected override bool ProtectedRun(
            TransformParameters parameters,
            Pixels sourcePixelsA,
            Pixels sourcePixelsB,
            Pixels16 resultPixels)
        {
            // Returns false instead of throwing when the parameter list is of another type,
            // leaving the result untouched.
            var inputParameters = parameters.InputParameters as MultiplyDivideImagesInputParameters;
            if (inputParameters == null)
            {
                return false;
            }

            // The constant and normalize flag are read on each run and forwarded as they are; how
            // they affect the division is decided by PerformArithmeticOperation.
            var c = inputParameters.Constant.GetValue();
            var normalize = inputParameters.Normalize.GetValue();
            return PixelOperations.PerformArithmeticOperation(
                sourcePixelsA,
                sourcePixelsB,
                c,
                resultPixels,
                ImageArithmeticOperationType.DivideImage,
                normalize);
        }
    }
}
