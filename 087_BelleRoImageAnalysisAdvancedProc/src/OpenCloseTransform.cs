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
    /// OpenClose transform.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class OpenCloseTransform : MorphologyTransformBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpenCloseTransform" /> class.
        /// </summary>
        public OpenCloseTransform()
            : base("AdvancedProcessing.OpenClose", UserStrings.OpenCloseTransformName, 1)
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
            // Open-close uses the area parameters plus a sequential flag added by the private
            // OpenCloseInputParameters.
            return this.CreateInputParameters(
                new OpenCloseInputParameters(),
                UserStrings.OpenCloseTransformName);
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
            // A plain AreaTransformParameters, as used by Open and TopHat, fails this cast because
            // the subclass is required.
            var openCloseInputParameters = parameters.InputParameters as OpenCloseInputParameters;
            if (openCloseInputParameters == null)
            {
                // Mismatched parameters throw rather than returning false.
                throw new System.ArgumentException("parameters not valid for this transform");
            }

            // Size, shape and reconstruction come from the AreaTransformParameters base; the
            // sequential flag comes from the subclass.
            var size = openCloseInputParameters.Size.GetValue();
            var shape = openCloseInputParameters.Shape.GetValue();
            // Defaults to true; its meaning is left to the native OpenClose call.
            var openCloseSequential = openCloseInputParameters.Sequential.GetValue();
            var reconstruction = openCloseInputParameters.Reconstruction.GetValue();

            // All four values go straight to the native library with no conversion; its success
            // flag is returned as is.
            return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.OpenClose(
                sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, size, shape, openCloseSequential, reconstruction);
        }

        #region Inner Classes

        /// <summary>
        /// Suppresses the suffix naming rule for this parameter class.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class OpenCloseInputParameters : AreaTransformParameters
        {
            /// <summary>
            /// Storage key for the sequential flag; renaming it breaks loading of saved settings.
            /// </summary>
            private const string _SequentialParameterId = "Sequential";

            public ValueParameter<bool> Sequential { get; private set; }

            public OpenCloseInputParameters() :
                base()
            {
                // The sequential flag defaults to true.
                this.Sequential = ValueParameter<bool>.Create(this, _SequentialParameterId, UserStrings.OpenCloseSequentialParameterName, UserStrings.OpenCloseSequentialParameterDescription, true);
                // Persistent, so the flag is saved with the transform.
                this.Sequential.SetIsPersistent(true);
            }
        }

        #endregion //Inner Classes
    }
}
