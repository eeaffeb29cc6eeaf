namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;

    using System.ComponentModel.Composition;
    using BelleRo.ImageAnalysis.Core;

    /// <summary>
    /// Transform class to find "round" objects from an image.
    /// The intensity of each pixel in an image is compared against a small minimum intensity threshold
    /// at that pixel position and a background threshold intensity determined from other pixels
    /// around the given pixel. A binary image is formed with objects of interest having minimum absolute
    /// intensity and minimum intensity compared to it's background.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FindRoundObjectsTransform : FindBlobsTransformBase
    {
        /// <summary>
        /// Version handed to the base constructor for this transform's saved settings.
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="FindRoundObjectsTransform"/> class.
        /// </summary>
        public FindRoundObjectsTransform()
            : base("AdvancedProcessing.FindRoundObjects", UserStrings.FindRoundObjectsTransformName, _version)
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
            // Uses the shared blob parameter layout from the base, named for this transform.
            return this.CreateDefaultParameterList(UserStrings.FindRoundObjectsTransformName);
        }

        /// <summary>
        /// Protected, internal method which actually runs the transform.
        /// The source pixels are passed in in <paramref name="sourcePixels"/> and will be of the
        /// dimensions specified in <paramref name="sourceWidth"/>, <paramref name="sourceHeight"/>, and <paramref name="sourceDepth"/>.
        /// Since this is the protected implementation, the caller has already validated the pixel dimensions.
        /// The result is expected to be outputted in the pixels referenced by <paramref name="resultPixels"/>
        /// and they will be of the dimensions specified in <paramref name="resultWidth"/>, <paramref name="resultHeight"/>
        /// and <paramref name="resultDepth"/>.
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
            // Widths arrive as pixel counts from the base conversion; pointers are unwrapped for
            // the native call, whose result is returned directly.
            return AdvancedProcessingLibraryManager.SegmentationLibrary.RoundObjectSegmentation(
                sourcePixels.ToPointer(), sourceWidth, sourceHeight, sourceDepth, resultPixels.ToPointer(), resultWidth, resultHeight, resultDepth, minWidth, maxWidth, localIntensity);
        }
    }
}
