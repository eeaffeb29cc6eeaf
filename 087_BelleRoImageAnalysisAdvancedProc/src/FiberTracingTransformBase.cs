/*
 * Runs fiber tracing on one image and publishes its results. Run reads the single source image as
 * 16-bit pixels with its metadata. It collects all FiberTracingInputParameters values and converts
 * every length-type setting from calibrated to uncalibrated distance. It then calls
 * ApplicationModules.FiberTracing with the source image, a tracing map and a result map of the
 * same size. On success it converts columns 3, 6 and 8 to 11 of each result row back to calibrated
 * distance in place, adds the rows as cell data, and passes both maps to the subclass.
 * FeatureColorMapping shares a static table of seven colours with subclasses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.FiberTracing;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Licensing;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    public abstract class FiberTracingTransformBase : TransformBase
    {
        #region Constructors ( 1 )
        protected FiberTracingTransformBase(string uniqueId, int version)
            : base(uniqueId, version)
        {
        }
        #endregion
        ///////////////////////////////////////////////////////////////////////////////////
        #region Properties ( 1 )
        public override bool IsLicensed
        {
            // Licensed only while the fiber measurement feature is enabled, checked on every read.
            get { return License.IsFeatureEnabled("Fiber Measurement Application Module"); }
        }
        #endregion
        ///////////////////////////////////////////////////////////////////////////////////
        #region Methods ( 1 )

        // Public Methods ( 1 )
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);

            // Retrieve the right input parameters, but avoid a direct compile-time dependency except on the base class
            var transformParams = parameters.InputParameters as FiberTracingInputParameters;
            if (transformParams == null)
                throw new ArgumentException("Transform parameters not valid for this transform");
            // And explicitly check for the input image names we expect
            var inputNames = parameters.InputImageNames as SingleInputImageName;
            // Fiber tracing accepts only a single source image, so multi-image name sets are
            // rejected here.
            if (inputNames == null)
                throw new ArgumentException("parameters do not match transform");

            Pixels16 srcImage;
            PlaneMetadata metadata;
            ObtainSourceDataAs16Bit(sourceData, inputNames.SourceImage.GetValue(), out srcImage, out metadata);

            // Create the result map
            var resultMap = new Pixels16(srcImage.Width, srcImage.Height);
            
            // Obtain parameter values
            IlluminationType illuminationType = transformParams.IlluminationTypeUsed.EnumValue;
            AlgorithmType algorithmType = transformParams.AlgorithmTypeUsed.EnumValue;

            // These widths are read directly as values instead of through
            // ApproximateMinimumWidthInPixels; the conversion to pixels happens in the options
            // below.
            double minFiberWidth = transformParams.FiberFeature.ApproximateMinimumWidth.GetValue();
            double maxFiberWidth = transformParams.FiberFeature.ApproximateMaximumWidth.GetValue();
            int fiberIntensity = transformParams.FiberFeature.Intensity.GetValue();

            double minimumFiberLength = transformParams.MinimumFiberLength.GetValue();
            double fiberDetectionSenstivity = transformParams.FiberDetectionSensitivity.GetValue();
            
            IntersectionType intersectionType = transformParams.FiberIntersectionType.EnumValue;
            int maximumBendingDegree = transformParams.MaximumBendingDegree.GetValue();

            // Inverted because the parameter records that a custom gap was chosen. For example, a
            // checked box gives false here, and the native code then uses processGapFillWidth.
            bool useDefaultConnection = !transformParams.IsSpanningGapSpecified.GetValue();
            double processGapFillWidth = transformParams.MaximumSpanningGap.GetValue();
            
            // The two widths, the minimum length and the gap are all converted with the same
            // metadata, so they share one calibration.
            var options = new Parameters
                              {
                                  illuminationType = illuminationType,
                                  algorithmType = algorithmType,
                                  fiberApproximateMinimumWidth = Calibration.ConvertToUncalibratedDistance(metadata, minFiberWidth),
                                  fiberApproximateMaximumWidth = Calibration.ConvertToUncalibratedDistance(metadata, maxFiberWidth),
                                  fiberIntensity = fiberIntensity,
                                  minimumFiberLength = Calibration.ConvertToUncalibratedDistance(metadata, minimumFiberLength),
                                  intersectionOption = intersectionType,
                                  maxBendingDegree = maximumBendingDegree,
                                  useDefaultProcessConnection = useDefaultConnection,
                                  processGapFillWidth = Calibration.ConvertToUncalibratedDistance(metadata, processGapFillWidth),
                                  fiberDetectionSensitivity = fiberDetectionSenstivity
                              };

            // Filled through ref by the native call with one row per result; its distance columns
            // arrive uncalibrated.
            double[][] blobResults = null;
            // The tracing map and resultMap both take the source image's width and height.
            var tracingResult = new Pixels16(srcImage.Width, srcImage.Height);
            
            // A false return throws TransformFunctionException, and no results are added.
            if (ApplicationModules.FiberTracing(srcImage.PixelData.ToPointer(), srcImage.Width, srcImage.Height,
                                                srcImage.BitDepth,
                                                tracingResult.PixelData.ToPointer(), tracingResult.Width, tracingResult.Height, tracingResult.BitDepth,
                                                resultMap.PixelData.ToPointer(), resultMap.Width, resultMap.Height, resultMap.BitDepth,
                                               options, ref blobResults))
            {
                // Need to create calibrated values from the uncalibrated ones returned
                // These need to be done in-place, to avoid making a copy
                Calibration.ConvertToCalibratedDistance(metadata, blobResults, 3, 6, 8, 9, 10, 11);

                // The rows are added only after the listed columns have been calibrated in place.
                AddCellDataResults(resultData, blobResults);
                // tracingResult is passed as the feature result and resultMap as the cell map.
                ProcessAndAddResultSegmentationData(resultData, metadata, tracingResult, resultMap, parameters.OutputMaskNames);
            }
            else
                throw new TransformFunctionException("An error occurred while running transform");

            // We don't need the data anymore.
            // We do need to clean up after ourselves, too.
            srcImage.Release();
        }
        #endregion Methods
        ///////////////////////////////////////////////////////////////////////////////////
        #region Helper Methods ( 1 )
        // Protected Methods ( 1 )
        protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
                                                                    Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames);

        /// <summary>
        /// Returns the one static dictionary for every instance, with keys 1 to 7 mapped to light
        /// green, hot pink, yellow, slate blue, spring green, tomato and purple.
        /// </summary>
        protected Dictionary<int, Color> FeatureColorMapping
        {
            get { return s_featureColorMapping; }
        }
        #endregion Helper Methods
        ///////////////////////////////////////////////////////////////////////////////////
        #region Members ( 1 )

        // Private Members ( 1 )
        private static readonly Dictionary<int, Color> s_featureColorMapping = new Dictionary<int, Color>()
                    {
                        { 1, Colors.LightGreen},
                        { 2, Colors.HotPink},
                        { 3, Colors.Yellow},
                        { 4, Colors.SlateBlue},
                        { 5, Colors.SpringGreen},
                        { 6, Colors.Tomato},
                        { 7, Colors.Purple},
                    };

        #endregion Members
    }
}
