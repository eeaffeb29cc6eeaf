/*
 * Runs neurite outgrowth analysis on a source plane, and optionally a nuclear stain plane, through
 * a native routine, then publishes per-cell results and segmentation. Run checks the parameter
 * types and loads the source. It loads the second image only when the nuclear stain feature is
 * switched on. It then validates the three features and converts widths and areas out of
 * calibrated units for the native parameter block. The native call writes outgrowth, nuclear and
 * cell maps sized like the source. On success the results are calibrated back and the outgrowth
 * map supplies both maps handed to the subclass, after which the input planes are released.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.NeuriteOutgrowth;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Transforms;
using Color=System.Windows.Media.Color;
using Colors=System.Windows.Media.Colors;
using GC=System.GC;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using BelleRo.Licensing;
using Math=System.Math;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    public abstract class NeuriteOutgrowthTransformBase : TransformBase
    {                
        /// <summary>
        /// Holds a single entry, red for label 1, which subclasses read through
        /// FeatureColorMapping.
        /// </summary>
        private static readonly Dictionary<int, Color> s_featureColorMapping = new Dictionary<int, Color>
        {
            { 1, Colors.Red },
        };


        /// <summary>
        /// Run calls this after a successful native call. It passes the binarized outgrowth map as
        /// featureResult and an unbinarized copy of that map as cellMap.
        /// </summary>
        protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
            Pixels featureResult,
            Pixels cellMap, StringParameterSuite outputNames);

        protected Dictionary<int, Color> FeatureColorMapping
        {
            get { return s_featureColorMapping; }
        }                

        protected NeuriteOutgrowthTransformBase(string uniqueId, int version)
            : base(uniqueId, version)
        {            
        }


        public override bool IsLicensed
        {
            get
            {
                // The transform is usable only when this licensed feature is enabled.
                return License.IsFeatureEnabled("Neurite Outgrowth Application Module");
            }
        }

        
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);
            var neuriteOutgrowthInput = parameters.InputParameters as NeuriteOutgrowthInputParameters;
            if (neuriteOutgrowthInput == null)
            {
                throw new ArgumentException("Transform parameters not valid for this transform");
            }
            var imageNames = parameters.InputImageNames as MultipleInputImageNames;
            if (imageNames == null)
            {
                throw new ArgumentException("parameters do not match transform");
            }
            
            Pixels16 sourcePixels;
            PlaneMetadata metadata;
            // Index 0 is the source image. Its dimensions size every map allocated below, and its
            // metadata drives all calibration conversions.
            ObtainSourceDataAs16Bit(sourceData, imageNames[0].GetValue(), out sourcePixels, out metadata);
            
            // When the nuclear stain feature is off, the second image is never read and
            // hoechstSourcePixels stays null. The native call then receives a null pointer with
            // zero width, height and bit depth.
            var shouldProcessWithHoechst = neuriteOutgrowthInput.NuclearStainFeature.UseFeature.GetValue();
            Pixels16 hoechstSourcePixels = null;
            PlaneMetadata hoechstMetadata;
            if (shouldProcessWithHoechst)
            {
                ObtainSourceDataAs16Bit(sourceData, imageNames[1].GetValue(), out hoechstSourcePixels, out hoechstMetadata);
            }
            
            var cellMapPixels = new Pixels16(sourcePixels.Width, sourcePixels.Height);

            // All three features are validated before any of their values are read. The first
            // out-of-range feature throws an ArgumentException that names it.
            if (!neuriteOutgrowthInput.CellBodiesFeature.Validate())
            {
                throw new ArgumentException("Cell Bodies values are out of range");
            }
            if (!neuriteOutgrowthInput.NuclearStainFeature.Validate())
            {
                throw new ArgumentException("Nuclear Staining values are out of range");
            }
            if (!neuriteOutgrowthInput.OutgrowthsFeature.Validate())
            {
                throw new ArgumentException("Outgrowths values are out of range");
            }
            
            var illuminationType = neuriteOutgrowthInput.IlluminationTypeUsed.EnumValue;

            // The cell body and nuclear widths are read in calibrated units and converted to
            // uncalibrated distances in the parameter block below.
            var cellBodiesMaximumApproximateWidth = neuriteOutgrowthInput.CellBodiesFeature.ApproximateMaximumWidth.GetValue();
            int cellBodiesIntensity = neuriteOutgrowthInput.CellBodiesFeature.Intensity.GetValue();
            double cellBodiesArea = neuriteOutgrowthInput.CellBodiesMinimumArea.GetValue();

            double nuclearMinimumApproximateWidth = neuriteOutgrowthInput.NuclearStainFeature.ApproximateMinimumWidth.GetValue();
            double nuclearMaximumApproximateWidth = neuriteOutgrowthInput.NuclearStainFeature.ApproximateMaximumWidth.GetValue();
            int nuclearIntensity = neuriteOutgrowthInput.NuclearStainFeature.Intensity.GetValue();

            // The outgrowth width is already in pixels and is capped at 256, so a 300-pixel width
            // becomes 256. The gap fill and despur values are derived from this capped value.
            int outgrowthsMaximumApproximateWidth = Math.Min(neuriteOutgrowthInput.OutgrowthsFeature.ApproximateMaximumWidthInPixels(metadata), 256);
            int outgrowthsIntensity = neuriteOutgrowthInput.OutgrowthsFeature.Intensity.GetValue();
            double outgrowthsMinimumCellGrowth = neuriteOutgrowthInput.OutgrowthsMinimumSignificantCellGrowth.GetValue();

            // gapFillWidth is half the capped outgrowth width but at least 3, and despurIterations
            // is that width minus one but not below 0. For example, a width of 10 gives 5 and 9,
            // and a width of 4 gives 3 and 3.
            var nativeParameters =
                new Parameters
                {
                    createResultImage = true,
                    illuminationType = illuminationType,
                    nuclearUse = shouldProcessWithHoechst,
                    nuclearCreateResultImage = false,
                    
                    cellBodiesAppoximateMaximumWidth = Calibration.ConvertToUncalibratedDistance(metadata, cellBodiesMaximumApproximateWidth),
                    cellBodiesIntensity = cellBodiesIntensity,
                    cellBodiesArea = Calibration.ConvertToUncalibratedArea(metadata, cellBodiesArea),

                    nuclearApproximateMinimumWidth = Calibration.ConvertToUncalibratedDistance(metadata, nuclearMinimumApproximateWidth),
                    nuclearApproximateMaximumWidth = Calibration.ConvertToUncalibratedDistance(metadata, nuclearMaximumApproximateWidth),
                    nuclearIntensity = nuclearIntensity,

                    outgrowthsApproximateMaximumWidth = outgrowthsMaximumApproximateWidth,
                    outgrowthsIntensity = outgrowthsIntensity,
                    outgrowthsMinimumCellGrowth = Calibration.ConvertToUncalibratedDistance(metadata, outgrowthsMinimumCellGrowth),

                    // Using defaults for these that haven't suffered heavy UI testing.
                    noiseRemovingArea = 8,
                    gapFillWidth = Math.Max(outgrowthsMaximumApproximateWidth / 2, 3),
                    despurIterations = Math.Max(outgrowthsMaximumApproximateWidth - 1, 0),
                };

            double[][] nativeResults = null;
            // The outgrowth and nuclear maps are allocated at the source size for the native
            // routine to write into.
            var outgrowthMapPixels = new Pixels16(sourcePixels.Width, sourcePixels.Height);
            var nuclearMapPixels = new Pixels16(sourcePixels.Width, sourcePixels.Height);
            // Only the source plane is covered by this using block. The nuclear plane, when it was
            // loaded, is released after the block.
            using (sourcePixels)
            {                
                unsafe
                {
                    // Native code reads the inputs and writes the outgrowth, nuclear and cell maps
                    // through raw pointers. nativeResults receives the per-cell table.
                    var success = ApplicationModules.NeuriteOutgrowth(
                        sourcePixels.PixelData.ToPointer(),
                        sourcePixels.Width,
                        sourcePixels.Height,
                        sourcePixels.BitDepth,
                        hoechstSourcePixels == null ? null : hoechstSourcePixels.PixelData.ToPointer(),
                        hoechstSourcePixels == null ? 0 : hoechstSourcePixels.Width,
                        hoechstSourcePixels == null ? 0 : hoechstSourcePixels.Height,
                        hoechstSourcePixels == null ? 0 : hoechstSourcePixels.BitDepth,
                        outgrowthMapPixels.PixelData.ToPointer(),
                        outgrowthMapPixels.Width,
                        outgrowthMapPixels.Height,
                        outgrowthMapPixels.BitDepth,
                        nuclearMapPixels.PixelData.ToPointer(),
                        nuclearMapPixels.Width,
                        nuclearMapPixels.Height,
                        nuclearMapPixels.BitDepth,
                        cellMapPixels.PixelData.ToPointer(),
                        cellMapPixels.Width,
                        cellMapPixels.Height,
                        cellMapPixels.BitDepth,
                        nativeParameters,
                        out nativeResults);


                    if( success )
                    {
                        // Columns 1, 3, 4 and 5 are converted in place to calibrated distances,
                        // and column 8 to calibrated area, before the table is published.
                        Calibration.ConvertToCalibratedDistance(metadata, nativeResults, new [] { 1, 3, 4, 5 });
                        Calibration.ConvertToCalibratedArea(metadata, nativeResults, new [] { 8 });
                        AddCellDataResults(resultData, nativeResults);
                        // The copy into the cell map must come before binarizing. That way the
                        // cell map holds the outgrowth map's original values, replacing what the
                        // native call wrote, while outgrowthMapPixels becomes a binary mask.
                        cellMapPixels.CopyFrom(outgrowthMapPixels);
                        PixelOperations.BinarizeImage(outgrowthMapPixels);
                        ProcessAndAddResultSegmentationData(resultData, metadata, outgrowthMapPixels, cellMapPixels, parameters.OutputMaskNames);
                    }
                    else
                    {
                        throw new TransformFunctionException("An error occurred while running transform");
                    }
                }
            }

            // Keeps the nuclear map object reachable past the native call that wrote through its
            // pointer, so it cannot be collected while that buffer is in use.
            GC.KeepAlive(nuclearMapPixels);
            sourcePixels.Release();
            // The nuclear plane is released only when it was loaded.
            if (hoechstSourcePixels != null)
            {
                hoechstSourcePixels.Release();
            }
        }        
    }
}
