/*
 * Runs a two-image cell scoring analysis and publishes its results. Run checks that the parameters
 * and image names have the expected types, reads both images as 16-bit pixels, and converts the
 * nuclei and marker feature settings into pixel widths using the first image's metadata. It then
 * passes both images and two empty maps of the first image's size to
 * ApplicationModules.CellScoring. On success it calibrates the result rows in place, adds them as
 * cell data, and hands both maps to the subclass's ProcessAndAddResultSegmentationData.
 * FeatureColorMapping gives subclasses one static colour table keyed by the mask level constants.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.CellScoring;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Licensing;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Subclasses supply the id and version through the constructor and implement
    /// ProcessAndAddResultSegmentationData; Run itself is not meant to be overridden further for
    /// the analysis steps.
    /// </summary>
    public abstract class CellScoringTransformBase : TransformBase
    {
        #region Constructors ( 1 )
        protected CellScoringTransformBase(string uniqueId, int version)
            : base(uniqueId, version)
        {
        }
        #endregion
        ///////////////////////////////////////////////////////////////////////////////////
        #region Properties ( 1 )
        public override bool IsLicensed
        {
            // The result is read from License on every access and is never cached, so it reflects
            // whether the cell scoring feature is enabled at the moment of the call.
            get { return License.IsFeatureEnabled("Cell Scoring Application Module"); }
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
            var transformParams = parameters.InputParameters as CellScoringInputParameters;
            if (transformParams == null)
                throw new ArgumentException("Transform parameters not valid for this transform");
            // And explicitly check for the input image names we expect
            var inputNames = parameters.InputImageNames as MultipleInputImageNames;
            // Index 0 gives the first native input and the metadata used below for pixel widths
            // and calibration; index 1 gives the second native input.
            if (inputNames == null)
                throw new ArgumentException("parameters do not match transform");

            Pixels16 srcImage;
            PlaneMetadata metadata;
            ObtainSourceDataAs16Bit(sourceData, inputNames[0].GetValue(), out srcImage, out metadata);

            Pixels16 otherSrcImage;
            PlaneMetadata otherSrcImageMetadata;
            ObtainSourceDataAs16Bit(sourceData, inputNames[1].GetValue(), out otherSrcImage, out otherSrcImageMetadata);

            // Create the result map
            var cellMap = new Pixels16(srcImage.Width, srcImage.Height);

            // Both features are validated before any width is derived, so out-of-range settings
            // end in an ArgumentException and never reach the native call.
            if (!transformParams.NucleiFeature.Validate())
                throw new ArgumentException("Nuclei values are out of range");
            if (!transformParams.MarkerFeature.Validate())
                throw new ArgumentException("Marker values are out of range");

            // The marker widths are also converted with the first image's metadata, because that
            // is the only metadata passed to these conversions.
            int nucleiMinWidth = transformParams.NucleiFeature.ApproximateMinimumWidthInPixels(metadata);
            int nucleiMaxWidth = transformParams.NucleiFeature.ApproximateMaximumWidthInPixels(metadata);
            int nucleiIntensity = transformParams.NucleiFeature.Intensity.GetValue();
            int markerMinWidth = transformParams.MarkerFeature.ApproximateMinimumWidthInPixels(metadata);
            int markerMaxWidth = transformParams.MarkerFeature.ApproximateMaximumWidthInPixels(metadata);
            int markerIntensity = transformParams.MarkerFeature.Intensity.GetValue();
            StainedAreaType markerStainedArea = transformParams.MarkerFeature.StainedArea.EnumValue;
            // Only the marker's stained area comes from the parameters; the nuclei side is always
            // treated as dark.
            const StainedAreaType nucleiStainedArea = StainedAreaType.Dark;

            var options = new Parameters()
                {
                    createResultImage = true,
                    nucleiStainedArea = nucleiStainedArea,
                    nucleiApproximateMinimumWidth = nucleiMinWidth,
                    nucleiApproximateMaximumWidth = nucleiMaxWidth,
                    nucleiIntensity = nucleiIntensity,
                    markerStainedArea = markerStainedArea,
                    markerApproximateMinimumWidth = markerMinWidth,
                    markerIntensity = markerIntensity,
                    markerApproximateMaximumWidth = markerMaxWidth,
                    rootAlgorithm = transformParams.RootAlgorithmType.EnumValue
                    
                };
            
            // Stays null until the native call fills it through ref; each inner array is one
            // result row, and the loop below edits every row.
            double[][] blobResults = null;
            // Both output maps take the first image's width and height, while the second image's
            // own size is passed separately.
            var dataMap = new Pixels16(srcImage.Width, srcImage.Height);
            // A false return skips all result publishing and throws TransformFunctionException.
            if (ApplicationModules.CellScoring(srcImage.PixelData.ToPointer(), srcImage.Width, srcImage.Height, srcImage.BitDepth,
                                               otherSrcImage.PixelData.ToPointer(), otherSrcImage.Width, otherSrcImage.Height, otherSrcImage.BitDepth,
                                               dataMap.PixelData.ToPointer(), dataMap.Width, dataMap.Height, dataMap.BitDepth,
                                               cellMap.PixelData.ToPointer(), cellMap.Width, cellMap.Height, cellMap.BitDepth,
                                               options, ref blobResults))
            {
                // Need to create calibrated values from the uncalibrated ones returned
                // These need to be done in-place, to avoid making a copy
                Calibration.ConvertToCalibratedArea(metadata, blobResults, 2,3);
                // Also apply the one-based numbering adjustment. Ouch.
                foreach (var dataArray in blobResults)
                {
                    // For example, a row whose element 1 arrives as 1 is stored as 0; elements 2
                    // and 3 were already converted to calibrated area on the line above.
                    dataArray[1] -= 1;
                }
                
                // Cell data is added before the segmentation maps, so a subclass sees the
                // published rows already in resultData.
                AddCellDataResults(resultData, blobResults);
                // dataMap goes in as the feature result and cellMap as the cell map.
                ProcessAndAddResultSegmentationData(resultData, metadata, dataMap, cellMap, parameters.OutputMaskNames);
            }
            else
                throw new TransformFunctionException("An error occurred while running transform");

            // We don't need the data anymore.
            // We do need to clean up after ourselves, too.
            srcImage.Release();
            otherSrcImage.Release();
        }
        #endregion Methods
        ///////////////////////////////////////////////////////////////////////////////////
        #region Helper Methods ( 1 )
        protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
                                                                    Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames);

        /// <summary>
        /// Returns the same static dictionary to every instance and every subclass, so a change
        /// made through it is visible to all of them.
        /// </summary>
        protected Dictionary<int, Color> FeatureColorMapping
        {
            get { return s_featureColorMapping; }
        }

        #endregion Helper Methods
        ///////////////////////////////////////////////////////////////////////////////////
        #region Members ( 4 )

        // Internal Members ( 4 )
        protected const int MaskLevelIntensityNegativeNuclei = 1;
        /// <summary>
        /// Together with MaskLevelIntensityNegativeNuclei these are the keys of
        /// s_featureColorMapping: level 1 is red, level 2 light green, level 3 dark green.
        /// </summary>
        protected const int MaskLevelIntensityPositiveNuclei = 2;
        protected const int MaskLevelIntensityPositiveCytoplasm = 3;

        // Private Members ( 1 )
        private static readonly Dictionary<int, Color> s_featureColorMapping = new Dictionary<int, Color>()
                {
                    { MaskLevelIntensityNegativeNuclei, Colors.Red},
                    { MaskLevelIntensityPositiveNuclei, Colors.LightGreen},
                    { MaskLevelIntensityPositiveCytoplasm, Colors.DarkGreen}
                };

        #endregion Members
    }
}
