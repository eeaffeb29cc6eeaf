/*
 * Runs monopole detection on two input planes, a source image and a phalloidin correlation map,
 * through a native routine, then publishes per-cell results and segmentation maps. Run checks that
 * the parameters are MonopoleInputParameters with multiple image names, loads both planes as
 * 16-bit pixels, validates the DNA feature, and builds a native parameter block from the settings.
 * The native call fills a microtubule map and a cell map, both allocated at the source size. On
 * success the results are calibrated and classified by MicrotubuleType, and the maps go to the
 * subclass's ProcessAndAddResultSegmentationData before they are released.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Monopole;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;
using BelleRo.Licensing;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    public abstract class MonopoleTransformBase : TransformBase
    {
        /// <summary>
        /// The values start at 1 so they match the integer keys of the color mapping. They also
        /// match the class codes in the column (index 1) that Run passes to
        /// CreateClassificationColumns.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
        protected enum MicrotubuleType
        {
            Interphase = 1,
            Bipole,
            Monopole
        }

        /// <summary>
        /// The keys are the MicrotubuleType values cast to int: 1 is red, 2 is blue and 3 is light
        /// green. The dictionary is static, so every instance shares it through
        /// FeatureColorMapping.
        /// </summary>
        private static readonly Dictionary<int, Color> s_featureColorMapping = new Dictionary
            <int, Color>
        {
            { (int)MicrotubuleType.Interphase, Colors.Red },
            { (int)MicrotubuleType.Bipole, Colors.Blue },
            { (int)MicrotubuleType.Monopole, Colors.LightGreen }
        };


        /// <summary>
        /// Run calls this only after a successful native call, passing the microtubule map as
        /// featureResult together with the cell map. Run releases both maps after this returns.
        /// </summary>
        protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, 
            Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames);


        protected Dictionary<int, Color> FeatureColorMapping
        {
            get { return s_featureColorMapping; }
        }


        protected MonopoleTransformBase(string uniqueId, int version)
            : base(uniqueId, version)
        {            
        }


        public override bool IsLicensed
        {
            get
            {
                // The transform is usable only when this licensed feature is enabled.
                return License.IsFeatureEnabled("Monopole Detection Application Module");
            }
        }


        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            // Base processing runs before the casts below. Either failed cast throws
            // ArgumentException before any image is read.
            base.Run(parameters, sourceData, resultData);           
            var monopoleInput = parameters.InputParameters as MonopoleInputParameters;
            if (monopoleInput == null)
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
            // Index 0 is the source image. Its size sets the size of every map allocated here, and
            // its metadata drives the pixel-width conversion and the area calibration.
            ObtainSourceDataAs16Bit(sourceData, imageNames[0].GetValue(), out sourcePixels, out metadata);
            
            Pixels16 phalloidinCorrelationMapPixels;
            PlaneMetadata phalloidinCorrelationMapMetadata;
            // Index 1 is the phalloidin correlation map, which is passed to the native call
            // alongside the source.
            ObtainSourceDataAs16Bit(sourceData, imageNames[1].GetValue(), out phalloidinCorrelationMapPixels,
                out phalloidinCorrelationMapMetadata);
            
            var cellMapPixels = new Pixels16(sourcePixels.Width, sourcePixels.Height);

            // Validation happens before any width is converted, so out-of-range DNA values stop
            // the run with ArgumentException.
            if (!monopoleInput.DnaStructuresFeature.Validate())
            {
                throw new ArgumentException("DNA Structures values are out of range");
            }

            // The widths become pixel counts through the source plane's metadata. The intensity
            // and both cutoffs go into the parameter block unchanged.
            int dnaMinimumWidth = monopoleInput.DnaStructuresFeature.ApproximateMinimumWidthInPixels(metadata);
            int dnaMaximumWidth = monopoleInput.DnaStructuresFeature.ApproximateMaximumWidthInPixels(metadata);
            int dnaIntensity = monopoleInput.DnaStructuresFeature.Intensity.GetValue();
            double bipoleCutoff = monopoleInput.BipoleCutoff.GetValue();
            double monopoleCutoff = monopoleInput.MonopoleCutoff.GetValue();
            var rootAlgorithm = monopoleInput.RootAlgorithmType.EnumValue;

            var nativeParameters = new Parameters
            {
                createResultImage = true,
                dnaStructuresApproximateMinimumWidth = dnaMinimumWidth,
                dnaStructuresApproximateMaximumWidth = dnaMaximumWidth,
                dnaStructuresIntensity = dnaIntensity,
                microtubulesInterphaseBipoleCutoff = bipoleCutoff,
                microtubulesBipoleMonopoleCutoff = monopoleCutoff,
                rootAlgorithm = rootAlgorithm
            };

            double[][] nativeResults = null;
            var microtubuleMapPixels = new Pixels16(sourcePixels.Width, sourcePixels.Height);
            // Both input planes are disposed when this block exits, whether the native call
            // succeeds or the failure branch throws.
            using (sourcePixels)
            using (phalloidinCorrelationMapPixels)
            {
                unsafe
                {
                    // Native code reads both inputs and writes the microtubule and cell maps
                    // through raw pointers. It returns a per-cell result table in nativeResults.
                    bool success = ApplicationModules.Monopole(
                            sourcePixels.PixelData.ToPointer(),
                            sourcePixels.Width,
                            sourcePixels.Height,
                            sourcePixels.BitDepth,

                            phalloidinCorrelationMapPixels.PixelData.ToPointer(),
                            phalloidinCorrelationMapPixels.Width,
                            phalloidinCorrelationMapPixels.Height,
                            phalloidinCorrelationMapPixels.BitDepth,

                            microtubuleMapPixels.PixelData.ToPointer(),
                            microtubuleMapPixels.Width,
                            microtubuleMapPixels.Height,
                            microtubuleMapPixels.BitDepth,

                            cellMapPixels.PixelData.ToPointer(),
                            cellMapPixels.Width,
                            cellMapPixels.Height,
                            cellMapPixels.BitDepth,

                            nativeParameters,
                            out nativeResults);
                    if( success )
                    {
                        // Column 3 of the native results is converted in place from pixel area to
                        // calibrated area before it is published.
                        Calibration.ConvertToCalibratedArea(metadata, nativeResults, new [] { 3 });

                        // Column 1 is expanded into classification columns named from the
                        // MicrotubuleType values.
                        var classificationColumns = AnalysisHelperFunctions.CreateClassificationColumns(nativeResults, 1, typeof(MicrotubuleType));
                        AddCellDataResults(resultData, classificationColumns);
                        
                        ProcessAndAddResultSegmentationData(resultData, metadata, microtubuleMapPixels, cellMapPixels, parameters.OutputMaskNames);
                        // The result segmentation holds the maps it keeps, so releasing this run's
                        // reference frees only what it does not keep.
                        microtubuleMapPixels.Release();
                        cellMapPixels.Release();
                    }
                    else
                    {
                        // Both maps are released before throwing, so a failed run does not keep
                        // them.
                        microtubuleMapPixels.Release();
                        cellMapPixels.Release();
                        throw new TransformFunctionException("An error occurred while running transform");
                    }
                }
            }
        }        
    }
}
