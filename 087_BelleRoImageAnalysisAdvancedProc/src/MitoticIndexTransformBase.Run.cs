/*
 * Runs the native mitotic index analysis on a nucleus image in slot 0 and a staining image in slot
 * 1. Both images are always read. Run validates the all-nuclei feature and converts its widths to
 * pixels using the nucleus plane's metadata. It then builds a single Parameters block in which the
 * mitotic stage reuses the all-nuclei widths. On success, column 2 of every result row is
 * converted to calibrated area and column 1 is reduced by one. The rows are stored, the overlay
 * and cell map are passed to the subclass, and both inputs are released.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
	using BelleRo.ImageAnalysis.Core;
	using BelleRo.Utilities.BaseTypes;
	using BelleRo.Utilities.Image;
	using BelleRo.Utilities.Image.Arithmetic;
	using BelleRo.Utilities.Parameters;
	using BelleRo.Utilities.Transforms;
	using MMPrims = BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.MitoticIndex;

	public abstract partial class MitoticIndexTransformBase {
		/// <summary>
		/// Needs MitoticIndexInputParameters and MultipleInputImageNames with at least two names.
		/// Otherwise ArgumentException is thrown before any native work.
		/// </summary>
		[SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
		public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData) {
			base.Run(parameters, sourceData, resultData);

			// Get the parameters out.
			var inputParameters = parameters.InputParameters as MitoticIndexInputParameters;
			if (inputParameters == null) {
				throw new ArgumentException("Transform parameters not valid for this transform");
			}

			var inputNames = parameters.InputImageNames as MultipleInputImageNames;
			if (inputNames == null) {
				throw new ArgumentException("parameters do not match transform");
			}

			Pixels16 sourcePixels;
			PlaneMetadata planeMetadata;
			ObtainSourceDataAs16Bit(sourceData, inputNames[0].GetValue(), out sourcePixels, out planeMetadata);

			var stainingPixels = default(Pixels16);
			PlaneMetadata stainingPlaneMetadata;
			// Unlike the optional micronucleus channels, the staining image is required, so slot 1
			// must always name a readable image.
			ObtainSourceDataAs16Bit(sourceData, inputNames[1].GetValue(), out stainingPixels, out stainingPlaneMetadata);

			var cellMap = new Pixels16(sourcePixels.Width, sourcePixels.Height);

			// Validate the input.
			if (!inputParameters.AllNucleiFeature.Validate()) {
				throw new ArgumentException("All Nuclei values are out of range");
			}

			// Extract all of the feature parameters.
			Int32 allNucleiApproximateMinimumWidth = inputParameters.AllNucleiFeature.ApproximateMinimumWidthInPixels(planeMetadata);
			Int32 allNucleiApproximateMaximumWidth = inputParameters.AllNucleiFeature.ApproximateMaximumWidthInPixels(planeMetadata);
			Int32 allNucleiIntensity = inputParameters.AllNucleiFeature.Intensity.GetValue();

			// Extract the transform parameters.
			Int32 mitoticIntensity = inputParameters.MitoticIntensity.GetValue();

			// Read as the enum chosen in the input parameters. The default set there is
			// RootFindingBasedOnProminence.
			RootAlgorithm rootAlgorithm = inputParameters.RootAlgorithmType.EnumValue;

			// Create the parameters for the root filter
			var filterParameters = new MMPrims.Parameters {
				createResultImage = true,

				allNucleiStainedArea = StainedAreaType.SegmentFromDarkObjects,
				allNucleiApproximateMinimumWidth = allNucleiApproximateMinimumWidth,
				allNucleiApproximateMaximumWidth = allNucleiApproximateMaximumWidth,
				allNucleiIntensity = allNucleiIntensity,

				mitoticStainedArea = StainedAreaType.SegmentFromDarkObjects,
				mitoticApproximateMinimumWidth = allNucleiApproximateMinimumWidth,
				mitoticApproximateMaximumWidth = allNucleiApproximateMaximumWidth,
				mitoticIntensity = mitoticIntensity,

				rootAlgorithm = rootAlgorithm
			};

			// Filled through the ref argument. Rows are indexed by column position in the steps
			// after the call.
			double[][] outputResults = null;
			var outputOverlay = new Pixels16(sourcePixels.Width, sourcePixels.Height);
			// The overlay and cell map are allocated at the source size and written by the routine
			// through raw pointers. A false return becomes TransformFunctionException.
			if (!ApplicationModules.MitoticIndex(sourcePixels.PixelData.ToPointer(), sourcePixels.Width, sourcePixels.Height, sourcePixels.BitDepth,
				stainingPixels.PixelData.ToPointer(), stainingPixels.Width, stainingPixels.Height, stainingPixels.BitDepth,
				outputOverlay.PixelData.ToPointer(), outputOverlay.Width, outputOverlay.Height, outputOverlay.BitDepth,
				cellMap.PixelData.ToPointer(), cellMap.Width, cellMap.Height, cellMap.BitDepth,
				filterParameters, ref outputResults)) {
				throw new TransformFunctionException("An error occurred while running transform");
			}

			// Convert the area values to be calibrated
			Calibration.ConvertToCalibratedArea(planeMetadata, outputResults, new int[] { 2 });

			// Every row's column 1 is lowered by one before storage, so a value of 2 from the
			// native routine is stored as 1.
			foreach (var row in outputResults) {
				row[1] = row[1] - 1;
			}

			// Set values into the result data, ready for the data collection
			AddCellDataResults(resultData, outputResults);

			// Create secondary output images
			ProcessAndAddResultSegmentationData(resultData, planeMetadata, outputOverlay, cellMap, parameters.OutputMaskNames);

			// Release everything
			sourcePixels.Release();
			stainingPixels.Release();
		}
	}
}
