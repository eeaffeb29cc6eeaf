using System;
using System.Collections.Generic;
using System.Windows.Media;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.NeuriteTracing;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
	/// <summary>
	/// The base class for all transforms implementing Neurite Tracing, with derived implementations such as
	/// Neurite Analysis, Neurite Outgrowth, and Spine Analysis.
	/// </summary>
	public abstract class NeuriteTracingTransformBase : TransformBase
	{
		/// <summary>
		/// The keys are the feature type codes produced by the tracing routine, mapped to display
		/// colours. Several keys share one colour.
		/// </summary>
		private static readonly Dictionary<int, Color> s_featureColorMapping = new Dictionary<int, Color>
		                                                                       	{
		                                                                       		{1, Colors.LightGreen},
		                                                                       		{2, Colors.Yellow},
		                                                                       		{3, Colors.SlateBlue},
		                                                                       		{4, Colors.Tomato},
		                                                                       		{5, Colors.Tomato},
		                                                                       		{6, Colors.Tomato}
		                                                                       	};

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="uniqueId"></param>
		/// <param name="version"></param>
		protected NeuriteTracingTransformBase(string uniqueId, int version) : base(uniqueId, version)
		{
		}

		/// <summary>
		/// Map from feature type to color
		/// </summary>
		protected Dictionary<Int32, Color> FeatureColorMapping
		{
			get
			{
				return s_featureColorMapping;
			}
		}

		/// <summary>
		/// Indicates whether Neurite Tracing transforms are licensed.
		/// </summary>
		public override bool IsLicensed
		{
			get
			{
				// The license check uses this exact feature name string. All derived transforms
				// are licensed together.
				return Licensing.License.IsFeatureEnabled("Neurite Tracing Application Module");
			}
		}

		/// <summary>
		/// Build a set of cell data results and cell segmentation data, 
		/// </summary>
		/// <param name="isShollRingDisplayed">True if Sholl rings are displayed with cell segmentation</param>
		/// <param name="shollRingRadius">Radius offset between concentric Sholl rings</param>
		/// <param name="numberOfRings">The number of sholl rings to display</param>
		/// <param name="cellDataResults">From the results of the Neurite Tracing call, this lists the X/Y/Width/Height dimensions of each detected cell to be segmented
		/// If cellDataResults does not have any entries, no segmentation will be built</param>
		/// <param name="resultData">The data sink which will receive the cell result data and segmentation results</param>
		/// <param name="metadata">Metadata of the input image plane</param>
		/// <param name="featureResult">Result of the Neurite Tracing featureResult call (white pixel indicates supplied feature has been detected in source image)</param>
		/// <param name="cellMap">Result of the Neurite Tracing cellMap call (each white is blob is a separate cell; can overlap with neighbors)</param>
		/// <param name="outputNames">The name of the output feature.</param>
		protected abstract void ProcessAndAddResultSegmentationData(bool isShollRingDisplayed, int shollRingRadius, int numberOfRings, IEnumerable<double[]> cellDataResults, IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames);

		/// <summary>
		/// Run the neurite tracing transform
		/// </summary>
		/// <param name="parameters">Parameters returned from InputParameters, Setup, or extended FromXml calls</param>
		/// <param name="sourceData">The cell image</param>
		/// <param name="resultData">a non-null empty data set</param>
		/// <exception cref="ArgumentException">If parameters or data not properly specified</exception>
		/// <exception cref="TransformFunctionException">If there's an internal error in the transform function</exception>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
		public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
		{
			// validate parameters
			base.Run(parameters, sourceData, resultData);
			// base.Run comes first to validate the general arguments. After that, the parameters
			// must be this transform's own type.
			var inputParameters = parameters.InputParameters as NeuriteTracingInputParameters;
			if (inputParameters == null)
			{
				throw new ArgumentException("Transform parameters not valid for this transform");
			}
			// Three input images are read by index 0, 1 and 2, so the names must be a
			// multiple-input set with at least three entries.
			var inputNames = parameters.InputImageNames as MultipleInputImageNames;
			if (inputNames == null)
			{
				throw new ArgumentException("parameters do not match transform");
			}

			// extract source channels
			Pixels16 source1;
			// Only the first channel's metadata is kept. Calibration and the output sizes both
			// rely on it, so every channel is assumed to share the first one's calibration.
			PlaneMetadata metadata;
			base.ObtainSourceDataAs16Bit(sourceData, inputNames[0].GetValue(), out source1, out metadata);
			Pixels16 source2;
			PlaneMetadata metadata2;
			base.ObtainSourceDataAs16Bit(sourceData, inputNames[1].GetValue(), out source2, out metadata2);
			Pixels16 source3;
			PlaneMetadata metadata3;
			base.ObtainSourceDataAs16Bit(sourceData, inputNames[2].GetValue(), out source3, out metadata3);

			// prepare output data
			Pixels16 featureResult = new Pixels16(source1.Width, source1.Height);

			// convert inputs:
			Primitives.NeuriteTracing.IlluminationType illuminationType = inputParameters.IlluminationTypeUsed.EnumValue;
			// The parameters are read in calibrated units. Distances are converted with the first
			// channel's calibration when the native structure is built below.
			Primitives.NeuriteTracing.AlgorithmType algorithmType = inputParameters.AlgorithmTypeUsed.EnumValue;
			double cellBodiesMaximumWidth = inputParameters.CellBodiesFeature.ApproximateMaximumWidth.GetValue();
			double cellBodiesMinimumWidth = inputParameters.CellBodiesFeature.ApproximateMinimumWidth.GetValue();
			Int32 cellBodiesIntensity = inputParameters.CellBodiesFeature.Intensity.GetValue();
			double cellBodiesRoundness = inputParameters.CellBodyRoundness.GetValue();
			Boolean nuclearUse = inputParameters.NuclearStainFeature.UseFeature.GetValue();
			double nuclearMinimumWidth = inputParameters.NuclearStainFeature.ApproximateMinimumWidth.GetValue();
			double nuclearMaximumWidth = inputParameters.NuclearStainFeature.ApproximateMaximumWidth.GetValue();
			Int32 nuclearIntensity = inputParameters.NuclearStainFeature.Intensity.GetValue();
			double outgrowthsMinimumWidth = inputParameters.OutgrowthsFeature.ApproximateMinimumWidth.GetValue();
			double outgrowthsMaximumWidth = inputParameters.OutgrowthsFeature.ApproximateMaximumWidth.GetValue();
			Int32 outgrowthsIntensity = inputParameters.OutgrowthsFeature.Intensity.GetValue();
			bool removeOutgrowthNotConnectedWithCell = inputParameters.RemoveOutgrowthNotConnectedWithCell.GetValue();
			double outgrowthsDetectionSensitivity = inputParameters.OutgrowthDetectionSensitivity.GetValue();
			// The UI flag means "custom gap". The native flag means "use default", so the value is
			// inverted here.
			bool useDefaultProcessConnection = !inputParameters.IsSpanningGapSpecified.GetValue();
			double maximumSpanningGap = inputParameters.MaximumSpanningGap.GetValue();
			bool shollAnalysisUse = inputParameters.IsShollAnalysisUsed.GetValue();
			double shollAnalysisRadiusIncrement = inputParameters.ShollRadiusIncrement.GetValue();
			// The radius is converted once here because the same pixel value goes to the native
			// call and to segmentation. For example, an increment of 10 at 0.5 units per pixel
			// becomes 20 pixels, assuming the usual distance divided by pixel size.
			int shollAnalysisRadiusIncrementInUncalibratedUnits = Calibration.ConvertToUncalibratedDistance(metadata, shollAnalysisRadiusIncrement);
			Int32 shollAnalysisNumberOfRings = inputParameters.ShollNumberOfRings.GetValue();
			Boolean spineFeatureUse = inputParameters.SpineDetectionFeature.UseFeature.GetValue();
			double spineMinimumWidth = inputParameters.SpineDetectionFeature.ApproximateMinimumWidth.GetValue();
			double spineMaximumWidth = inputParameters.SpineDetectionFeature.ApproximateMaximumWidth.GetValue();
			Int32 spineIntensity = inputParameters.SpineDetectionFeature.Intensity.GetValue();
			double spineRoundness = inputParameters.SpineRoundness.GetValue();
			double spineMaximumGap = inputParameters.MaximumSpineGap.GetValue();

			// Roundness, sensitivity, intensities and counts pass through unchanged. Only widths
			// and gaps are converted to pixels.
			var callParameters = new Primitives.NeuriteTracing.Parameters
			                     	{
			                     		illuminationType = illuminationType,
			                     		algorithmType = algorithmType,
			                     		cellBodiesAppoximateMinimumWidth = Calibration.ConvertToUncalibratedDistance(metadata, cellBodiesMinimumWidth),
			                     		cellBodiesAppoximateMaximumWidth = Calibration.ConvertToUncalibratedDistance(metadata, cellBodiesMaximumWidth),
			                     		cellBodiesIntensity = cellBodiesIntensity,
			                     		nuclearUse = nuclearUse,
			                     		nuclearApproximateMinimumWidth = Calibration.ConvertToUncalibratedDistance(metadata, nuclearMinimumWidth),
			                     		nuclearApproximateMaximumWidth = Calibration.ConvertToUncalibratedDistance(metadata, nuclearMaximumWidth),
			                     		nuclearIntensity = nuclearIntensity,
			                     		outgrowthsApproximateMinimumWidth = Calibration.ConvertToUncalibratedDistance(metadata, outgrowthsMinimumWidth),
			                     		outgrowthsApproximateMaximumWidth = Calibration.ConvertToUncalibratedDistance(metadata, outgrowthsMaximumWidth),
			                     		outgrowthsIntensity = outgrowthsIntensity,
			                     		removeOutgrowthNotConnectedWithCell = removeOutgrowthNotConnectedWithCell,
			                     		useDefaultProcessConnection = useDefaultProcessConnection,
			                     		processGapFillWidth = Calibration.ConvertToUncalibratedDistance(metadata, maximumSpanningGap),
			                     		shollAnalysisUse = shollAnalysisUse,
			                     		radiusIncrement = shollAnalysisRadiusIncrementInUncalibratedUnits,
			                     		numberOfRings = shollAnalysisNumberOfRings,
			                     		cellBodyRoundness = cellBodiesRoundness,
			                     		outgrowthsDetectionSensitivity = outgrowthsDetectionSensitivity,
			                     		spineFeatureUse = spineFeatureUse,
			                     		spineAppoximateMinimumWidth = Calibration.ConvertToUncalibratedDistance(metadata, spineMinimumWidth),
			                     		spineAppoximateMaximumWidth = Calibration.ConvertToUncalibratedDistance(metadata, spineMaximumWidth),
			                     		spineApproxMaxGap = Calibration.ConvertToUncalibratedDistance(metadata, spineMaximumGap),
			                     		spineItensity = spineIntensity,
			                     		spineRoundness = spineRoundness
			                     	};

			// The native routine allocates and fills this array of per-cell rows through the ref
			// argument.
			double[][] outputArray = null;
			// The cell map and feature result are allocated at the first channel's size. The
			// native routine writes into both.
			var cellMap16 = new Pixels16(source1.Width, source1.Height);

// ReSharper disable PossibleNullReferenceException
			void* pointer1 = source1.PixelData.ToPointer();
			void* pointer3 = source2.PixelData.ToPointer();
			void* pointer4 = source3.PixelData.ToPointer();
			void* pointerCellMap16 = cellMap16.PixelData.ToPointer();
			void* pointer5 = featureResult.PixelData.ToPointer();
			// A false return means the native tracing failed. The outputs are not used in that
			// case, and the exception reaches the caller.
			if (ApplicationModules.NeuriteTracing(pointer1, source1.Width, source1.Height, source1.BitDepth,
				pointer3, source2.Width, source2.Height, source2.BitDepth,
				pointer4, source3.Width, source3.Height, source3.BitDepth,
				pointerCellMap16, cellMap16.Width, cellMap16.Height, cellMap16.BitDepth,
				pointer5, featureResult.Width, featureResult.Height, featureResult.BitDepth,
				callParameters, ref outputArray) == false)
			{
				throw new TransformFunctionException("An error occurred while running transform");
			}

			// The results come back in pixels. The listed columns of each row are converted to
			// calibrated distance, and the area column separately to calibrated area (area scales
			// with the square of pixel size). Adding or moving native result columns means
			// updating these index lists.
			Calibration.ConvertToCalibratedDistance(metadata, outputArray, new[] { 1, 3, 4, 5, 9, 18, 19 });
			Calibration.ConvertToCalibratedArea(metadata, outputArray, new[] { 21 });

			// Cell results are added before segmentation, so derived classes receive rows that are
			// already calibrated. The Sholl radius is the exception and stays in pixels for
			// drawing.
			AddCellDataResults(resultData, outputArray);
			ProcessAndAddResultSegmentationData(shollAnalysisUse, shollAnalysisRadiusIncrementInUncalibratedUnits, shollAnalysisNumberOfRings, outputArray, resultData, metadata, featureResult, cellMap16, parameters.OutputMaskNames);
			// The sources are released only on success. If the native call throws, the method
			// leaves before reaching these lines.
			source1.Release();
			source2.Release();
			source3.Release();

// ReSharper restore PossibleNullReferenceException
		}
	}
}
