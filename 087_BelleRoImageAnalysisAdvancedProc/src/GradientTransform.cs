namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Parameters;

    using System.ComponentModel.Composition;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;

    /// <summary>
    /// Gradient transform.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class GradientTransform : MorphologyTransformBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GradientTransform" /> class.
        /// </summary>
        public GradientTransform()
            : base("AdvancedProcessing.Gradient", UserStrings.GradientTransformName, 1)
        {
        }

        /// <summary>
        /// Creates the default <see cref="TransformParameters" /> for this function.
        /// </summary>
        /// <returns>
        /// Returns the default parameters.
        /// </returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // Gradient uses the size and shape pair from ShapeInputParameters; ProtectedRun
            // rejects any other parameter type.
            return this.CreateInputParameters(
                new ShapeInputParameters(),
                UserStrings.GradientTransformName);
        }

        /// <summary>
        /// Protected, internal method which actually runs the transform.
        /// The pixels are passed in in <paramref name="sourcePixels"/> and will be of the
        /// dimensions specified in <paramref name="sourceWidth"/>, <paramref name="sourceHeight"/>,
        /// and <paramref name="sourceDepth"/>.  Since this is the protected implementation, the
        /// caller has already validated the pixel dimensions.  The result is expected to be outputted
        /// in the pixels referenced by <paramref name="resultPixels"/> and they will be of the dimensions
        /// specified in <paramref name="resultWidth"/>, <paramref name="resultHeight"/>, and <paramref name="resultDepth"/>.
        /// </summary>
        /// <param name="parameters">The input parameters.</param>
        /// <param name="sourcePixels">source pixels</param>
        /// <param name="sourceWidth">source width</param>
        /// <param name="sourceHeight">source height</param>
        /// <param name="sourceDepth">source depth</param>
        /// <param name="resultPixels">result pixels</param>
        /// <param name="resultWidth">result width</param>
        /// <param name="resultHeight">result height</param>
        /// <param name="resultDepth">result depth</param>
        /// <returns>
        /// Returns true if success; false otherwise.
        /// </returns>
        [CLSCompliant(false)]
        protected internal override unsafe bool ProtectedRun(TransformParameters parameters, void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth, void* resultPixels, int resultWidth, int resultHeight, int resultDepth)
        {
            // A parameter set built for a different transform fails this cast and gives null
            // rather than throwing, so the explicit check below is what stops it.
            var shapeInputParameters = parameters.InputParameters as ShapeInputParameters;
            if (shapeInputParameters == null)
            {
                // Thrown rather than returning false, so a mismatched parameter set is reported as
                // a caller error instead of a failed run.
                throw new System.ArgumentException("parameters not valid for this transform");
            }

            // Size is passed to the native library as an integer pixel count with no calibration
            // applied, unlike the blob transforms that convert widths.
            var size = shapeInputParameters.Size.GetValue();
            var shape = shapeInputParameters.ShapeType.GetValue();

            // The native call writes into resultPixels; its boolean result is returned unchanged
            // as the success flag.
            return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.Gradient(
                sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, size, shape);
        }
    }
}
