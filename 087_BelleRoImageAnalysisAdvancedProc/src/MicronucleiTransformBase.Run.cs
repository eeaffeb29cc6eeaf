/*
 * Runs micronucleus analysis on a nucleus image and on up to four optional channel images:
 * apoptotic, necrotic, probe A and probe B. Run checks the parameters and reads every threshold.
 * It converts widths and distances from calibrated units to pixels using the nucleus plane's
 * metadata. It then passes all pixel buffers and a single Parameters block to the native
 * ApplicationModules.Micronuclei routine. When that routine succeeds, the area columns it returns
 * are converted back to calibrated units and stored as cell data. The feature, overlay and
 * cell-map images it filled go to the subclass's ProcessAndAddResultSegmentationData, and then the
 * input images are released.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Media;
	using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
	using BelleRo.ImageAnalysis.Core;
	using BelleRo.Utilities.BaseTypes;
	using BelleRo.Utilities.Image;
	using BelleRo.Utilities.Parameters;
	using BelleRo.Utilities.Transforms;
	using MMPrims = BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Micronuclei;

	public abstract partial class MicronucleiTransformBase {
		/// <summary>
		/// Needs MicronucleiInputParameters and MultipleInputImageNames in the parameters. Image
		/// slot 0 is always read; slots 1 to 4 are read only when their feature flag is on.
		/// </summary>
		[SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
		public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData) {
			base.Run(parameters, sourceData, resultData);

			// Get the parameters out.
			var inputParameters = parameters.InputParameters as MicronucleiInputParameters;
			// The "as" cast yields null for any other parameter type, so a mismatched transform
			// fails here with ArgumentException rather than with a null dereference further down.
			if (inputParameters == null) {
				throw new ArgumentException("Transform parameters not valid for this transform");
			}

			// The names are indexed by fixed position below: 0 is the nuclei image, 1 apoptotic, 2
			// necrotic, 3 probe A, 4 probe B.
			var inputNames = parameters.InputImageNames as MultipleInputImageNames;
			if (inputNames == null) {
				throw new ArgumentException("parameters do not match transform");
			}

			Pixels16 sourcePixels;
			PlaneMetadata planeMetadata;
			// The metadata of this plane is the only calibration reference used for every width,
			// distance and area conversion in this method.
			ObtainSourceDataAs16Bit(sourceData, inputNames[0].GetValue(), out sourcePixels, out planeMetadata);

			// Sized like the source image and filled by the native routine through its pointer,
			// then handed on as the cell map for the segmentation output.
			var cellMap = new Pixels16(sourcePixels.Width, sourcePixels.Height);

			// Validate the inputs.
			if (!inputParameters.NucleiFeature.Validate()) {
				throw new ArgumentException("Nuclei values are out of range");
			}

			// Both features are validated before either is asked for pixel widths, so out-of-range
			// settings stop the run before any native work.
			if (!inputParameters.MicronucleiFeature.Validate()) {
				throw new ArgumentException("Micronuclei values are out of range");
			}

			// Extract all of the feature parameters.
			Int32 nucleiApproximateMinimumWidth = inputParameters.NucleiFeature.ApproximateMinimumWidthInPixels(planeMetadata);
			// Widths are turned into pixel counts through the plane metadata, so the same setting
			// gives different pixel widths on planes with different calibration.
			Int32 nucleiApproximateMaximumWidth = inputParameters.NucleiFeature.ApproximateMaximumWidthInPixels(planeMetadata);
			Int32 nucleiIntensity = inputParameters.NucleiFeature.Intensity.GetValue();
			// Kept in calibrated units here; it is converted to pixels only when the filter
			// parameters are built.
			Double nucleiMaxPolynucleatedDistance = inputParameters.NucleiMaxPolynucleatedDistance.GetValue();
			Int32 nucleiMitoticMinimumIntensity = inputParameters.NucleiMitoticMinimumIntensity.GetValue();
			Int32 nucleiMitoticMinimumCoverage = inputParameters.NucleiMitoticMinimumCoverage.GetValue();

			Int32 micronucleiApproximateMinimumWidth = inputParameters.MicronucleiFeature.ApproximateMinimumWidthInPixels(planeMetadata);
			Int32 micronucleiApproximateMaximumWidth = inputParameters.MicronucleiFeature.ApproximateMaximumWidthInPixels(planeMetadata);
			Int32 micronucleiIntensity = inputParameters.MicronucleiFeature.Intensity.GetValue();
			// Both micronucleus distance limits, like the grouping distance, go through
			// Calibration.ConvertToUncalibratedDistance with the nucleus plane's metadata.
			Double micronucleiMinimumNucleusDistance = inputParameters.MicronucleiMinimumNucleusDistance.GetValue();
			Double micronucleiMaximumNucleusDistance = inputParameters.MicronucleiMaximumNucleusDistance.GetValue();
			Boolean excludeBorderNuclei = inputParameters.ExcludeBorderNuclei.GetValue();

			// Each optional channel has a use flag plus a minimum intensity and a minimum
			// coverage; the flag also decides whether its image is read at all.
			var apoptoticUseFeature = inputParameters.ApoptoticUseFeature.GetValue();
			var apoptoticMinimumIntensity = inputParameters.ApoptoticMinimumIntensity.GetValue();
			var apoptoticMinimumCoverage = inputParameters.ApoptoticMinimumCoverage.GetValue();

			var necroticUseFeature = inputParameters.NecroticUseFeature.GetValue();
			var necroticMinimumIntensity = inputParameters.NecroticMinimumIntensity.GetValue();
			var necroticMinimumCoverage = inputParameters.NecroticMinimumCoverage.GetValue();

			var probeAUseFeature = inputParameters.ProbeAUseFeature.GetValue();
			var probeAMinimumIntensity = inputParameters.ProbeAMinimumIntensity.GetValue();
			var probeAMinimumCoverage = inputParameters.ProbeAMinimumCoverage.GetValue();

			var probeBUseFeature = inputParameters.ProbeBUseFeature.GetValue();
			var probeBMinimumIntensity = inputParameters.ProbeBMinimumIntensity.GetValue();
			var probeBMinimumCoverage = inputParameters.ProbeBMinimumCoverage.GetValue();

			// Extract the other input parameters
			PlaneMetadata apoptoticPlaneMetadata;
			// Stays null while the feature is off. The native call then gets a null pointer with
			// zero width, height and bit depth, and Release is skipped.
			var apoptoticPixels = default(Pixels16);
			if (apoptoticUseFeature) {
				ObtainSourceDataAs16Bit(sourceData, inputNames[1].GetValue(), out apoptoticPixels, out apoptoticPlaneMetadata);
			}

			PlaneMetadata necroticPlaneMetadata;
			var necroticPixels = default(Pixels16);
			if (necroticUseFeature) {
				// Slot positions are fixed, so with only necrotic enabled slot 2 is still the one
				// read, whatever slots 1, 3 and 4 hold.
				ObtainSourceDataAs16Bit(sourceData, inputNames[2].GetValue(), out necroticPixels, out necroticPlaneMetadata);
			}

			PlaneMetadata probeAPlaneMetadata;
			var probeAPixels = default(Pixels16);
			if (probeAUseFeature) {
				ObtainSourceDataAs16Bit(sourceData, inputNames[3].GetValue(), out probeAPixels, out probeAPlaneMetadata);
			}

			PlaneMetadata probeBPlaneMetadata;
			var probeBPixels = default(Pixels16);
			if (probeBUseFeature) {
				// Probe B always comes from slot 4. Enabling only probe B still requires the name
				// list to reach that index.
				ObtainSourceDataAs16Bit(sourceData, inputNames[4].GetValue(), out probeBPixels, out probeBPlaneMetadata);
			}

			// Create the parameters for the root filter
			var filterParameters = new MMPrims.Parameters {
				createResultImage = true,

				nucleiApproximateMinimumWidth = nucleiApproximateMinimumWidth,
				nucleiApproximateMaximumWidth = nucleiApproximateMaximumWidth,
				nucleiIntensity = nucleiIntensity,
				nucleiMitoticIntensity = nucleiMitoticMinimumIntensity,
				nucleiMitoticCoverage = nucleiMitoticMinimumCoverage,
				nucleiGroupingDistance = Calibration.ConvertToUncalibratedDistance(planeMetadata, nucleiMaxPolynucleatedDistance),

				micronucleiApproximateMinimumWidth = micronucleiApproximateMinimumWidth,
				micronucleiApproximateMaximumWidth = micronucleiApproximateMaximumWidth,
				micronucleiIntensity = micronucleiIntensity,
				micronucleiMinimumDistance = Calibration.ConvertToUncalibratedDistance(planeMetadata, micronucleiMinimumNucleusDistance),
				micronucleiMaximumDistance = Calibration.ConvertToUncalibratedDistance(planeMetadata, micronucleiMaximumNucleusDistance),

				excludeBorderNuclei = excludeBorderNuclei,

				apoptoticUseFeature = apoptoticUseFeature,
				apoptoticMinimumIntensity = apoptoticMinimumIntensity,
				apoptoticMinimumCoverage = apoptoticMinimumCoverage,

				necroticUseFeature = necroticUseFeature,
				necroticMinimumIntensity = necroticMinimumIntensity,
				necroticMinimumCoverage = necroticMinimumCoverage,

				probeAUseFeature = probeAUseFeature,
				probeAMinimumIntensity = probeAMinimumIntensity,
				probeAMinimumCoverage = probeAMinimumCoverage,

				probeBUseFeature = probeBUseFeature,
				probeBMinimumIntensity = probeBMinimumIntensity,
				probeBMinimumCoverage = probeBMinimumCoverage
			};

			// Filled by the native routine through the ref argument. Later steps address its
			// columns by position: the calibration step converts columns 12, 15, 20, 23, 26 and 29
			// of every row from pixel area to calibrated area.
			double[][] outputResults = null;
			// Overlay and feature images are allocated at the source size before the call, because
			// the native routine writes into their raw buffers instead of creating them.
			var outputOverlay = new Pixels16(sourcePixels.Width, sourcePixels.Height);
			var outputFeature = new Pixels16(sourcePixels.Width, sourcePixels.Height);
			// Raw pointers are passed, which is why the method is unsafe. Each buffer travels with
			// its width, height and bit depth so the routine can check sizes, and disabled
			// channels pass null and zeros.
			if (!ApplicationModules.Micronuclei(sourcePixels.PixelData.ToPointer(), sourcePixels.Width, sourcePixels.Height, sourcePixels.BitDepth,
					apoptoticPixels != null ? apoptoticPixels.PixelData.ToPointer() : null, apoptoticPixels != null ? apoptoticPixels.Width : 0, apoptoticPixels != null ? apoptoticPixels.Height : 0, apoptoticPixels != null ? apoptoticPixels.BitDepth : 0,
					necroticPixels != null ? necroticPixels.PixelData.ToPointer() : null, necroticPixels != null ? necroticPixels.Width : 0, necroticPixels != null ? necroticPixels.Height : 0, necroticPixels != null ? necroticPixels.BitDepth : 0,
					probeAPixels != null ? probeAPixels.PixelData.ToPointer() : null, probeAPixels != null ? probeAPixels.Width : 0, probeAPixels != null ? probeAPixels.Height : 0, probeAPixels != null ? probeAPixels.BitDepth : 0,
					probeBPixels != null ? probeBPixels.PixelData.ToPointer() : null, probeBPixels != null ? probeBPixels.Width : 0, probeBPixels != null ? probeBPixels.Height : 0, probeBPixels != null ? probeBPixels.BitDepth : 0,
					outputFeature.PixelData.ToPointer(), outputFeature.Width, outputFeature.Height, outputFeature.BitDepth,
					outputOverlay.PixelData.ToPointer(), outputOverlay.Width, outputOverlay.Height, outputOverlay.BitDepth,
					cellMap.PixelData.ToPointer(), cellMap.Width, cellMap.Height, cellMap.BitDepth,
					filterParameters, ref outputResults)) {
				// A false return from the native routine is reported as
				// TransformFunctionException, and the results array is not read in that case.
				throw new TransformFunctionException("An error occurred while running transform");
			}

			// Convert the area values to be calibrated
			Calibration.ConvertToCalibratedArea(planeMetadata, outputResults, new int[] { 12, 15, 20, 23, 26, 29 });

			// Set values into the result data, ready for the data collection
			AddCellDataResults(resultData, outputResults);

			// Create secondary output images
			ProcessAndAddResultSegmentationData(resultData, planeMetadata, outputFeature, outputOverlay, cellMap, parameters.OutputMaskNames);

			// Release everything
			GC.KeepAlive(outputOverlay);
			// The source image is always released, and each optional image only when its feature
			// flag caused it to be read.
			sourcePixels.Release();
			if (apoptoticPixels != null) {
				apoptoticPixels.Release();
			}
			if (necroticPixels != null) {
				necroticPixels.Release();
			}
			if (probeAPixels != null) {
				probeAPixels.Release();
			}
			if (probeBPixels != null) {
				probeBPixels.Release();
			}
		}
	}
}
