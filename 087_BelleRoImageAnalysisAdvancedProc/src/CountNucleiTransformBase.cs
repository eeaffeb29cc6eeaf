/*
 * Runs single-image nuclei counting. Run checks that the parameters are CountNucleiInputParameters
 * and the names a SingleInputImageName, then reads the image as 16-bit pixels with its metadata.
 * It validates the feature, converts its widths to pixels and calls ApplicationModules.CountNuclei
 * without a second image. On success it calibrates column 1 of each result row as an area, adds
 * the rows as cell data, and gives the result map to the subclass's
 * ProcessAndAddResultSegmentationData.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.CountNuclei;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Licensing;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    public abstract class CountNucleiTransformBase : TransformBase
    {
        #region Constructors ( 1 )
        protected CountNucleiTransformBase(string uniqueId, int version)
            : base(uniqueId, version)
        {
        }
        #endregion
        #region Properties ( 1 )
        public override bool IsLicensed
        {
            // Licensed only while the count nuclei feature is enabled; the check is made each time
            // the property is read.
            get { return License.IsFeatureEnabled("Count Nuclei Application Module"); }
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
            var transformParams = parameters.InputParameters as CountNucleiInputParameters;
            if (transformParams == null)
                throw new ArgumentException("Transform parameters not valid for this transform");
            // And explicitly check for the input image names we expect
            var inputNames = parameters.InputImageNames as SingleInputImageName;
            // Only a single source image is accepted here, unlike cell scoring, which needs
            // MultipleInputImageNames.
            if (inputNames == null)
                throw new ArgumentException("parameters do not match transform");

            Pixels16 srcImage;
            PlaneMetadata metadata;
            ObtainSourceDataAs16Bit(sourceData, inputNames.SourceImage.GetValue(), out srcImage, out metadata);

            // Create the result map
            var resultMap = new Pixels16(srcImage.Width, srcImage.Height);

            // Validation comes before the pixel widths are derived, so out-of-range values raise
            // ArgumentException and never reach the native call.
            if (!transformParams.Parameters.Validate())
                throw new ArgumentException("Parameter values are out of range");

            RootAlgorithm rootAlgorithm = transformParams.RootAlgorithmType.EnumValue;
            // The widths are turned into pixels through the image metadata, and the intensity is
            // used as entered.
            int minApproxNucleusWidth = transformParams.Parameters.ApproximateMinimumWidthInPixels(metadata);
            int maxApproxNucleusWidth = transformParams.Parameters.ApproximateMaximumWidthInPixels(metadata);
            int minNucleusIntensity = transformParams.Parameters.Intensity.GetValue();

            // createResultImage is false here, while cell scoring sets it true.
            var options = new Parameters
                              {
                                  approximateMinimumWidth = minApproxNucleusWidth,
                                  minimumNucleusIntensity = minNucleusIntensity,
                                  approximateMaximumWidth = maxApproxNucleusWidth,
                                  createResultImage = false,
                                  rootAlgorithm = rootAlgorithm
                              };
            double[][] blobResults = null;
            // The null pointer and three zeros fill the second-image slot, so only the source
            // image and resultMap are given to the native routine.
            if (ApplicationModules.CountNuclei(srcImage.PixelData.ToPointer(), srcImage.Width, srcImage.Height,
                                               srcImage.BitDepth, null, 0,0,0,resultMap.PixelData.ToPointer(), resultMap.Width, resultMap.Height, resultMap.BitDepth,
                                               options, ref blobResults))
            {
                // Need to create calibrated values from the uncalibrated ones returned
                // These need to be done in-place, to avoid making a copy
                Calibration.ConvertToCalibratedArea(metadata, blobResults, 1);

                // The rows go in with only column 1 calibrated; unlike cell scoring, no column is
                // renumbered.
                AddCellDataResults(resultData, blobResults);
                // There is no separate feature map for nuclei counting, so the subclass receives
                // null as featureResult and must handle it.
                ProcessAndAddResultSegmentationData(resultData, metadata, null, resultMap, parameters.OutputMaskNames);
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

        #endregion Helper Methods
    }
}
