namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;

    using System.ComponentModel.Composition;
    using BelleRo.ImageAnalysis.Core;

    /// <summary>
    /// Transform class to find "blobby" objects via adaptive thresholding from an image.
    /// The Adaptive Threshold energy minimization algorithm is applied to detect objects with
    /// "blobby" morphology.
    /// The algorithm calculates energy scores for connected objects using energy parameters calculated from  local image intensities
    /// Steps:
    /// 1. Apply binary threshold to find objects within a particular intensity range. 
    /// 2. Calculate energy spectrum for the background Alpha, betaOutofRange  and alpha.beta.
    /// 3. Define energy values entropyObject, entropyBackground based on the average energy of border elements of object or background.
    /// 4. Erode to separate connected thresholded elements compute average energies of bounder elements for subsequent erosion stages. 
    /// 5. Determine if a thresholded element is a satellite (associated to an object), or the background.
    /// 6. Grow associated objects and satellites back.
    /// Public reference: Algorithms and Architectures for Image Analysis: Vol. II. Ph.D. Dissertation, 2008. The University of Wisconsin, USA. UMI Order Number: AAI3298493.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AdaptiveThresholdTransform : FindBlobsTransformBase
    {
        /// <summary>
        /// Version handed to the base constructor; it identifies which version of the transform
        /// settings were saved with.
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdaptiveThresholdTransform"/> class.
        /// </summary>
        public AdaptiveThresholdTransform()
            : base("AdvancedProcessing.AdaptiveThreshold", UserStrings.AdaptiveThresholdTransformName, _version)
        {
        }

        /// <summary>
        /// Creates the default <see cref="TransformParameters"/> that represent the input parameters for this function.
        /// </summary>
        /// <returns>
        /// Returns the default parameters.
        /// </returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // All blob style transforms share the parameter layout built in
            // FindBlobsTransformBase; only the name differs.
            return this.CreateDefaultParameterList(UserStrings.AdaptiveThresholdTransformName);
        }

        /// <summary>
        /// Protected, internal method which actually runs the transform.
        /// The source pixels are passed in in <paramref name="sourcePixels" /> and will be of the
        /// dimensions specified in <paramref name="sourceWidth" />, <paramref name="sourceHeight" />, and <paramref name="sourceDepth" />.
        /// Since this is the protected implementation, the caller has already validated the pixel dimensions.
        /// The result is expected to be outputted in the pixels referenced by <paramref name="resultPixels" /> and
        /// they will be of the dimensions specified in <paramref name="resultWidth" />, <paramref name="resultHeight" />
        /// and <paramref name="resultDepth" />.
        /// </summary>
        /// <param name="sourcePixels">source pixels</param>
        /// <param name="sourceWidth">source width</param>
        /// <param name="sourceHeight">source height</param>
        /// <param name="sourceDepth">source depth</param>
        /// <param name="resultPixels">result pixels</param>
        /// <param name="resultWidth">result width</param>
        /// <param name="resultHeight">result height</param>
        /// <param name="resultDepth">result depth</param>
        /// <param name="minWidth">min width</param>
        /// <param name="maxWidth">max width</param>
        /// <param name="localIntensity">local intensity</param>
        /// <returns>
        /// Returns true if success; false otherwise.
        /// </returns>
        [CLSCompliant(false)]
        protected override unsafe bool InvokeTransform(IntPtr sourcePixels, int sourceWidth,
            int sourceHeight, int sourceDepth, IntPtr resultPixels, int resultWidth, int resultHeight,
            int resultDepth, int minWidth, int maxWidth, int localIntensity)
        {
            // minWidth and maxWidth arrive already converted to pixels by the base class, so no
            // calibration is applied here. The IntPtr values are turned into raw pointers for the
            // native library, which writes resultPixels.
            return AdvancedProcessingLibraryManager.SegmentationLibrary.AdaptiveThreshold(
                sourcePixels.ToPointer(), sourceWidth, sourceHeight, sourceDepth, resultPixels.ToPointer(), resultWidth, resultHeight, resultDepth, minWidth, maxWidth, localIntensity);
        }
    }
}
