/*
 * Segments cells in one 16-bit plane, optionally grows the found objects, and writes multi-channel
 * result data under one output mask. RunWithFeatures checks the parameters, reads the segmentation
 * plane, and then picks either a trained machine-learning model or a local-threshold nucleus
 * counter according to SegmentationMethod. The feature types and scales passed to native code are
 * cached in instance fields. Because the instance is exported as shared, those cached arrays
 * persist across calls, and they are rebuilt only when the wavelength switches between zero and
 * non-zero. CreateSegmentationTrainingResult sends training images, masks and features to the
 * native library to derive the threshold, regulation level and grow distance stored with a trained
 * model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using BelleRo;
using BelleRo.ImageAnalysis.AdvancedProcessing;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.Core;
using BelleRo.ImageAnalysis.Transforms;
using BelleRo.Primitives.MachineLearning;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;

namespace Pellalin.Transforms
{
	/// <summary>
	/// Custom analysis that counts TL cells
	/// </summary>
	[Export(typeof(ITransformFunction))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class TLCountCellsTransform : MachineLearningTransformBase
	{
		#region Variables

		/// <summary>This transform version</summary>
		private const int _Version = 1;
		/// <summary>
		/// Key for the single output mask registered in CreateDefaultParameterList; RunWithFeatures
		/// reads that mask back by position, as OutputMaskNames[0].
		/// </summary>
		private const string _ResultMaskId = "Result Mask";

		/// <summary>
		/// Parallel to _mFeatureInfoScales: row i of the scales holds the scales for entry i of
		/// this array. Both stay null until _CreateImageFeatureInfos first runs.
		/// </summary>
		private ImageFeatureType[] _mFeatureInfoTypes;
		private double[][] _mFeatureInfoScales;
		/// <summary>
		/// Records which feature set the cached arrays hold, so that a wavelength change of the
		/// same kind does not rebuild them.
		/// </summary>
		private bool _useTLForSegmentation;

		#endregion

		/// <summary>
		/// Gets additional pre-defined column names that will appear in the categories list, if using spotfire.
		/// If not, these can be added through the Setup dialog
		/// </summary>
		protected override IEnumerable<string> AdditionalFlColumnNames
		{
			get
			{
				// Returns the static array itself, so every caller sees the same instance.
				return s_additionalFlColumnNames;
			}
		}

		/// <summary>
		/// Gets indexes used to obtain additional pre-defined column names in the categories list
		/// </summary>
		protected override IList<int> AdditionalFLColumnIndexes
		{
			get
			{
				// Pairs by position with s_additionalFlColumnNames: "Area" goes with 3, "Average
				// Intensity" with 13 and "Intensity" with 12, so reordering one array without the
				// other breaks the pairing.
				return s_additionalFLColumnIndexes;
			}
		}

		#region TransformBase Overrides

		/// <summary>
		/// Initializes a new instance of the <see cref="TLCountCellsTransform"/> class
		/// </summary>
		public TLCountCellsTransform()
			: base("MachineLearning.TLCountCells", _Version)
		{
			const int NumberOfOutputColumns = 1;
			const bool CanBeSkipped = false;
			const bool RequiresRegionInformation = true;

			// Declares one output column, not skippable, requiring region information, with
			// morphometry column names; the four trailing flags are passed through unchanged.
			base.Properties = new TransformBaseProperties(
				UserStrings.TLCountCellsDisplayName,
				NumberOfOutputColumns,
				CanBeSkipped,
				RequiresRegionInformation,
				MorphometryCalculations.ColumnNames,
				true, false, false, true);
		}

		/// <summary>
		/// CreateDefaultParameterList transform function
		/// </summary>
		/// <returns>Transform parameter list</returns>
		public override BelleRo.ImageAnalysis.Core.TransformParameters CreateDefaultParameterList()
		{
			base.CreateDefaultParameterList();

			TLCountCellsTransformInputParameters inputParameters = new TLCountCellsTransformInputParameters();
			PellalinInputImageNames inputImageNames = new PellalinInputImageNames(UserStrings.TLCountCellsDisplayName);
			OutputMaskNames outputMaskNames = new OutputMaskNames();
			// Both the default and the display name start as DefaultResultMaskName, tagged with
			// this transform's display name.
			outputMaskNames.AddName(_ResultMaskId, TransformBase.DefaultResultMaskName, TransformBase.DefaultResultMaskName, UserStrings.TLCountCellsDisplayName);

			// Built with empty input mask and output image lists, so the result mask is the only
			// declared output.
			MachineLearningTransformParameters retVal = new MachineLearningTransformParameters(UserStrings.TLCountCellsDisplayName, this.UniqueId, _Version, inputParameters, inputImageNames, new InputMaskNames(), new OutputImageNames(), outputMaskNames);
			return retVal;
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Creates image features
		/// </summary>
		/// <param name="wavelength">Wavelength</param>
		private void _CreateImageFeatureInfos(double wavelength)
		{
			// Get wavelengths. If 0, we are only using the TL camera
			bool useTLForSegmentation = WavelengthUtilities.DoesWavelengthMatch(wavelength, 0.0);

			// Reuses the cache when it exists and the mode is unchanged. For example, a call at
			// 488 followed by one at 561 keeps the non-TL arrays, while a call at 488 followed by
			// one at 0 rebuilds them as the TL set.
			if (_mFeatureInfoTypes != null && _mFeatureInfoScales != null && useTLForSegmentation == _useTLForSegmentation)
			{
				return;
			}

			// The mode is stored before the arrays are replaced, so the next call compares against
			// the set built here.
			_useTLForSegmentation = useTLForSegmentation;

			if (useTLForSegmentation)
			{
				// TL-only feature set: four feature types, with scale rows of length 3, 4, 4 and 4
				// below, in the same order as the types.
				_mFeatureInfoTypes =
					new ImageFeatureType[]
					{
						ImageFeatureType.CurvaturePrincipalCurvature,
						ImageFeatureType.ShapeIndex,
						ImageFeatureType.Intensity,
						ImageFeatureType.Gradient,
					};

				_mFeatureInfoScales =
					new[]
					{
						// Curvature Principal Curvature scales
						new[]
						{
							1.0,
							2.8,
							3.6,
						},
						
						// Shape Index scales
						new[]
						{
							1.0,
							1.6,
							2.5,
							4.5,
						},

						// Intensity scales
						new[]
						{
							1.0,
							1.6,
							2.5,
							4.5,
						},

						// Gradient scales
						new[]
						{
							1.0,
							1.6,
							2.5,
							4.5,
						},
					};
			}
			else
			{
				// Feature set used when a fluorescence wavelength is present: three feature types,
				// with scale rows of length 3, 2 and 4.
				_mFeatureInfoTypes =
					new ImageFeatureType[]
					{
						ImageFeatureType.ShapeIndex,
						ImageFeatureType.Hessian,
						ImageFeatureType.Gradient,
					};

				_mFeatureInfoScales =
					new[]
					{
						// Shape Index scales
						new[]
						{
							1.0,
							2.0,
							4.5,
						},

						// Hessian scales
						new[]
						{
							0.8,
							3.0,
						},

						// Gradient scales
						new[]
						{
							1.0,
							2.0,
							3.0,
							4.5,
						},
					};
			}
		}

		/// <summary>
		/// Refreshes the cache for this wavelength and hands out the cached arrays by reference, so
		/// callers share them and should not change them.
		/// </summary>
		protected override void GetImageFeatureInformation(out ImageFeatureType[] featureInfoTypes, out double[][] featureInfoScales, double wavelength)
		{
			_CreateImageFeatureInfos(wavelength);
			featureInfoTypes = _mFeatureInfoTypes;
			featureInfoScales = _mFeatureInfoScales;
		}

		private unsafe bool _ApplyMachineLearningSegmentation(MachineLearningTransformParameters parameters, IPixels segmentationPixels, PlaneMetadata segmentationMetadata, ImageFeaturesHandle imageFeaturesHandle, out Pixels16 resultSegmentation)
		{
			// The as cast yields null for any other parameter type, which is rejected just below.
			TLCountCellsTransformInputParameters cellCountingParameters = parameters.MachineLearningTransformInputParameters as TLCountCellsTransformInputParameters;

			if (cellCountingParameters == null)
			{
				throw new ArgumentException("Invalid input parameters");
			}

			String compressedSegmentationModel = cellCountingParameters.CompressedSegmentationModel.GetValue();
			if (String.IsNullOrEmpty(compressedSegmentationModel))
			{
				throw new TransformFunctionException("Unable to run analysis. CountCells does not have a trained segmentation model.");
			}

			object wavelengthObject;
			// A missing key leaves wavelengthObject null; the fallback to 0.0 then selects the
			// TL-only feature set.
			segmentationMetadata.Data.TryGetValue("Wavelength", out wavelengthObject);

			if (wavelengthObject == null)
			{
				wavelengthObject = 0.0;
			}

			// Parsed with the invariant culture, so a stored string such as "488.5" reads the same
			// on any locale.
			double wavelength = Convert.ToDouble(wavelengthObject, CultureInfo.InvariantCulture);

			// Must run before the native call, which reads the cached arrays and needs them to
			// match this plane's wavelength.
			_CreateImageFeatureInfos(wavelength);
			// Output buffer of the same size as the source plane, written through its pointer by
			// the native call.
			resultSegmentation = new Pixels16(segmentationPixels.Width, segmentationPixels.Height);

			// The integer literals 3, 3, 2, 1 and 2 match those passed in
			// CreateSegmentationTrainingResult, so the model is applied with the same settings it
			// was trained with. Keep the two calls in step.
			bool successfullyRanMl =
				MachineLearningLibraryManager.MachineLearningLibrary.CellSegmentation(segmentationPixels.PixelData.ToPointer(),
					segmentationPixels.Width,
					segmentationPixels.Height,
					segmentationPixels.BitDepth,
					resultSegmentation.PixelData.ToPointer(),
					resultSegmentation.Width,
					resultSegmentation.Height,
					resultSegmentation.BitDepth,
					_mFeatureInfoTypes,
					_mFeatureInfoScales,
					3,
					3,
					2,
					1,
					2,
					cellCountingParameters.CellPropagationThreshold.GetValue(),
					cellCountingParameters.CellPropagationRegulationFactor.GetValue(),
					cellCountingParameters.CellSeedAreaInPixels.GetValue(),
					compressedSegmentationModel,
					imageFeaturesHandle);

			return successfullyRanMl;
		}

		/// <summary>
		/// This path ignores the image features and the trained model; it uses only the
		/// local-threshold settings.
		/// </summary>
		private unsafe bool _ApplyLocalThresholdSegmentation(MachineLearningTransformParameters parameters, IPixels segmentationPixels, PlaneMetadata segmentationMetadata, out Pixels16 resultSegmentation)
		{
			resultSegmentation = new Pixels16(segmentationPixels.Width, segmentationPixels.Height);

			BelleRo.Utilities.Transforms.FeatureDecorator localThresholdSegmentationParameters = parameters.MachineLearningTransformInputParameters.LocalThresholdParameters;

			// Width limits are converted to pixels using the plane's metadata.
			int approximateMinimumWidthInPixels = localThresholdSegmentationParameters.ApproximateMinimumWidthInPixels(segmentationMetadata);
			int approximateMaximumWidthInPixels = localThresholdSegmentationParameters.ApproximateMaximumWidthInPixels(segmentationMetadata);
			int intensity = localThresholdSegmentationParameters.Intensity.GetValue();

			// No result image is requested, and no root algorithm is used for a plane of unknown
			// wavelength.
			var nucleusParameters = new BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.CountNuclei.Parameters
			{
				approximateMinimumWidth = approximateMinimumWidthInPixels,
				minimumNucleusIntensity = intensity,
				approximateMaximumWidth = approximateMaximumWidthInPixels,
				createResultImage = false,
				rootAlgorithm = RootAlgorithm.NoRootAlgorithm // Segmentation can use RootAlgorithm.KirschEdgeDetector ONLY if wavelength is DAPI, so we will not use it here in this case at least			
			};

			// Receives per-object results by ref; this method does not read them.
			double[][] result = null;

			if (ApplicationModules.CountNuclei(segmentationPixels.PixelData.ToPointer(), //_imageData
																 segmentationPixels.Width, //_nucleiwidithImage
																 segmentationPixels.Height, //_nucleiheightImage
																 segmentationPixels.BitDepth, // _nucleibitDepth
																 null, // _mmReadPackagedData
																 0, // _rowNum
																 0, // _columnNum
																 0,   // _colorIndex
																 resultSegmentation.PixelData.ToPointer(), // _segmentationImagePixels
																 resultSegmentation.Width,  // _segmentationImageWidth
																 resultSegmentation.Height,  //_segmentationImageHight
																 resultSegmentation.BitDepth, // _segmentationBitDepth
																 nucleusParameters,
																 ref result))
			{	
				// Converts the CountNuclei labels into a binary mask before returning success.
				PixelOperations.BinarizeImage(resultSegmentation);
				return true;
			}

			return false;
		}

		#endregion

		#region TransformFunction Overrides
		/// <summary>
		/// Run transform function
		/// </summary>
		/// <param name="parameters">Call-in parameters</param>
		/// <param name="sourceData">Data source</param>
		/// <param name="resultData">Analysis result</param>
		/// <param name="imageFeaturesHandle">Image features</param>
		public override unsafe void RunWithFeatures(MachineLearningTransformParameters parameters, IDataSource sourceData, IDataSink resultData, ImageFeaturesHandle imageFeaturesHandle)
		{
			// All three checks run before the base call, so invalid parameters fail before any
			// source data is read.
			TLCountCellsTransformInputParameters cellCountingParameters = parameters.MachineLearningTransformInputParameters as TLCountCellsTransformInputParameters;

			if (cellCountingParameters == null)
			{
				throw new ArgumentException("Invalid input parameters");
			}

			PellalinInputImageNames iin = parameters.PellalinInputImageNames;
			if (iin == null)
			{
				throw new ArgumentException("Invalid input image names");
			}

			if (parameters.OutputMaskNames == null)
			{
				throw new ArgumentException("Invalid output mask names");
			}

			base.RunWithFeatures(parameters, sourceData, resultData, imageFeaturesHandle);

			Pixels16 segmentationPixels;
			PlaneMetadata segmentationMetadata;
			// The source plane is converted to 16 bits, which both segmentation paths and the grow
			// step rely on.
			this.ObtainSourceDataAs16Bit(sourceData, iin.SegmentationImage.GetValue(), out segmentationPixels, out segmentationMetadata);

			Pixels16 mask;
			bool ranSuccessfully;

			// Check if CountCells path has changed to use Local Threshold
			if (cellCountingParameters.SegmentationMethod.EnumValue == MiniMaxSegmentationMethod.LocalThreshold)
			{
				ranSuccessfully = this._ApplyLocalThresholdSegmentation(parameters, segmentationPixels, segmentationMetadata, out mask);
			}
			else
			{
				ranSuccessfully = this._ApplyMachineLearningSegmentation(parameters, segmentationPixels, segmentationMetadata, imageFeaturesHandle, out mask);
			}

			// This wavelength comes from the base helper and drives the additional sources and
			// result data; the machine-learning path reads its own wavelength from the metadata.
			double wavelength = GetSegmentationWavelength(parameters, sourceData);
			Dictionary<double, Pixels16> additionalSources = GetAdditionalSources(parameters, sourceData, wavelength);

			// Stays null when no growth is requested, and is passed as null to
			// CreateMultiChannelResultData.
			Pixels16 grownMaskPixels = null;

			if (ranSuccessfully)
			{
				// Grow the object if requested		
				int growObjectDistance = cellCountingParameters.ObjectGrowDistance.GetValue();
				// A distance of 0 or less skips growing entirely.
				if (growObjectDistance > 0)
				{
					grownMaskPixels = new Pixels16(segmentationPixels.Width, segmentationPixels.Height);
					// Grows objects without letting them touch; a false result from this step also
					// ends in the exception below.
					ranSuccessfully = AdvancedProcessingLibraryManager.BinaryProcessingLibrary.BinaryGrow(mask.PixelData.ToPointer(), mask.Width, mask.Height, mask.BitDepth,
																																	grownMaskPixels.PixelData.ToPointer(), grownMaskPixels.Width, grownMaskPixels.Height, grownMaskPixels.BitDepth,
																																	growObjectDistance, ultimate: false, shouldAllowTouching: false);
				}

				if (ranSuccessfully)
				{
					// Only the first output mask name is used, matching the single name registered
					// in CreateDefaultParameterList.
					string outputMaskName = parameters.OutputMaskNames[0].GetValue();
					CreateMultiChannelResultData(cellCountingParameters, segmentationMetadata, segmentationPixels, additionalSources, mask, grownMaskPixels, resultData, outputMaskName, wavelength);
				}
			}

			// One exit point for failure, whether segmentation or growing failed.
			if (!ranSuccessfully)
			{
				throw new TransformFunctionException("Run TL Count Cells Transform failed");
			}

			// Make sure that the images stay alive while native code used their pixel pointers
			GC.KeepAlive(segmentationPixels);
			// Each pixel buffer whose pointer went to native code is kept alive until this point.
			GC.KeepAlive(mask);
			GC.KeepAlive(cellCountingParameters);
			if (imageFeaturesHandle != null)
			{
				GC.KeepAlive(imageFeaturesHandle);
			}
		}

		/// <summary>
		/// Derives the post-processing settings from training data and packages them with the
		/// trained model.
		/// </summary>
		protected override SegmentationTrainingParameters CreateSegmentationTrainingResult(
			ISegmentationTrainingInputs segmentationTrainingInputs,
			String trainedSegmentationModel)
		{
			if (segmentationTrainingInputs == null)
			{
				throw new ArgumentNullException("segmentationTrainingInputs");
			}

			if (String.IsNullOrEmpty(trainedSegmentationModel))
			{
				throw new TransformFunctionException("@invalid segmentationModel");
			}

			// Images is enumerated separately for pointers, widths and heights, so index i refers
			// to the same image in each array; masks are assumed to follow the same order.
			IntPtr[] inputSegmentationImagePixelPointers =
				(from Pixels16 i in segmentationTrainingInputs.Images
				 select i.PixelData).ToArray();

			int[] inputWidths =
				(from Pixels16 i in segmentationTrainingInputs.Images
				 select i.Width).ToArray();

			int[] inputHeights =
				(from Pixels16 i in segmentationTrainingInputs.Images
				 select i.Height).ToArray();

			IntPtr[] inputSegmentationMaskPixelPointers =
				(from Pixels16 i in segmentationTrainingInputs.Masks
				 select i.PixelData).ToArray();

			IEnumerable<ImageFeaturesHandle> inputFeatures = segmentationTrainingInputs.ImageFeatures;

			// Placeholders only; the native call's out parameters overwrite them.
			int inputObjectGrowDistance = -1;
			int inputThreshold = -1;
			int inputFeatureRegulationLevel = -1;

			try
			{
				// Bit depth is fixed at 16 because every image is enumerated as Pixels16.
				bool succeeded =
					MachineLearningLibraryManager.MachineLearningLibrary.CalculateTLCellProcessingParameters(
						inputSegmentationImagePixelPointers,
						inputSegmentationMaskPixelPointers,
						inputWidths,
						inputHeights,
						16,
						inputFeatures.ToArray(),
						trainedSegmentationModel,
						3,
						3,
						2,
						1,
						2,
						out inputObjectGrowDistance,
						out inputThreshold,
						out inputFeatureRegulationLevel);

				if (!succeeded)
				{
					throw new TransformFunctionException("Calculate TL Count Cells processing parameters failed");
				}

				// The computed grow distance is stored alongside the one given in the training
				// inputs, together with the segmentation wavelength.
				return new TLCountCellsSegmentationTrainingParameters(trainedSegmentationModel, inputThreshold, inputFeatureRegulationLevel, inputObjectGrowDistance, segmentationTrainingInputs.ObjectGrowDistance, segmentationTrainingInputs.SegmentationWavelength);
			}
			finally
			{
				// Make sure that C# doesn't finalize/Dispose of the images while we pass the images by reference
				GC.KeepAlive(inputSegmentationImagePixelPointers);
				// Runs in finally, so the arrays stay alive through the native call even when an
				// exception is thrown.
				GC.KeepAlive(inputSegmentationMaskPixelPointers);
				GC.KeepAlive(inputFeatures);
				GC.KeepAlive(inputWidths);
				GC.KeepAlive(inputHeights);
			}
		}
		#endregion

		// additional fl column names
		private static readonly String[] s_additionalFlColumnNames = new[] { "Area", "Average Intensity", "Intensity" };
		// indexes for additional column names
		private static readonly int[] s_additionalFLColumnIndexes = new int[] { 3, 13, 12 };
	}
}
