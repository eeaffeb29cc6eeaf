using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Represents the class object for the Autobinary transform function (uses an image).
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class AutoBlobsSegmentationTransform : SegmentationOperationsTransformBase
    {
        /// <summary>
        /// Version number passed to the base class with the id, so it identifies this parameter
        /// layout alongside the transform id.
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// A simple constructor that initializes the object with the given data.
        /// </summary>
        public AutoBlobsSegmentationTransform() 
            : base("AdvancedProcessing.AutoFindBlobs", UserStrings.AutoBlobsSegmentationTransformName, _version)
        {
        }

        #region Functions

        /// <summary>
        ///  Creates a transform parameter.
        /// </summary>
        public override TransformParameters CreateDefaultParameterList()
        {
            // We add an inputImage 
            // And the inputParameters for the autobinary transform calculation respectively.
            var result = new TransformParameters(Properties.DisplayName, UniqueId, Version,
                new AutoFindBlobsInputParameters(),
                new SingleInputImageName(UserStrings.AutoBlobsSegmentationTransformName),
                new InputMaskNames(), 
                new OutputImageNames(),
                new SingleOutputMaskName(UserStrings.AutoBlobsSegmentationTransformName), null);
            
            // One input image and one output mask, matching the single names Run reads, with no
            // input masks and no output images.
            return result;
        }

        /// <summary>
        /// Runs the transform.
        /// </summary>
        /// <param name="parameters">The input parameters.</param>
        /// <param name="sourceData">The source data to be read and written by the transform, for internal use only.</param>
        /// <param name="sourcePixels">The input pixel data to be used by the transform.</param>
        /// <param name="sourceWidth">The width of the input pixel data to be used by the transform.</param>
        /// <param name="sourceHeight">The height of the input pixel data to be used by the transform.</param>
        /// <param name="sourceDepth">The bit depth of the input pixel data to be used by the transform.</param>
        /// <param name="resultPixels">The output pixel data.</param>
        /// <param name="resultWidth">The width of the output pixel data.</param>
        /// <param name="resultHeight">The height of the output pixel data.</param>
        /// <param name="resultDepth">The bit depth of the output pixel data.</param>
        /// <returns>True if successful, false otherwise.</returns>
        [CLSCompliant(false)]
        protected override unsafe bool ProtectedRun(TransformParameters parameters, IDataSource sourceData,
            IntPtr sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth, 
            IntPtr resultPixels, int resultWidth, int resultHeight, int resultDepth)
        {
            // Do an extra check to ensure that the inputs are correct ... there is a chance that the user might enter invalid inputs ...
            var autoFindBlobsInputParameters = parameters.InputParameters as AutoFindBlobsInputParameters;
            // The source plane is read again by name only to get its calibration; the pixels
            // passed in are used for the segmentation itself.
            var inputImageNames = parameters.InputImageNames;

            double maxBlobWidth = autoFindBlobsInputParameters.MaxBlobWidth.GetValue();
            double minBlobWidth = autoFindBlobsInputParameters.MinBlobWidth.GetValue();
            bool isAutoCalculated = autoFindBlobsInputParameters.IsAutoCalculated.GetValue();
            bool applyCorrection = autoFindBlobsInputParameters.ApplyShadingCorrection.GetValue();

            // Equal widths are allowed; only a reversed range is rejected.
            if (maxBlobWidth < minBlobWidth)
            {
                throw new ArgumentException("ApproxMaxWidth input value should be greater than or equal to ApproxMinWidth.");
            }

            Pixels sourcePlane;
            PlaneMetadata sourcePlaneMetadata;
            sourceData.GetSourcePixelsData(inputImageNames[0].GetValue(), out sourcePlane, out sourcePlaneMetadata);

            double sourceCalibrationX, sourceCalibrationY;
            // Widths are entered in calibrated units and converted to pixels with the X
            // calibration only, then truncated. For example, 5 units at 0.5 per pixel gives 10
            // pixels.
            Calibration.GetCalibration(sourcePlaneMetadata, out sourceCalibrationX, out sourceCalibrationY);

            return AdvancedProcessingLibraryManager.SegmentationLibrary.AutoBlobSegmentation(
                sourcePixels.ToPointer(), sourceWidth, sourceHeight, sourceDepth,
                resultPixels.ToPointer(), resultWidth, resultHeight, resultDepth, 
                isAutoCalculated, applyCorrection,(int)(minBlobWidth / sourceCalibrationX), (int)(maxBlobWidth / sourceCalibrationX));
        }
        #endregion // Functions

        #region Input Parameters

        /// <summary>
        /// Represents the class object for auto binary input parameters.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class AutoFindBlobsInputParameters : InputParametersBase, IFindBlobsTransformSizeParameters
        {
            /// <summary>
            /// Indicates whether to use Auto Calculation feature
            /// </summary>
            public ValueParameter<bool> IsAutoCalculated { get; private set; }

            /// <summary>
            /// The minimum width of the blob
            /// </summary>
            public ValueParameter<double> MinBlobWidth { get; private set; }

            /// <summary>
            /// The maxmium width of the blob
            /// </summary>
            public ValueParameter<double> MaxBlobWidth { get; private set; }

            /// <summary>
            /// Indicates whether to apply shading correction
            /// </summary>
            public ValueParameter<bool> ApplyShadingCorrection { get; private set; }

            private const string _autoCalculationID = "autoCalculation";
            private const string _shadingCorrectionID = "shadingCorrection";
            private const string _minBlobWidthID = "MinBlobWidth";
            private const string _maxBlobWidthID = "MaxBlobWidth";

            /// <summary>
            /// A simple constructor that initializes the object with the given data.
            /// </summary>
            public AutoFindBlobsInputParameters()
            {
                // Defaults to on, which locks the width and shading settings through the handler
                // below.
                IsAutoCalculated = ValueParameter<bool>.Create(
                    this,
                    _autoCalculationID,
                    UserStrings.BlobsSegmentationAutoCalculationDisplayName,
                    UserStrings.BlobsSegmentationAutoCalculationDescription,
                    Facets.Persistent | Facets.DefaultFlags,
                    true);

                // Zero is allowed as the lower limit, which becomes 0 pixels after conversion.
                MinBlobWidth = ValueParameter<double>.Create(
                    this, 
                    _minBlobWidthID,
                    UserStrings.FindBlobsMinWidthDisplayName,
                    UserStrings.FindBlobsMinWidthDescription, 
                    Facets.Persistent | Facets.DefaultFlags, 
                    5, 
                    new FixedLimitDouble(0, Double.MaxValue));

                // Default 30 keeps the default range from 5 to 30 in order.
                MaxBlobWidth = ValueParameter<double>.Create(
                    this, 
                    _maxBlobWidthID, 
                    UserStrings.FindBlobsMaxWidthDisplayName,
                    UserStrings.FindBlobsMaxWidthDescription, 
                    Facets.Persistent | Facets.DefaultFlags, 
                    30, 
                    new FixedLimitDouble(0, Double.MaxValue));

                ApplyShadingCorrection = ValueParameter<bool>.Create(
                    this,
                    _shadingCorrectionID,
                    UserStrings.BlobsSegmentationApplyShadingCorrectionDisplayName,
                    UserStrings.BlobsSegmentationApplyShadingCorrectionDescription,
                    Facets.Persistent | Facets.DefaultFlags,
                    true);

                // The handler is also called once directly, so the modifiable states match the
                // default before any change is made.
                IsAutoCalculated.ValuePropertyChanged += _HandleAutoCalculationValueChanged;
                _HandleAutoCalculationValueChanged(null, null);
            }

            void _HandleAutoCalculationValueChanged(object sender, ValuePropertyChangedEventArgs e)
            {
                // When automatic calculation is on, the user cannot edit the widths or the shading
                // correction; they are still read and passed to the native routine.
                MinBlobWidth.SetIsModifiable(!IsAutoCalculated.GetValue());
                MaxBlobWidth.SetIsModifiable(!IsAutoCalculated.GetValue());
                ApplyShadingCorrection.SetIsModifiable(!IsAutoCalculated.GetValue());
            }
        }
        #endregion // inputParameters
    }
}
