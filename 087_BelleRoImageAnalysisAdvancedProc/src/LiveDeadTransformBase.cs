/*
 * Runs the live/dead primitive on two 16-bit planes and writes its measurements and segmentation
 * to the result sink. The first input image is read as stained cell data and the second as
 * cytoplasm data. Run checks the parameter types, reads both planes, validates both channel
 * groups, maps each channel's settings onto the primitive's wavelength fields and passes raw pixel
 * pointers to ApplicationModules.LiveDead. The primitive writes the two channel results into
 * separate buffers. Run merges them by bitwise OR, hands the merged image and the cell map to the
 * abstract hook a subclass implements, and then releases both.
 */
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.LiveDead;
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
    public abstract class LiveDeadTransformBase : TransformBase
    {
        /// <summary>
        /// These are mask levels for live and dead cells and the keys of the color map below: live
        /// shows light green and dead shows red.
        /// </summary>
        protected const int MaskLevelIntensityLive = 1;
        protected const int MaskLevelIntensityDead = 2;
                        
        protected LiveDeadTransformBase(string uniqueId, int version)
            : base (uniqueId, version)
        { }

        private static readonly Dictionary<int, Color> s_featureColorMapping = new Dictionary<int, Color>
        {
            { MaskLevelIntensityLive, Colors.LightGreen }, 
            { MaskLevelIntensityDead, Colors.Red }
        };

        public override bool IsLicensed
        {
            get
            {
                // The transform counts as licensed only while the license feature named here is
                // enabled.
                return License.IsFeatureEnabled("Live Dead Application Module");
            }
        }

        /// <summary>
        /// The hook receives the merged channel image, not the separate channel buffers, together
        /// with the cell map and the output mask names.
        /// </summary>
        protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames);

        /// <summary>
        /// This returns the shared static dictionary itself, so changes made through it affect
        /// every live/dead transform.
        /// </summary>
        protected Dictionary<int, Color> FeatureColorMapping
        {
            get { return s_featureColorMapping; }
        }

        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {            
            base.Run(parameters, sourceData, resultData);

            // Parameters built for another transform are rejected here with ArgumentException
            // before any image is read.
            var pdParams = parameters.InputParameters as LiveDeadInputParameters;
            if (pdParams == null)
                throw new ArgumentException("Transform parameters not valid for this transform");

            var inputParameters = parameters.InputImageNames as MultipleInputImageNames;
            if (inputParameters == null)
                throw new ArgumentException("parameters do not match transform");
            
            Pixels16 stainedCellData;
            PlaneMetadata stainedCellMetadata;
            // Index 0 is the stained cell plane and index 1 the cytoplasm plane, so swapping the
            // input names swaps their roles.
            ObtainSourceDataAs16Bit(sourceData, inputParameters[0].GetValue(), out stainedCellData, out stainedCellMetadata);

            Pixels16 cytoplasmData;
            PlaneMetadata cytoplasmMetadata;
            ObtainSourceDataAs16Bit(sourceData, inputParameters[1].GetValue(), out cytoplasmData, out cytoplasmMetadata);

            // The cell map is sized from the stained cell plane and sits outside the using blocks;
            // the Release calls below free it.
            Pixels16 cellMap = new Pixels16(stainedCellData.Width, stainedCellData.Height);

            // Validate the values before doing work
            if (!pdParams.Channel1Feature.Validate())
                throw new ArgumentException("Channel 1 values are out of range");
            if (!pdParams.Channel2Feature.Validate())
                throw new ArgumentException("Channel 2 values are out of range");

            // Both channels convert their width bounds with the stained cell plane's metadata, so
            // the pixel scale always comes from that image.
            int w1Min = pdParams.Channel1Feature.ApproximateMinimumWidthInPixels(stainedCellMetadata);
            int w1Max = pdParams.Channel1Feature.ApproximateMaximumWidthInPixels(stainedCellMetadata);
            int w1Inten = pdParams.Channel1Feature.Intensity.GetValue();
            StainedAreaType w1StainedArea = pdParams.Channel1Feature.StainedArea.EnumValue;
            StainedCellType w1StainedCellType = pdParams.Channel1StainedCellType.EnumValue;
            bool w1SplitTouching = pdParams.Channel1SplitTouchingObjects.GetValue();

            int w2Min = pdParams.Channel2Feature.ApproximateMinimumWidthInPixels(stainedCellMetadata);
            int w2Max = pdParams.Channel2Feature.ApproximateMaximumWidthInPixels(stainedCellMetadata);
            int w2Inten = pdParams.Channel2Feature.Intensity.GetValue();
            StainedAreaType w2StainedArea = pdParams.Channel2Feature.StainedArea.EnumValue;
            StainedCellType w2StainedCellType = pdParams.Channel2StainedCellType.EnumValue;
            bool w2SplitTouching = pdParams.Channel2SplitTouchingObjects.GetValue();

            // Each channel's settings map one to one onto the matching wavelength fields; only the
            // create-result flags are fixed to true.
            var livedeadParameters = new Parameters
                                     { //Channel 1
                                       wavelength1CreateResultImage = true,
                                       wavelength1StainedCellType = w1StainedCellType,
                                       wavelength1StainedAreaType = w1StainedArea,
                                       wavelength1ApproximateMinimumWidth = w1Min,
                                       wavelength1ApproximateMaximumWidth = w1Max,
                                       wavelength1Intensity = w1Inten,
                                       wavelength1SplitTouchingObjects = w1SplitTouching,

                                       // Channel 2
                                       wavelength2CreateResultImage = true,
                                       wavelength2StainedCellType = w2StainedCellType,
                                       wavelength2StainedAreaType = w2StainedArea,
                                       wavelength2ApproximateMinimumWidth = w2Min,
                                       wavelength2ApproximateMaximumWidth = w2Max,
                                       wavelength2Intensity = w2Inten,
                                       wavelength2SplitTouchingObjects = w2SplitTouching,

                                       // Root Algorithm
                                       rootAlgorithm = pdParams.RootAlgorithmType.EnumValue,
            };

            // This stays null unless the primitive assigns it through its out parameter.
            double[][] results = null;

            Pixels16 resultImage = new Pixels16(stainedCellData.Width, stainedCellData.Height);

            // The channel 2 result gets its own buffer so it can be merged into resultImage after
            // the call; every buffer here has the stained plane's size.
            var wav2Image = new Pixels16(stainedCellData.Width, stainedCellData.Height);

            // These blocks dispose the source buffers and the channel 2 mask when the run ends,
            // whether it succeeds or throws.
            using (Pixels16 wMask = stainedCellData)
            using (Pixels16 cytoMask = cytoplasmData)
            using (wav2Image)
            {
                // Buffers go in the order stained cell, cytoplasm, channel 1 result, channel 2
                // result and cell map, each as a raw pointer with its size and bit depth.
                if (ApplicationModules.LiveDead(wMask.PixelData.ToPointer(), stainedCellData.Width, stainedCellData.Height, stainedCellData.BitDepth,
                                                cytoMask.PixelData.ToPointer(), cytoplasmData.Width, cytoplasmData.Height, cytoplasmData.BitDepth,
                                                resultImage.PixelData.ToPointer(), resultImage.Width, resultImage.Height, resultImage.BitDepth,
                                                wav2Image.PixelData.ToPointer(), wav2Image.Width, wav2Image.Height, wav2Image.BitDepth,
                                                cellMap.PixelData.ToPointer(), cellMap.Width, cellMap.Height, cellMap.BitDepth,
                                                livedeadParameters,
                                                out results))
                {
                    // Compensate for units being in micrometerSquared here
                    Calibration.ConvertToCalibratedArea(stainedCellMetadata, results, new [] { 2, 5 });

                    // Add the results, labeling them so that they can be seperated
                    AddCellDataResults(resultData, results);

                    // Merge the channel 2 result into the channel 1 result
                    for (int y = 0; y < resultImage.Height; y++)
                        for (int x = 0; x < resultImage.Width; x++)
                            resultImage[y][x] = (ushort) (resultImage[y][x] | wav2Image[y][x]);

                    // resultImage now holds the OR of both channel buffers. A pixel at 1 in one
                    // buffer and 2 in the other reaches the hook as 3, and one at 0 and 2 reaches
                    // it as 2.
                    ProcessAndAddResultSegmentationData(resultData, stainedCellMetadata, resultImage, cellMap, parameters.OutputMaskNames);
                    // The result segmentation holds the maps it keeps, so releasing this run's
                    // reference frees only what it does not keep.
                    resultImage.Release();
                    cellMap.Release();
                }
                else
                {
                    // The failure path releases both result maps before throwing, just as the
                    // success path does after the hook.
                    resultImage.Release();
                    cellMap.Release();
                    throw new TransformFunctionException("An error occurred while running transform");
                }
            }
        }
    }
}
