/*
 * Runs the translocation algorithm with every setting taken from
 * TranslocationEnhancedInputParameters. Run loads two 16-bit images: the first supplies the
 * metadata used for calibration, and the second is the probed image. It converts user values into
 * pixel units and calls the native ApplicationModules.Translocation routine. On success it stores
 * per-row data and hands the classification image and cell map to the subclass's
 * ProcessAndAddResultSegmentationData. A static map gives a display color for each of the four
 * classification levels.
 */
using System;
using System.Collections.Generic;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using Translocation = BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Translocation;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Licensing;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
	/// <summary>
	/// Serves as a base class for translocation enhanced transformations.
	/// Provides common definitions/functionality.
	/// </summary>
	public abstract class TranslocationEnhancedTransformBase : TransformBase
	{
		#region Constants

		/// <summary>
		/// Classification levels 1 to 4, used as keys of the color map.
		/// </summary>
		protected const int TranslocationEnhancedMaskLevelIntensityNegativeOuter = 1;
		protected const int TranslocationEnhancedMaskLevelIntensityNegativeInner = 2;
		protected const int TranslocationEnhancedMaskLevelIntensityPositiveInner = 3;
		protected const int TranslocationEnhancedMaskLevelIntensityPositiveOuter = 4;

		#endregion

		#region Abstract Methods

		/// <summary>
		/// Called only after a successful native run, with the classification image as
		/// featureResult plus the cell map; subclasses turn these into output masks named by
		/// outputNames.
		/// </summary>
		protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
																	Pixels featureResult, Pixels cellMap,
																	StringParameterSuite outputNames);
		#endregion

		#region Properties

		/// <summary>
		/// Returns the single static dictionary, so any change made through it is seen by every
		/// instance.
		/// </summary>
		protected Dictionary<int, System.Windows.Media.Color> FeatureColorMapping
		{
			get { return s_featureColorMapping; }
		}

		#endregion

		#region Constructors

		protected TranslocationEnhancedTransformBase(string uniqueId, int version)
			: base(uniqueId, version)
		{
		}

		#endregion

		#region Methods

		public override bool IsLicensed
		{
			get { return License.IsFeatureEnabled("Translocation Application Module"); }
		}

		[SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
		public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
		{
			base.Run(parameters, sourceData, resultData);
			// Both casts must succeed, or Run throws ArgumentException before any image is loaded.
			var inputParams = parameters.InputParameters as TranslocationEnhancedInputParameters;
			if (inputParams == null)
			{
				throw new ArgumentException("Transform parameters not valid for this transform");
			}
			var sourceImageNames = parameters.InputImageNames as MultipleInputImageNames;
			if (sourceImageNames == null)
			{
				throw new ArgumentException("parameters do not match transform");
			}
			Pixels16 sourceImage;
			PlaneMetadata trinucMetadata;
			// Index 0 is the image whose metadata drives every calibration below; index 1 is the
			// probed image.
			ObtainSourceDataAs16Bit(sourceData, sourceImageNames[0].GetValue(), out sourceImage, out trinucMetadata);
			Pixels16 probedSourceImage;
			PlaneMetadata probedMetadata;
			ObtainSourceDataAs16Bit(sourceData, sourceImageNames[1].GetValue(), out probedSourceImage, out probedMetadata);

			// Output buffers take the size of the first image, while the probed image is passed
			// with its own width and height.
			var classificationResult = new Pixels16(sourceImage.Width, sourceImage.Height);

			// Validation happens before any compartment value is read, so out-of-range settings
			// fail before the native call.
			if (!inputParams.CompartmentsFeature.Validate())
			{
				throw new ArgumentException("Compartments values are out of range");
			}
			int approximateMaximumWidthInPixels = inputParams.CompartmentsFeature.ApproximateMaximumWidthInPixels(trinucMetadata);
			int compartmentMinimumIntensity = inputParams.CompartmentsFeature.Intensity.GetValue();
			int compartmentMaximumIntensity = inputParams.CompartmentsMaximumIntensity.GetValue();
			// User areas are in calibrated units; the native routine receives pixel areas.
			int compartmentMinimumArea = Calibration.ConvertToUncalibratedArea(trinucMetadata, inputParams.CompartmentsMinimumArea.GetValue());
			int compartmentMaximumArea = Calibration.ConvertToUncalibratedArea(trinucMetadata, inputParams.CompartmentsMaximumArea.GetValue());
			bool compartmentAutoSeparate = inputParams.CompartmentsAutoSeparate.GetValue();
			// These distances are converted with the distance conversion, unlike the true areas
			// above.
			int regionInnerDistance = Calibration.ConvertToUncalibratedDistance(trinucMetadata, inputParams.RegionInnerDistance.GetValue());
			int regionOuterDistance = Calibration.ConvertToUncalibratedDistance(trinucMetadata, inputParams.RegionOuterDistance.GetValue());
			int regionOuterWidth = Calibration.ConvertToUncalibratedDistance(trinucMetadata, inputParams.RegionOuterWidth.GetValue());
			Translocation.BackgroundMethod probeBackgroundMethod = inputParams.ProbeBackgroundMethod.EnumValue;
			double probeBackgroundValue = inputParams.ProbeGrayLevel.GetValue();
			Translocation.ClassifyMethod probeClassifyMethod = inputParams.ProbeClassifyMethod.EnumValue;
			Translocation.ClassifyRelation probeClassifyRelation = inputParams.ProbeClassifyRelation.EnumValue;
			double probeClassifyValue = inputParams.ProbeClassifyConstant.GetValue();
			RootAlgorithm rootAlgorithmType = inputParams.RootAlgorithmType.EnumValue;

			// The width band comes from one approximate width using integer arithmetic. For 10
			// pixels, the minimum is 2*10/3 = 6 and the maximum is 3*10/2 = 15.
			var transParams = new Translocation.Parameters
			{
				createResultImage = true,
				compartmentAppoximateMinimumWidth = 2 * approximateMaximumWidthInPixels / 3,
				compartmentAppoximateMaximumWidth = 3 * approximateMaximumWidthInPixels / 2,
				compartmentMinimumIntensity = compartmentMinimumIntensity,
				compartmentMaximumIntensity = compartmentMaximumIntensity,
				compartmentMinimumArea = compartmentMinimumArea,
				compartmentMaximumArea = compartmentMaximumArea,
				compartmentAutoSeparate = compartmentAutoSeparate,
				regionInnerDistance = regionInnerDistance,
				regionOuterDistance = regionOuterDistance,
				regionOuterWidth = regionOuterWidth,
				probeBackgroundMethod = probeBackgroundMethod,
				probeBackgroundValue = probeBackgroundValue,
				probeClassifyMethod = probeClassifyMethod,
				probeClassifyRelation = probeClassifyRelation,
				probeClassifyValue = probeClassifyValue,
				rootAlgorithm = rootAlgorithmType,
			};

			// Receives the result table from the native call through ref.
			double[][] borderData = null;
			var cellMap = new Pixels16(sourceImage.Width, sourceImage.Height);
			// The native routine reads and writes the pixel buffers through raw pointers, which is
			// why Run is unsafe. It returns false on failure.
			if (ApplicationModules.Translocation(
				sourceImage.PixelData.ToPointer(), sourceImage.Width, sourceImage.Height,
				sourceImage.BitDepth,
				probedSourceImage.PixelData.ToPointer(), probedSourceImage.Width, probedSourceImage.Height,
				probedSourceImage.BitDepth,
				cellMap.PixelData.ToPointer(), cellMap.Width, cellMap.Height, cellMap.BitDepth,
				classificationResult.PixelData.ToPointer(), classificationResult.Width, classificationResult.Height,
				classificationResult.BitDepth,
				transParams, ref borderData))
			{
				// Columns 4, 5, 1 and 18 of the raw table are converted from pixel to calibrated
				// area before storing. The raw column layout is kept here, unlike the plain
				// transform, which remaps columns first.
				Calibration.ConvertToCalibratedArea(trinucMetadata, borderData, new[] { 4, 5, 1, 18 });
				this.AddCellDataResults(resultData, borderData);
				this.ProcessAndAddResultSegmentationData(resultData, trinucMetadata, classificationResult,
					   cellMap, parameters.OutputMaskNames);
			}
			else
			{
				// A failed run throws, so no cell data or masks are added.
				throw new TransformFunctionException("An error occurred while running transform");
			}

			sourceImage.Release();
			probedSourceImage.Release();
		}
		#endregion

		#region PrivateMembers

		/// <summary>
		/// Negative levels get reds and positive levels get greens. Hue tells the two classes
		/// apart, and shade tells inner from outer.
		/// </summary>
		static readonly Dictionary<int, System.Windows.Media.Color> s_featureColorMapping = new Dictionary<int, System.Windows.Media.Color>
        {
            { TranslocationEnhancedMaskLevelIntensityNegativeOuter,System.Windows.Media.Colors.DarkRed},
            { TranslocationEnhancedMaskLevelIntensityNegativeInner,System.Windows.Media.Colors.Red},
            { TranslocationEnhancedMaskLevelIntensityPositiveInner,System.Windows.Media.Colors.Green},
            { TranslocationEnhancedMaskLevelIntensityPositiveOuter,System.Windows.Media.Colors.LightGreen},
        };
		#endregion
	}

}
