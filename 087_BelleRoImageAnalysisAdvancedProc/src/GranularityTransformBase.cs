/*
 * Runs the granularity primitive on two 16-bit planes and writes its measurements and segmentation
 * to the result sink. The first input image is read as cell data and the second as nuclear data.
 * Run checks the parameter types, reads both planes, validates the granule and nuclear groups,
 * converts their width bounds to pixels and passes raw pixel pointers to
 * ApplicationModules.Granularity. When the call succeeds, area values are calibrated and added as
 * cell results, and the result image and cell map go to the abstract hook a subclass implements.
 * When the call fails, Run throws TransformFunctionException.
 */
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Granularity;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Licensing;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    public abstract class GranularityTransformBase : TransformBase
    {
        /// <summary>
        /// These are pixel levels in the result mask and the keys of the color map below: nuclei
        /// show light green, and granules on or outside nuclei both show white.
        /// </summary>
        protected const int MaskLevelIntensityNuclei = 1;
        protected const int MaskLevelIntensityGranulesOnNuclei = 2;
        protected const int MaskLevelIntensityGranulesOutsideNuclei = 3;
                
        protected GranularityTransformBase(string uniqueId, int version)
            : base (uniqueId, version)
        { }             

        private static readonly Dictionary<int, Color> s_featureColorMapping = new Dictionary<int, Color>
        {
            { MaskLevelIntensityNuclei, Colors.LightGreen }, 
            { MaskLevelIntensityGranulesOnNuclei, Colors.White }, 
            { MaskLevelIntensityGranulesOutsideNuclei, Colors.White }
        };

        public override bool IsLicensed
        {
            get
            {
                // The transform counts as licensed only while the license feature named here is
                // enabled.
                return License.IsFeatureEnabled("Granularity Application Module");
            }
        }

        /// <summary>
        /// Subclasses turn the primitive's result image and cell map into output masks, using the
        /// configured output names and the cell plane's metadata.
        /// </summary>
        protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames);

        /// <summary>
        /// This returns the single static dictionary, not a copy, so a subclass that changes it
        /// changes the colors for every granularity transform.
        /// </summary>
        protected Dictionary<int, Color> FeatureColorMapping
        {
            get { return s_featureColorMapping; }
        }

        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);

            // Both casts fail fast with ArgumentException when the transform is given parameters
            // or image names built for another transform.
            var granularityParameters = parameters.InputParameters as GranularityInputParameters;
            if (granularityParameters == null)
                throw new ArgumentException("Transform parameters not valid for this transform");

            var inputParameters = parameters.InputImageNames as MultipleInputImageNames;
            if (inputParameters == null)
                throw new ArgumentException("parameters do not match transform");

            Pixels16 cellData;
            PlaneMetadata cellMetadata;
            // Input order matters: index 0 is read as the cell plane and index 1 as the nuclear
            // plane, and both are converted to 16 bit.
            ObtainSourceDataAs16Bit(sourceData, inputParameters[0].GetValue(), out cellData, out cellMetadata);

            Pixels16 nuclearData;
            PlaneMetadata nuclearMetadata;
            ObtainSourceDataAs16Bit(sourceData, inputParameters[1].GetValue(), out nuclearData, out nuclearMetadata);

            Pixels16 cellMap = new Pixels16(cellData.Width, cellData.Height);

            if (!granularityParameters.GranulesFeature.Validate())
                throw new ArgumentException("Granules values are out of range");

            if (!granularityParameters.NuclearFeature.Validate())
                throw new ArgumentException("Nuclear values are out of range");

            // Granules
            int granulesMin = granularityParameters.GranulesFeature.ApproximateMinimumWidthInPixels(cellMetadata);
            int granulesMax = granularityParameters.GranulesFeature.ApproximateMaximumWidthInPixels(cellMetadata);
            int granulesInten = granularityParameters.GranulesFeature.Intensity.GetValue();

            // Nuclear
            int nuclearMin = granularityParameters.NuclearFeature.ApproximateMinimumWidthInPixels(cellMetadata);
            int nuclearMax = granularityParameters.NuclearFeature.ApproximateMaximumWidthInPixels(cellMetadata);
            int nuclearInten = granularityParameters.NuclearFeature.Intensity.GetValue();

            // Both boolean flags are set to true on every run; only the widths, intensities and
            // root algorithm vary with the user's settings.
            Parameters primitiveParameter = new Parameters
            {
                granuleApproximateMinimumWidth = granulesMin,
                granuleApproximateMaximumWidth = granulesMax,
                granuleIntensity = granulesInten,
                granuleCreateResultImage = true,
                nuclearApproximateMinimumWidth = nuclearMin,
                nuclearIntensity = nuclearInten,
                nuclearApproximateMaximumWidth = nuclearMax,
                nuclearUseImage = true,
                rootAlgorithm = granularityParameters.RootAlgorithmType.EnumValue
            };

            double[][] results = null;

            Pixels16 resultImage = new Pixels16(cellData.Width, cellData.Height);

            // These using blocks dispose the two source planes once the native call and result
            // handling finish or throw.
            using (Pixels16 cellImage = cellData)
            using (Pixels16 nuclearImage = nuclearData)
            {
                // Each buffer is passed as a raw pointer with its width, height and bit depth. The
                // cell map is described with resultImage's dimensions, which match because both
                // are sized from the cell plane.
                if (ApplicationModules.Granularity(cellImage.PixelData.ToPointer(), cellData.Width, cellData.Height, cellData.BitDepth,
                                                   nuclearImage.PixelData.ToPointer(), nuclearData.Width, nuclearData.Height, nuclearData.BitDepth,
                                                    resultImage.PixelData.ToPointer(), resultImage.Width, resultImage.Height, resultImage.BitDepth,
                                                    cellMap.PixelData.ToPointer(), resultImage.Width, resultImage.Height, resultImage.BitDepth,
                                                   primitiveParameter,
                                                   out results))
                {
                    // Compensate for units being in micrometerSquared here

                    Calibration.ConvertToCalibratedArea(cellMetadata, results, new [] { 2, 5 });
                
                    // Add the results, labeling them so that they can be seperated
                    AddCellDataResults(resultData, results);

                    ProcessAndAddResultSegmentationData(resultData, cellMetadata, resultImage, cellMap, parameters.OutputMaskNames);
                }
                else
                    throw new TransformFunctionException("An error occurred while running transform");
            }
        }
    }
}
