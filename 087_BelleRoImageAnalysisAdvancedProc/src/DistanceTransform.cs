using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
#if were_CLR
	/// <summary>
	/// A Transform to calculate the Euclidian distance transform of a mask.
	/// </summary>
	/// <remarks>
	/// The distance transform determines the distances from the background of a  mask to the interior of a
	/// binary object in the mask.
	/// </remarks>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(ITransformFunction))]
	public class DistanceTransform : TransformBase
	{
		private const String DataUnavailableExceptionMessage = "The input mask data is unavailable";
		private const String OperationFailedExceptionMessage = "The distance transform operation failed";

		public DistanceTransform()
			: base("AdvancedProcessing.Distance", 1)
		{
			List<String> categories = new List<String>();

			this.Properties = new TransformBaseProperties(UserStrings.DistanceTransformName,
			1, true, false, categories, false, true, false, false);
		}

		public override TransformParameters CreateDefaultParameterList()
		{
			SingleInputMaskName inputNames = new SingleInputMaskName(UserStrings.DistanceTransformName);
			SingleOutputImageName outputNames = new SingleOutputImageName(UserStrings.DistanceTransformName);

			return new TransformParameters(this.Properties.DisplayName, this.UniqueId, this.Version,
				new NoInputParameters(), new InputImageNames(), inputNames, outputNames,
				new OutputMaskNames());
		}

		public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
		{
			base.Run(parameters, sourceData, resultData);

			SingleInputMaskName sourceNames = parameters.InputMaskNames as SingleInputMaskName;
			SingleOutputImageName resultNames = parameters.OutputImageNames as SingleOutputImageName;
			if ((sourceNames == null) || (resultNames == null))
			{
				throw new ArgumentException("parameters do not match transform");
			}

			PlaneSegmentation segmentation;
			PlaneMetadata metadata;
			sourceData.GetSourceSegmentationData(sourceNames.SourceMask.GetValue(), out segmentation, out metadata);
			if (segmentation == null)
			{
				throw new TransformFunctionException(DataUnavailableExceptionMessage);
			}

			Pixels16 segmentationPixels = segmentation.GetCellMap() as Pixels16;
			if (segmentationPixels == null)
			{
				throw new TransformFunctionException(DataUnavailableExceptionMessage);
			}

			Pixels16 distancePixels = new Pixels16(segmentationPixels.Width, segmentationPixels.Height);
			segmentationPixels.Hold();
			distancePixels.Hold();
			try
			{
				if (AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.DistanceXform(segmentationPixels.PixelData.ToPointer(),
					segmentationPixels.Width, segmentationPixels.Height, segmentationPixels.BitDepth,
					distancePixels.PixelData.ToPointer(), distancePixels.Width, distancePixels.Height, distancePixels.BitDepth))
				{
					resultData.AddResultPixelsData(resultNames.ResultImage.GetValue(), distancePixels, metadata);
				}
				else
				{
					throw new TransformFunctionException(OperationFailedExceptionMessage);
				}
			}
			finally
			{
				segmentationPixels.Release();
				distancePixels.Release();
			}
		}
	}
#endif
}
