/*
 * Classifies cells by cell cycle stage from a DNA content image, with optional mitotic and
 * apoptotic stain images. Run loads the named images as 16-bit pixels and gathers the
 * CellCycleInputParameters values into a native Parameters block. It then calls
 * ApplicationModules.CellCycle, which writes a feature image and a cell cycle map and returns a
 * table through a ref argument. The table is area-calibrated and added as cell data. Both images
 * then go to the subclass through ProcessAndAddResultSegmentationData, which can color them with
 * FeatureColorMapping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.CellCycle;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Licensing;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Subclasses supply only the output step; licensing, input checks and the native call are
    /// handled here.
    /// </summary>
    public abstract class CellCycleTransformBase : TransformBase
    {
        /// <summary>
        /// Keys 1 to 6 equal the MaskLevelIntensity constants below, so G0/G1 maps to blue and
        /// apoptotic to magenta; the dictionary is static and shared by every instance.
        /// </summary>
        private static readonly Dictionary<int, Color> s_featureColorMapping = new Dictionary<int, Color>
        {
            { 1, Colors.Blue },
            { 2, Colors.Cyan },
            { 3, Colors.LightGreen },
            { 4, Colors.Yellow },
            { 5, Colors.Red },
            { 6, Colors.Magenta }
        };

        /// <summary>
        /// Stage levels run from 1 to 6 in stage order and match the keys of s_featureColorMapping.
        /// </summary>
        protected const int MaskLevelIntensityG0G1 = 1;
        protected const int MaskLevelIntensitySPhase = 2;
        protected const int MaskLevelIntensityG2 = 3;
        protected const int MaskLevelIntensityEarlyM = 4;
        protected const int MaskLevelIntensityLateM = 5;
        protected const int MaskLevelIntensityApoptotic = 6;

        protected CellCycleTransformBase(string uniqueId, int version)
            : base(uniqueId, version)
        {
        }

        /// <summary>
        /// Gated on the cell cycle module license feature, not on anything in the parameters.
        /// </summary>
        public override bool IsLicensed
        {
            get
            {
                return License.IsFeatureEnabled("Cell Cycle Application Module");
            }
        }

        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);

            // Both casts use as plus a null check, so a mismatched parameter object surfaces as
            // ArgumentException rather than InvalidCastException.
            var typedParameters = parameters.InputParameters as CellCycleInputParameters;
            if (typedParameters == null)
            {
                throw new ArgumentException("Transform parameters not valid for this transform");
            }

            var imageNames = parameters.InputImageNames as MultipleInputImageNames;
            if (imageNames == null)
            {
                throw new ArgumentException("parameters do not match transform");
            }

            Pixels16 dnaContentPixels;
            PlaneMetadata dnaContentMetadata;

            // Image slot 0 is the DNA content channel; its metadata is used below for every
            // pixel-width conversion, including the apoptotic ones.
            ObtainSourceDataAs16Bit(sourceData, imageNames[0].GetValue(), out dnaContentPixels, out dnaContentMetadata);

            Pixels16 mitoticPixels = null;
            // Slot 1 is read only when the mitotic method is MitoticSpecificStaining; otherwise
            // mitoticPixels stays null and the native call gets a null pointer and zero sizes.
            var mitoticCheck = typedParameters.MitoticMethod.EnumValue == MitoticMethodType.MitoticSpecificStaining;
            PlaneMetadata mitoticMetadata;
            if (mitoticCheck)
            {
                ObtainSourceDataAs16Bit(sourceData, imageNames[1].GetValue(), out mitoticPixels, out mitoticMetadata);
            }

            Pixels16 apoptoticPixels = null;
            // Slot 2 is read only when the apoptotic feature is switched on, and is handled the
            // same way as the mitotic slot.
            var apoptoticCheck = typedParameters.ApoptoticFeature.UseFeature.GetValue();
            PlaneMetadata apoptoticMetadata;
            if (apoptoticCheck)
            {
                ObtainSourceDataAs16Bit(sourceData, imageNames[2].GetValue(), out apoptoticPixels, out apoptoticMetadata);
            }

            var cellCycleMap = new Pixels16(dnaContentPixels.Width, dnaContentPixels.Height);

            // Validation runs after the images are loaded, and out-of-range feature values stop
            // the run with ArgumentException before the native call.
            if (!typedParameters.DnaContentFeature.Validate())
            {
                throw new ArgumentException("DNA Content values are out of range");
            }

            if (!typedParameters.ApoptoticFeature.Validate())
            {
                throw new ArgumentException("Apoptotic Classification values are out of range");
            }

            // Both features are converted with the DNA image's metadata, even when the apoptotic
            // image has metadata of its own.
            var dnaContentMinWidth = typedParameters.DnaContentFeature.ApproximateMinimumWidthInPixels(dnaContentMetadata);
            var dnaContentMaxWidth = typedParameters.DnaContentFeature.ApproximateMaximumWidthInPixels(dnaContentMetadata);
            var dnaContentIntensity = typedParameters.DnaContentFeature.Intensity.GetValue();
            var dnaContentBackgroundMethod = typedParameters.BackgroundMethodUsed.EnumValue;
            var dnaContentBackgroundValue = typedParameters.GrayLevels.GetValue();
            var dnaContentG0G1Cutoff = typedParameters.G0G1Cutoff.GetValue();
            var dnaContentSG2Cutoff = typedParameters.SG2Cutoff.GetValue();
            var mitoticIntensity = typedParameters.MitoticIntensity.GetValue();
            var apoptoticMinWidth = typedParameters.ApoptoticFeature.ApproximateMinimumWidthInPixels(dnaContentMetadata);
            var apoptoticMaxWidth = typedParameters.ApoptoticFeature.ApproximateMaximumWidthInPixels(dnaContentMetadata);
            var apoptoticIntensity = typedParameters.ApoptoticFeature.Intensity.GetValue();
            var apoptoticStainingType = typedParameters.ApoptoticFeature.StainedArea.EnumValue;
            var rootAlgorithm = typedParameters.RootAlgorithmType.EnumValue;

            // mitoticUseStaining and apoptoticUseFeature carry the same flags that decided whether
            // slots 1 and 2 were loaded, so the native side gets flags that agree with the
            // pointers it receives.
            var cellCycleParameters = new Parameters
            {
                createResultImage = true,
                dnaContentApproximateMinimumWidth = dnaContentMinWidth,
                dnaContentApproximateMaximumWidth = dnaContentMaxWidth,
                dnaContentIntensity = dnaContentIntensity,
                dnaContentBackgroundMethod = dnaContentBackgroundMethod,
                dnaContentBackgroundValue = dnaContentBackgroundValue,
                dnaContentG0G1Cutoff = dnaContentG0G1Cutoff,
                dnaContentSG2Cutoff = dnaContentSG2Cutoff,
                mitoticUseStaining = mitoticCheck,
                mitoticIntensity = mitoticIntensity,
                apoptoticUseFeature = apoptoticCheck,
                apoptoticStainedAreaType = apoptoticStainingType,
                apoptoticApproximateMinimumWidth = apoptoticMinWidth,
                apoptoticApproximateMaximumWidth = apoptoticMaxWidth,
                apoptoticIntensity = apoptoticIntensity,
                rootAlgorithm = rootAlgorithm
            };

            // Starts null and is filled by the native call through ref, then used as the cell data
            // table.
            double[][] cells = null;
            var featureResult = new Pixels16(dnaContentPixels.Width, dnaContentPixels.Height);

            // Passes a raw pointer to each buffer with its width, height and bit depth; a false
            // return becomes TransformFunctionException.
            if (!ApplicationModules.CellCycle(dnaContentPixels.PixelData.ToPointer(), dnaContentPixels.Width, dnaContentPixels.Height, dnaContentPixels.BitDepth,
                                              mitoticPixels == null ? (void*)0 : mitoticPixels.PixelData.ToPointer(),
                                              (mitoticPixels == null) ? 0 : mitoticPixels.Width,
                                              (mitoticPixels == null) ? 0 : mitoticPixels.Height,
                                              (mitoticPixels == null) ? 0 : mitoticPixels.BitDepth,
                                              apoptoticPixels == null ? (void*)0 : apoptoticPixels.PixelData.ToPointer(),
                                              (apoptoticPixels == null) ? 0 : apoptoticPixels.Width,
                                              (apoptoticPixels == null) ? 0 : apoptoticPixels.Height,
                                              (apoptoticPixels == null) ? 0 : apoptoticPixels.BitDepth,
                                              featureResult.PixelData.ToPointer(),
                                              featureResult.Width, featureResult.Height, featureResult.BitDepth,
                                              cellCycleMap.PixelData.ToPointer(),
                                              cellCycleMap.Width, cellCycleMap.Height, cellCycleMap.BitDepth,
                                              cellCycleParameters, ref cells))
            {
                throw new TransformFunctionException("An error occurred while running transform");
            }

            var metadata = dnaContentMetadata;
            // The table is converted to calibrated area with the DNA metadata and argument 8
            // before it is added, so the stored results are already calibrated.
            Calibration.ConvertToCalibratedArea(metadata, cells, 8);
            AddCellDataResults(resultData, cells);

            // Both native outputs go to the subclass with OutputMaskNames; the base adds neither
            // image itself.
            ProcessAndAddResultSegmentationData(resultData, dnaContentMetadata, featureResult, cellCycleMap, parameters.OutputMaskNames);

            // Inputs are released only after the subclass has used the outputs, and the optional
            // images only if they were loaded.
            dnaContentPixels.Release();

            if (mitoticPixels != null)
            {
                mitoticPixels.Release();
            }
            if (apoptoticPixels != null)
            {
                apoptoticPixels.Release();
            }
        }

        /// <summary>
        /// Returns the static dictionary itself, so a change made through it is seen by every
        /// instance of every subclass.
        /// </summary>
        protected Dictionary<int, Color> FeatureColorMapping
        {
            get
            {
                return s_featureColorMapping;
            }
        }

        /// <summary>
        /// Subclass hook that gets the feature image and the cell map, both sized like the DNA
        /// image, and writes them to resultData under the given mask names.
        /// </summary>
        protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames);
    }
}
