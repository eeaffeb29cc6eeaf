namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Parameters;
    using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;

    using System.ComponentModel.Composition;

    /// <summary>
    /// Open transform.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class OpenTransform : MorphologyTransformBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpenTransform" /> class.
        /// </summary>
        public OpenTransform()
            : base("AdvancedProcessing.Open", UserStrings.OpenTransformName, 1)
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
            // Open uses AreaTransformParameters directly, the same type TopHat uses.
            return this.CreateInputParameters(
                new AreaTransformParameters(),
                UserStrings.OpenTransformName);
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
            // Any AreaTransformParameters instance passes, including the OpenClose subclass, whose
            // extra flag is then ignored.
            var openInputParameters = parameters.InputParameters as AreaTransformParameters;
            if (openInputParameters == null)
            {
                // Only a null cast result throws; a valid area parameter set from another
                // transform is accepted.
                throw new System.ArgumentException("parameters not valid for this transform");
            }

            // Size, shape and reconstruction are passed unscaled to the native call.
            var size = openInputParameters.Size.GetValue();
            var shape = openInputParameters.Shape.GetValue();
            var reconstruction = openInputParameters.Reconstruction.GetValue();

            // The native library writes resultPixels; its boolean result is the success flag.
            return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.Open(
                sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, size, shape, reconstruction);
        }
    }
}
