namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Parameters;
    using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;

    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// H-Basin transform
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class HBasinTransform : MorphologyTransformBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HBasinTransform" /> class.
        /// </summary>
        public HBasinTransform()
            : base("AdvancedProcessing.HBasin", UserStrings.HBasinTransformName, 1)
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
            // H-basin takes a single threshold, supplied by the private HBasinInputParameters
            // defined in this class.
            return this.CreateInputParameters(
                new HBasinInputParameters(),
                UserStrings.HBasinTransformName);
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
            // Only HBasinInputParameters is accepted; a parameter set from another transform,
            // including HDome with the same threshold shape, fails this cast.
            var hBasinInputParameters = parameters.InputParameters as HBasinInputParameters;
            if (hBasinInputParameters == null)
            {
                // Mismatched parameters throw instead of producing a result image.
                throw new System.ArgumentException("parameters not valid for this transform");
            }

            // The threshold goes to the native call as an integer in intensity units with no
            // scaling; the default is 100.
            var threshold = hBasinInputParameters.Threshold.GetValue();

            // Result pixels are written by the native library, and its success flag is passed back
            // unchanged.
            return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.HBasin(
                sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, threshold);
        }

        #region Inner Classes

        /// <summary>
        /// The class derives from a parameter base whose type name suffix analysis rule would
        /// otherwise flag this name.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class HBasinInputParameters : InputParametersBase
        {
            /// <summary>
            /// This identifier is the key under which the threshold is stored; renaming it would
            /// stop saved values from loading back.
            /// </summary>
            private const string _ThresholdParameterId = "Threshold";

            public ValueParameter<int> Threshold { get; private set; }

            public HBasinInputParameters() :
                base()
            {
                // Default threshold is 100, with no limit object supplied, so no range is enforced
                // here.
                this.Threshold = ValueParameter<int>.Create(this, _ThresholdParameterId, UserStrings.HBasinThresholdParameterName, UserStrings.HBasinThresholdParameterDescription, 100);
                // Marked persistent so the chosen threshold is saved with the transform's
                // settings.
                this.Threshold.SetIsPersistent(true);
            }
        }

        #endregion //Inner Classes
    }
}
