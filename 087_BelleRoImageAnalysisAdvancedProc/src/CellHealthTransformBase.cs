/*
 * Runs the cell health analysis on three required images: all nuclei, apoptotic stain and dead
 * stain; the Health enum names the classes. Run loads image slots 0 to 2 as 16-bit pixels,
 * validates the three features of CellHealthInputParameters, packs them into a native Parameters
 * block and calls ApplicationModules.CellHealth. The returned table is area-calibrated, turned
 * into classification columns with the Health enum and added as cell data. The result image and
 * health map then go to the subclass through ProcessAndAddResultSegmentationData.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Licensing;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    public abstract class CellHealthTransformBase : TransformBase
    {
        /// <summary>
        /// Keys 1 to 4 equal the Health values, so Viable is light green, EarlyApoptotic blue,
        /// LateApoptotic magenta and Necrotic red.
        /// </summary>
        private static readonly Dictionary<int, Color> s_featureColorMapping = new Dictionary<int, Color>
        {
            { 1, Colors.LightGreen },
            { 2, Colors.Blue },
            { 3, Colors.Magenta },
            { 4, Colors.Red }
        };

        /// <summary>
        /// Starts at 1 with no zero member, and the later members take 2, 3 and 4 implicitly, so
        /// reordering them would change the values that key the color map.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
        protected enum Health
        {
            Viable = 1,
            EarlyApoptotic,
            LateApoptotic,
            Necrotic,
        }

        protected CellHealthTransformBase(string uniqueId, int version)
            : base(uniqueId, version)
        {
        }

        /// <summary>
        /// Gated on the cell health module license feature.
        /// </summary>
        public override bool IsLicensed
        {
            get
            {
                return License.IsFeatureEnabled("Cell Health Application Module");
            }
        }

        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);

            var typedParameters = parameters.InputParameters as CellHealthInputParameters;

            if (typedParameters == null)
            {
                throw new ArgumentException("Transform parameters not valid for this transform");
            }

            var imageNames = parameters.InputImageNames as MultipleInputImageNames;
            if (imageNames == null)
            {
                throw new ArgumentException("parameters do not match transform");
            }

            Pixels16 allNucleiPixels;
            PlaneMetadata metadata;

            // All three slots are read unconditionally, unlike the cell cycle transform; the first
            // image's metadata drives every width conversion below.
            ObtainSourceDataAs16Bit(sourceData, imageNames[0].GetValue(), out allNucleiPixels, out metadata);

            Pixels16 apoptoticPixels;
            PlaneMetadata apoptoticMetadata;

            ObtainSourceDataAs16Bit(sourceData, imageNames[1].GetValue(), out apoptoticPixels, out apoptoticMetadata);

            Pixels16 deadPixels;
            PlaneMetadata deadMetadata;

            ObtainSourceDataAs16Bit(sourceData, imageNames[2].GetValue(), out deadPixels, out deadMetadata);

            // The map and result buffers take the size of the all-nuclei image.
            var cellHealthMap = new Pixels16(allNucleiPixels.Width, allNucleiPixels.Height);

            // Each feature is checked in turn, and the first failure throws with a message naming
            // that feature.
            if (!typedParameters.AllNucleiFeature.Validate())
            {
                throw new ArgumentException("All Nuclei values are out of range");
            }
            if (!typedParameters.ApoptoticFeature.Validate())
            {
                throw new ArgumentException("Apoptotic Staining values are out of range");
            }
            if (!typedParameters.DeadFeature.Validate())
            {
                throw new ArgumentException("Dead Staining values are out of range");
            }

            // Every width is converted with the all-nuclei metadata, including the widths for the
            // apoptotic and dead features.
            var allNucleiMinWidth = typedParameters.AllNucleiFeature.ApproximateMinimumWidthInPixels(metadata);
            var allNucleiMaxWidth = typedParameters.AllNucleiFeature.ApproximateMaximumWidthInPixels(metadata);
            var allNucleiIntensity = typedParameters.AllNucleiFeature.Intensity.GetValue();
            var apoptoticMinWidth = typedParameters.ApoptoticFeature.ApproximateMinimumWidthInPixels(metadata);
            var apoptoticMaxWidth = typedParameters.ApoptoticFeature.ApproximateMaximumWidthInPixels(metadata);
            var apoptoticIntensity = typedParameters.ApoptoticFeature.Intensity.GetValue();
            var apoptoticStainedArea = typedParameters.ApoptoticFeature.StainedArea.EnumValue;
            var deadMinWidth = typedParameters.DeadFeature.ApproximateMinimumWidthInPixels(metadata);
            var deadMaxWidth = typedParameters.DeadFeature.ApproximateMaximumWidthInPixels(metadata);
            var deadIntensity = typedParameters.DeadFeature.Intensity.GetValue();
            var deadStainedArea = typedParameters.DeadFeature.StainedArea.EnumValue;

            // allNucleiStainedArea is fixed to Nucleus here, while the apoptotic and dead areas
            // come from the user's StainedArea choices.
            var tbAPIParameters = new Primitives.CellHealth.Parameters
            {
                allNucleiApproximateMinimumWidth = allNucleiMinWidth,
                allNucleiApproximateMaximumWidth = allNucleiMaxWidth,
                allNucleiIntensity = allNucleiIntensity,
                allNucleiStainedArea = StainedAreaType.Nucleus,
                apoptoticApproximateMinimumWidth = apoptoticMinWidth,
                apoptoticApproximateMaximumWidth = apoptoticMaxWidth,
                apoptoticIntensity = apoptoticIntensity,
                apoptoticStainedArea = apoptoticStainedArea,
                deadApproximateMinimumWidth = deadMinWidth,
                deadApproximateMaximumWidth = deadMaxWidth,
                deadIntensity = deadIntensity,
                deadStainedArea = deadStainedArea,
                createResultImage = true,
                rootAlgorithm = typedParameters.RootAlgorithmType.EnumValue
            };

            // Filled by the native call through ref and used as the source for every table step
            // after it.
            double[][] allNuclei = null;
            var cellHealthResult = new Pixels16(allNucleiPixels.Width, allNucleiPixels.Height);

            // No pointer needs a null check here because all three images were loaded; a false
            // return becomes TransformFunctionException.
            if (!ApplicationModules.CellHealth(allNucleiPixels.PixelData.ToPointer(), allNucleiPixels.Width, allNucleiPixels.Height, allNucleiPixels.BitDepth,
                                               apoptoticPixels.PixelData.ToPointer(), apoptoticPixels.Width, apoptoticPixels.Height, apoptoticPixels.BitDepth,
                                               deadPixels.PixelData.ToPointer(), deadPixels.Width, deadPixels.Height, deadPixels.BitDepth,
                                               cellHealthResult.PixelData.ToPointer(), cellHealthResult.Width, cellHealthResult.Height, cellHealthResult.BitDepth,
                                               cellHealthMap.PixelData.ToPointer(), cellHealthMap.Width, cellHealthMap.Height, cellHealthMap.BitDepth,
                                               tbAPIParameters,
                                               ref allNuclei))

            {
                throw new TransformFunctionException("An error occurred while running transform");
            }

            // Calibration uses argument 2 here, against 8 in the cell cycle transform, and runs
            // before the classification columns are built from the same table.
            Calibration.ConvertToCalibratedArea(metadata, allNuclei, 2);
            // CreateClassificationColumns gets the calibrated table, argument 1 and the Health
            // enum type; its result, not allNuclei, is what goes to AddCellDataResults.
            double[][] cellHealthData = AnalysisHelperFunctions.CreateClassificationColumns(allNuclei, 1, typeof(Health));
            AddCellDataResults(resultData, cellHealthData);
            ProcessAndAddResultSegmentationData(resultData, metadata, cellHealthResult, cellHealthMap, parameters.OutputMaskNames);

            // Inputs are released only after the subclass has used the outputs.
            allNucleiPixels.Release();
            apoptoticPixels.Release();
            deadPixels.Release();
        }

        /// <summary>
        /// Returns the shared static dictionary, so changes made through it reach every instance.
        /// </summary>
        protected Dictionary<int, Color> FeatureColorMapping
        {
            get
            {
                return s_featureColorMapping;
            }
        }

        protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames);
    }
}
