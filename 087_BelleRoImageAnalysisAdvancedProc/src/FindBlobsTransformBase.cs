namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Transforms;

    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.ImageAnalysis.Core;

    /// <summary>
    /// Transform publishable class to find "blobby" objects.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public abstract class FindBlobsTransformBase : SegmentationOperationsTransformBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FindBlobsTransformBase"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="version">The version.</param>
        protected FindBlobsTransformBase(string id, string displayName, int version)
            : base(id, displayName, version)
        {
        }

        /// <summary>
        /// Creates the default parameter list.
        /// </summary>
        /// <param name="transformName">Name of the transform.</param>
        /// <returns>
        /// Returns the default parameters.
        /// </returns>
        protected virtual TransformParameters CreateDefaultParameterList(string transformName)
        {
            // One named input image and one output mask carrying the transform name; no output
            // images are declared, so the result is a mask.
            return new TransformParameters(
                this.Properties.DisplayName,
                this.UniqueId,
                this.Version,
                new FindBlobsInputParameters(),
                new SingleInputImageName(transformName),
                new InputMaskNames(),
                new OutputImageNames(),
                new SingleOutputMaskName(transformName),
                null);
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
        /// <param name="parameters">The input parameters.</param>
        /// <param name="sourceData">source data</param>
        /// <param name="sourcePixels">source pixels</param>
        /// <param name="sourceWidth">source width</param>
        /// <param name="sourceHeight">source height</param>
        /// <param name="sourceDepth">source depth</param>
        /// <param name="resultPixels">result pixels</param>
        /// <param name="resultWidth">result width</param>
        /// <param name="resultHeight">result height</param>
        /// <param name="resultDepth">result depth</param>
        /// <returns>
        ///   <c>true</c> if the transform were successfully executed; <c>false</c> otherwise.
        /// </returns>
        [CLSCompliant(false)]
        protected override bool ProtectedRun(TransformParameters parameters, IDataSource sourceData, IntPtr sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth, IntPtr resultPixels, int resultWidth, int resultHeight, int resultDepth)
        {
            // Get the input parameters.
            var findBlobsInputParameters = parameters.InputParameters as FindBlobsInputParameters;
            // Only the first input name is used below for calibration lookup.
            var inputNames = parameters.InputImageNames;
            // Both widths are in calibrated units, not pixels, and are converted before reaching
            // the native routine.
            var maxBlobWidth = findBlobsInputParameters.MaxBlobWidth.GetValue();
            var minBlobWidth = findBlobsInputParameters.MinBlobWidth.GetValue();
            // Intensity above background is an integer passed through without conversion.
            var localIntensity = findBlobsInputParameters.IntensityAboveBackground.GetValue();

            // Equal widths are allowed; only a maximum smaller than the minimum is rejected,
            // before any pixel data is read.
            if (maxBlobWidth < minBlobWidth)
            {
                // Throws rather than returning false so an inconsistent range is reported to the
                // caller.
                throw new System.ArgumentException("ApproxMaxWidth input value should be greater than or equal to ApproxMinWidth.");
            }

            // Get source image calibration.
            Pixels sourcePixelData;
            // Pixel data and plane metadata are fetched only to read the calibration of the first
            // input image.
            PlaneMetadata planeMetadata;
            // The first input image name selects the plane whose metadata supplies the
            // calibration.
            sourceData.GetSourcePixelsData(inputNames[0].GetValue(), out sourcePixelData, out planeMetadata);
            // Calibration factors are calibrated units per pixel in x and y.
            double xCalibrationFactor, yCalibrationFactor;
            // Only the x factor is used in the conversion below.
            Calibration.GetCalibration(planeMetadata, out xCalibrationFactor, out yCalibrationFactor);
            // Widths become pixels by dividing by the x factor and truncating toward zero.
            // Example: min 5.0 and max 30 with a factor of 0.65 give 7.69 and 46.15, passed as 7
            // and 46. A width smaller than one pixel becomes 0.
            return this.InvokeTransform(sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, (int)(minBlobWidth / xCalibrationFactor), (int)(maxBlobWidth / xCalibrationFactor), localIntensity);
        }

        /// <summary>
        /// Invokes the segmentation routine of the derived transform.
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
        protected virtual bool InvokeTransform(IntPtr sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth, IntPtr resultPixels, int resultWidth, int resultHeight, int resultDepth, int minWidth, int maxWidth, int localIntensity)
        {
            // Default returns false, so a derived class that does not override this reports
            // failure for every run.
            return false;
        }

        #region Inner classes

        /// <summary>
        /// Find Blobs Input Parameters class
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class FindBlobsInputParameters : InputParametersBase, IFindBlobsTransformParameters, IFindBlobsTransformSizeParameters
        {
            /// <summary>
            /// These identifiers are the storage keys for the three values; renaming any of them
            /// stops saved settings from loading.
            /// </summary>
            private const string _minBlobWidthID = "MinBlobWidth";
            private const string _maxBlobWidthID = "MaxBlobWidth";
            private const string _intensityAboveBackgroundID = "IntensityAboveBackground";

            /// <summary>
            /// Widths are doubles in calibrated units; the base converts them to integer pixels at
            /// run time.
            /// </summary>
            public ValueParameter<double> MinBlobWidth { get; private set; }
            public ValueParameter<double> MaxBlobWidth { get; private set; }
            public ValueParameter<int> IntensityAboveBackground { get; private set; }

            public FindBlobsInputParameters()
                : base()
            {
                // Minimum width defaults to 5.0 and is limited to zero or more; the User facet is
                // set on it.
                this.MinBlobWidth = ValueParameter<double>.Create(this, _minBlobWidthID, UserStrings.FindBlobsMinWidthDisplayName, UserStrings.FindBlobsMinWidthDescription, Facets.DefaultFlags, 5.0, new FixedLimitDouble(0, double.MaxValue));
                // Maximum width defaults to 30 with the same lower bound of zero; the order of min
                // and max is checked only when the transform runs.
                this.MaxBlobWidth = ValueParameter<double>.Create(this, _maxBlobWidthID, UserStrings.FindBlobsMaxWidthDisplayName, UserStrings.FindBlobsMaxWidthDescription, Facets.DefaultFlags, 30, new FixedLimitDouble(0, double.MaxValue));
                // Intensity above background defaults to 500 and is limited to zero or more.
                this.IntensityAboveBackground = ValueParameter<int>.Create(this, _intensityAboveBackgroundID, UserStrings.FindBlobsIntensityAboveBackgroundDisplayName, UserStrings.FindBlobsIntensityAboveBackgroundDescription, Facets.DefaultFlags, 500, new FixedLimitInt(0, int.MaxValue));
            }
        }

        #endregion //Inner classes
    }
}
