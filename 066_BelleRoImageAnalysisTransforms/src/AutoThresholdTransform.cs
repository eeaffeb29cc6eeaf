/*
 * Finds objects by automatic thresholding. CreateDefaultParameterList builds the parameter set
 * from the three nested classes, and Run casts each one back, throwing ArgumentException when they
 * came from another transform. Run then loads the named source plane, converts it to 16 bits and
 * computes an isodata threshold on a working buffer. It rewrites that buffer in place as a 0/1
 * mask and stores it as a plane segmentation under the output mask name. The target object type
 * decides which side of the threshold counts as object, and pixel buffers and segmentations are
 * bracketed by Hold and Release calls.
 */
namespace BelleRo.ImageAnalysis.Transforms
{
	using Core;
	using System.ComponentModel.Composition;
	using System.Diagnostics.CodeAnalysis;
	using System;
	using System.Collections.Generic;
	using Utilities.BaseTypes;
	using Utilities.Image;
	using Utilities.Image.Arithmetic;
	using Utilities.Parameters;

	[Export(typeof(ITransformFunction))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class AutoThresholdTransform : TransformBase
	{
		private const int _version = 1;
		private const string ThresholdSourceId = "Threshold Image";
		public const string ThresholdResultMaskId = "Threshold Result";

		/// <summary>
		/// Initializes a new instance of the <see cref="AutoThresholdTransform"/> class.
		/// </summary>
		public AutoThresholdTransform()
			: base("Transform.AutoThreshold", _version)
		{
			// The column list is empty because Run adds only segmentation data and writes no
			// measurement columns.
			Properties = new TransformBaseProperties(
				UserStrings.AutoThresholdTransformDisplayName,
				_version, // _Version
				false, // HasStaticFeedback
				true, // HasParameterFeedback
				new List<string>(), // TransformColumnNames
				true, // HasExtendedData
				false, // EnablePerObjectStatisticsWhenSaving
				false, // IsPublic
				false); // IsLicensed
		}

		/// <summary>
		/// Creates the default parameter list.
		/// </summary>
		/// <returns></returns>
		/// <exception cref="T:System.ArgumentNullException"></exception>
		/// 
		public override TransformParameters CreateDefaultParameterList()
		{
			base.CreateDefaultParameterList();
			// Parameters
			InputParameters inputparams = new InputParameters();

			// Names
			AutoThresholdInputImageNames inputImageNames = new AutoThresholdInputImageNames();
			AutoThresholdOutputMaskNames outputmaskNames = new AutoThresholdOutputMaskNames();

			
			TransformParameters parameters = new TransformParameters(
				UserStrings.AutoThresholdTransformDisplayName, UniqueId, _version,
				inputparams, inputImageNames,
				new InputMaskNames(),		// input masks
				new OutputImageNames(),		// output images
				outputmaskNames, null);		// Masks

			return parameters;
		}

		/// <summary>
		/// Persistent id of the target object type parameter; it is public so other code can find
		/// the stored value by this key.
		/// </summary>
		public const string ThresholdObjectTypeID = "thresholdObjectTypeID";

		#region Inherited Methods

		/// <summary>
		/// Replaces each pixel with 1 or 0 in place. Inclusive marks values at or below the
		/// threshold, and exclusive marks values above it. With a threshold of 1000, a pixel of
		/// 1000 becomes 1 when inclusive and 0 when exclusive, while 1001 gives the opposite.
		/// </summary>
		private static unsafe void _ThresholdToMask(Pixels16 pixels, int threshold, bool inclusive)
		{
			pixels.Hold();

			int height = pixels.Height;
			int width = pixels.Width;

			// threshold each pixel in place
			for (int y = 0; y < height; y++)
			{
				// Each row is walked through a raw pointer, so the loop relies on every row
				// holding at least width pixels.
				ushort* rpixels = pixels[y];
				for (int x = 0; x < width; x++)
				{
					ushort pv = rpixels[0];
					if ((inclusive && pv <= threshold) ||
					    (!inclusive && pv > threshold))
						rpixels[0] = 1; // object of interest binary = on
					else
						rpixels[0] = 0; 
					rpixels = (rpixels + 1);
				}
			}

			pixels.Release();
		}

		/// <summary>
		/// Evaluates the specified data source and places the results in the specified data sink.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="sourceData">The source data.</param>
		/// <param name="resultData">The result data.</param>
		/// <exception cref="ArgumentException">
		/// parameters do not match this transform
		/// or
		/// parameters do not match transform
		/// or
		/// source pixels null
		/// or
		/// Output mask null
		/// </exception>
		/// <exception cref="TransformFunctionException">threshold source image must be convertible to a 16 bit image</exception>
		public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
		{
			base.Run(parameters, sourceData, resultData);

			InputParameters inputparams = parameters.InputParameters as InputParameters;
			if (inputparams == null)
			{
				throw new ArgumentException("parameters do not match this transform");
			}

			// The enum is read right after the cast check, before any image is loaded.
			AutoThresholdTargetObjectsType targetObjectsType = inputparams.TargetObjectsType.GetValueAsEnum();

			// Names
			AutoThresholdInputImageNames inputnames = parameters.InputImageNames as AutoThresholdInputImageNames;
			if (inputnames == null)
			{
				throw new ArgumentException("parameters do not match transform");
			}

			// load the source pixels
			Pixels sourcepixels;
			PlaneMetadata metadata;
			// The image name stored in the parameters selects which plane of the data source is
			// thresholded.
			sourceData.GetSourcePixelsData(inputnames.ThresholdSource.GetValue(), out sourcepixels, out metadata);
			if (sourcepixels == null)
				throw new ArgumentException("source pixels null");

			// Names
			AutoThresholdOutputMaskNames outmaskNames = parameters.OutputMaskNames as AutoThresholdOutputMaskNames;
			if (outmaskNames == null)
			{
				throw new ArgumentException("Output mask null");
			}

			// The "as" cast yields null if the conversion does not return a Pixels16, and that is
			// reported as a TransformFunctionException instead of an ArgumentException.
			Pixels16 pixels16 = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(sourcepixels) as Pixels16;
			if (pixels16 == null)
				throw new TransformFunctionException("threshold source image must be convertible to a 16 bit image");
			pixels16.Hold();
			Pixels16 workingpixels = new Pixels16(pixels16);
			pixels16.Release();
			// The working buffer stays held for the rest of Run, through thresholding and mask
			// creation, and is released at the end.
			workingpixels.Hold();

			// Nucleus targets are thresholded inclusive, others exclusive
			bool inclusive = false;
			// Only DarkObjects selects inclusive thresholding; every other target type keeps
			// objects above the threshold.
			if (targetObjectsType == AutoThresholdTargetObjectsType.DarkObjects)
			{
				inclusive = true;
			}
			// Apply the threshold
			int threshold = PixelOperations.IsodataAutoThreshold(workingpixels);
			_ThresholdToMask(workingpixels, threshold, inclusive);

			PlaneSegmentation segmentation = PlaneSegmentation.Create(workingpixels.Width, workingpixels.Height);
			segmentation.Hold();
			// The buffer now holds only 0 and 1, which is the binary form this mask call receives.
			segmentation.AddBinaryCellMask(workingpixels);
			resultData.AddResultSegmentationData(outmaskNames.ResultMask.GetValue(), segmentation, metadata);
			segmentation.Release();

			workingpixels.Release();
		}
		#endregion // Inherited Methods

		#region Nested Types

		#region Input Image Name Class

		[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
		private class AutoThresholdInputImageNames : InputImageNames
		{
			/// <summary>
			/// Index 0 is the single name added by the constructor, so this is the only input image
			/// entry.
			/// </summary>
			public ValueParameter<string> ThresholdSource
			{
				get { return this[0]; }
			}

			public AutoThresholdInputImageNames()
			{
				base.AddName(ThresholdSourceId, DefaultSourceImageName, UserStrings.AutoThresholdTransformDisplayName);
			}
		}

		#endregion // Input Image Name Class

		#region  Output Names Class

		private class AutoThresholdOutputMaskNames : OutputMaskNames
		{
			/// <summary>
			/// Index 0 is the single result mask added by the constructor, and its value names the
			/// output in Run.
			/// </summary>
			public ValueParameter<string> ResultMask
			{
				get { return this[0]; }
			}

			public AutoThresholdOutputMaskNames()
			{
				base.AddName(ThresholdResultMaskId, DefaultResultMaskName, UserStrings.AutoThresholdTransformDisplayName, UserStrings.AutoThresholdTransformDisplayName);
			}
		}

		#endregion // Output Names Class

		#region Parameter Class

		[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
		private class InputParameters : InputParametersBase
		{
			public FixedEnumParameter<AutoThresholdTargetObjectsType> TargetObjectsType { get; private set; }

			public InputParameters()
			{
				TargetObjectsType = FixedEnumParameter<AutoThresholdTargetObjectsType>.Create(this,
								ThresholdObjectTypeID,
								UserStrings.AutoThresholdTargetObjectsTypeDisplayName,
								UserStrings.AutoThresholdTargetObjectsTypeDescription,
								1);
				// Marked persistent so the chosen target type is kept with the saved parameters.
				TargetObjectsType.SetIsPersistent(true);
			}
		}

		#endregion // Parameter Class
		#endregion // Nested Types
	}
}
