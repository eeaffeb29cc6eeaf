namespace BelleRo.ImageAnalysis.Transforms
{
	using Core;
	using AdvancedProcessing;
	using AdvancedProcessing.Primitives;
	using System.ComponentModel.Composition;
	using System.Diagnostics.CodeAnalysis;
	using System;
	using Utilities.BaseTypes;
	using Utilities.Image;
	using Utilities.Image.Arithmetic;
	using Utilities.Parameters;
	using Utilities.Transforms;

	[Export(typeof(ITransformFunction))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class AutoFindTransform : TransformBase
	{
		private const int _Version = 1;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AutoFindTransform"/> class.
		/// </summary>
		public AutoFindTransform()
			: base("Transform.Auto Find", 1)
		{
			// The version given here is the literal 1, not _Version, so both must be changed
			// together.
			Properties = new TransformBaseProperties(
				UserStrings.AutoFindTransformDisplayName,
				1, 						// _Version								
				false, 					// HasStaticFeedback					
				true, 					// HasParameterFeedback					
				MorphometryCalculations.ColumnNames, // TransformColumnNames			
				true, 					// HasExtendedData						
				false, 					// EnablePerObjectStatisticsWhenSaving 	
				false,					// IsPublic   							
				true);					// IsLicensed							
		}

		#endregion // Constructors

		#region Inherited Properties


		#endregion // Inherited Properties

		#region Inherited Methods

		/// <summary>
		/// Gets a value indicating whether the function is licensed.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is licensed; otherwise, <c>false</c>.
		/// </value>
		public override bool IsLicensed
		{
			get
			{
				// Licensing is decided at run time by the "Measurements" feature, whatever flag
				// Properties carries.
				return Licensing.License.IsFeatureEnabled("Measurements");
			}
		}

		/// <summary>
		/// Creates the default parameter list.
		/// </summary>
		/// <returns></returns>
		public override TransformParameters CreateDefaultParameterList()
		{
			base.CreateDefaultParameterList();
			// Parameters
			AutoFindInputParameters inputparams = new AutoFindInputParameters();

			// Names
			InputImageNames imagenames = new AutoFindInputImageNames();

			// create the transform parameters object
			OutputMaskNames maskresults = new OutputMaskNames();
			maskresults.AddName(
				"Mask",
				DefaultResultMaskName,
				UserStrings.AutoFindTransformDisplayName,
				UserStrings.AutoFindTransformDisplayName);
			// The mask is registered under DefaultResultMaskName, the same name Run writes the
			// segmentation to. Both must agree.
			TransformParameters parameters = new TransformParameters(
				UserStrings.AutoFindTransformDisplayName, UniqueId, Version,
				inputparams, imagenames,
				new InputMaskNames(), // input masks
				new OutputImageNames(), // output images
				maskresults, null);
			return parameters;
		}

		internal const string InputImageId = "Source";

		/// <summary>
		/// Evaluates the specified data source and places the results in the specified data sink.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="sourceData">The source data.</param>
		/// <param name="resultData">The result data.</param>
		/// <exception cref="ArgumentException">Incompatible or out of range parameters.</exception>
		public unsafe override void Run(
		TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
		{
			base.Run(parameters, sourceData, resultData);

			AutoFindInputParameters inputParams = parameters.InputParameters as AutoFindInputParameters;
			if (inputParams == null)
			{
				throw new ArgumentException("Parameters do not match this transform.");
			}

			// BlobFeatures parameter validation:
			// Neccessary to check this only when the blob Features UI is hidden. Otherwise, UI validation 
			// would already be taken care.
			if (inputParams.BlobFeatures.Validate() == false)
				throw new ArgumentException("Parameter values are out of range");

			AutoFindInputImageNames imagenames = parameters.InputImageNames as AutoFindInputImageNames;
			if (imagenames == null)
			{
				throw new ArgumentException("Parameters do not match this transform.");
			}

			Pixels16 sourcepixels;
			PlaneMetadata metadata;
			// Any source bit depth is read as 16 bit, so the native segmentation always gets one
			// pixel layout.
			base.ObtainSourceDataAs16Bit(sourceData,
				imagenames.SourceImage.GetValue(),
				out sourcepixels, out metadata);

			// Approximate Maximum and Minimum Width Parameter
			int approxMaximumWidth = inputParams.BlobFeatures.
				ApproximateMaximumWidthInPixels(metadata);
			// Widths come from microns through the image metadata, so one parameter set gives
			// different pixel widths at different magnifications.
			int approxMinimumWidth = inputParams.BlobFeatures.
				ApproximateMinimumWidthInPixels(metadata);

			// User has provided with Approximate maximum and minimum width or Auto calculation is 
			// enabled. Either way, call unmanaged function to calculate the auto blob segmentation.
			bool autoCalculation = inputParams.IsAutoCalculated.GetValue();
			bool shadingCorrection = inputParams.ApplyShadingCorrection.GetValue();

			// Equal widths are allowed; only min greater than max is rejected, before any native
			// work begins.
			if (approxMaximumWidth < approxMinimumWidth)
				throw new ArgumentException
					("ApproxMaxWidth input value should be greater than or equal to ApproxMinWidth.");
			// Main unmanaged method - AutoBlobSegmentation is being called.
			// Pass 16 bit source pixel and pass 16 bit dest pixel to function since 
			// precision is important for these calculation

			sourcepixels.Hold();
			// The output buffer has the same size and depth as the source, and Width, Height and
			// BitDepth are passed twice to match.
			Pixels16 interimResult = new Pixels16(sourcepixels.Width, sourcepixels.Height);
			// The native call reads and writes raw pointers. sourcepixels is held before this call
			// to keep its memory in place until Release. On false, no mask or measurements are
			// added, and no exception is thrown.
			bool returnValue = AdvancedProcessingLibraryManager.
										SegmentationLibrary.AutoBlobSegmentation
										(
											sourcepixels.PixelData.ToPointer(),
											sourcepixels.Width,
											sourcepixels.Height,
											sourcepixels.BitDepth,
											interimResult.PixelData.ToPointer(),
											sourcepixels.Width,
											sourcepixels.Height,
											sourcepixels.BitDepth,
											autoCalculation,
											shadingCorrection,
											approxMinimumWidth,
											approxMaximumWidth
										);

			if (returnValue == true)
			{
				PlaneSegmentation segmentation
					= PlaneSegmentation.Create(sourcepixels.Width, sourcepixels.Height);
				segmentation.Hold();
				// The result is loaded as a binary cell mask; the four flags pass straight to
				// AddBinaryCellMask.
				segmentation.AddBinaryCellMask(interimResult, false, false, false, true);
				//Blob segmentation - area in micron square
				double scalePerPixelInMicronsX, scalePerPixelInMicronsY;
				// X and Y scales are taken separately, so areas stay correct for non-square
				// pixels.
				Calibration.GetCalibration(metadata,
				out scalePerPixelInMicronsX, out scalePerPixelInMicronsY);

				TransformMorphometryCalculations morphometryCalculations
					= new TransformMorphometryCalculations();
				morphometryCalculations.CalculateMorphometryMeasurements(
					resultData, //dataSink
					segmentation, // segmentation
					sourcepixels,
					null, //extended Data
					inputParams.StandardArea.GetValue(), // standard area
					scalePerPixelInMicronsX, //calibration
					scalePerPixelInMicronsY,
					false
				);

				// Add result pixels
				resultData.AddResultSegmentationData(DefaultResultMaskName, segmentation, metadata);
				// The segmentation is released only after the data sink has taken it.
				segmentation.Release();
			}
			// Released whether or not segmentation worked, matching the single Hold above.
			sourcepixels.Release();
		}
		#endregion // Inherited Methods

		#region Input Image Name Class

		[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
		private class AutoFindInputImageNames : InputImageNames
		{
			public ValueParameter<string> SourceImage
			{
				get { return this[0]; }
			}

			public AutoFindInputImageNames()
			{
				base.AddName(AutoFindTransform.InputImageId, DefaultSourceImageName, UserStrings.AutoFindTransformDisplayName);
			}
		}

		#endregion // Input Image Name Class
	}
}
