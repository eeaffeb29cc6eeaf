namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Parameters;
    using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;

    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// H-Dome transform
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class HDomeTransform : MorphologyTransformBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HDomeTransform" /> class.
        /// </summary>
        public HDomeTransform()
            : base("AdvancedProcessing.HDome", UserStrings.HDomeTransformName, 1)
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
            // H-dome takes a single threshold, supplied by the private HDomeInputParameters
            // defined in this class.
            return this.CreateInputParameters(
                new HDomeInputParameters(),
                UserStrings.HDomeTransformName);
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
            // Only HDomeInputParameters is accepted; an HBasin parameter set, though shaped the
            // same, is a different type and fails this cast.
            var hDomeInputParameters = parameters.InputParameters as HDomeInputParameters;
            if (hDomeInputParameters == null)
            {
                // Mismatched parameters throw instead of producing a result image.
                throw new System.ArgumentException("parameters not valid for this transform");
            }

            // Integer threshold in intensity units, passed through unscaled; the default is 100.
            var threshold = hDomeInputParameters.Threshold.GetValue();

            // The native library fills resultPixels and its boolean success flag is returned
            // directly.
            return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.HDome(
                sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, threshold);
        }

        #region Inner Classes

        /// <summary>
        /// Suppresses the naming rule that would demand a collection style suffix on this parameter
        /// class.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class HDomeInputParameters : InputParametersBase
        {
            /// <summary>
            /// Storage key for the threshold; changing it breaks loading of previously saved
            /// settings.
            /// </summary>
            private const string _ThresholdParameterId = "Threshold";

            public ValueParameter<int> Threshold { get; private set; }

            public HDomeInputParameters() :
                base()
            {
                // Default threshold is 100 and no limit object is given, so any integer is
                // accepted here.
                this.Threshold = ValueParameter<int>.Create(this, _ThresholdParameterId, UserStrings.HDomeThresholdParameterName, UserStrings.HDomeThresholdParameterDescription, 100);
                // Persistent, so the threshold survives saving and reloading of the transform.
                this.Threshold.SetIsPersistent(true);
            }
        }

        #endregion //Inner Classes
    }
}
