namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Parameters;

    using System.ComponentModel.Composition;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;

    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// TopHat transform.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class TopHatTransform : MorphologyTransformBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TopHatTransform" /> class.
        /// </summary>
        public TopHatTransform()
            : base("AdvancedProcessing.TopHat", UserStrings.TopHatTransformName, 1)
        {
        }

        /// <summary>
        /// Creates the default <see cref="TransformParameters" />  for this function.
        /// </summary>
        /// <returns>
        /// Returns the default parameters.
        /// </returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // TopHat shares AreaTransformParameters with Open, so both offer the same size, shape
            // and reconstruction choices.
            return this.CreateInputParameters(
                new AreaTransformParameters(),
                UserStrings.TopHatTransformName);
        }

        /// <summary>
        /// Protected, internal method which actually runs the transform.
        /// The pixels are passed in in <paramref name="sourcePixels" /> and will be of the
        /// dimensions specified in <paramref name="sourceWidth" />, <paramref name="sourceHeight" />,
        /// and <paramref name="sourceDepth" />.  Since this is the protected implementation, the
        /// caller has already validated the pixel dimensions.  The result is expected to be outputted
        /// in the pixels referenced by <paramref name="resultPixels" /> and they will be of the dimensions
        /// specified in <paramref name="resultWidth" />, <paramref name="resultHeight" />, and <paramref name="resultDepth" />.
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
            // Any AreaTransformParameters instance passes this cast, including the OpenClose
            // subclass.
            var openInputParameters = parameters.InputParameters as AreaTransformParameters;
            if (openInputParameters == null)
            {
                // Only a parameter set of an unrelated type throws here.
                throw new System.ArgumentException("parameters not valid for this transform");
            }

            // Size, shape and reconstruction are passed to the native call unscaled.
            var size = openInputParameters.Size.GetValue();
            var shape = openInputParameters.Shape.GetValue();
            var reconstruction = openInputParameters.Reconstruction.GetValue();

            // The native library fills resultPixels and returns the success flag passed back here.
            return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.TopHat(
                sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, size, shape, reconstruction);
        }
    }
}
