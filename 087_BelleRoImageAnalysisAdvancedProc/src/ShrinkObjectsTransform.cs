using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
#if were_CLR
	using System;

	/// <summary>
	/// A Transform to shrink each object in a mask by a fixed number of pixels.
	/// </summary>
	/// <remarks>
	/// Shrinking a cell that has a hole in it leaves that large hole in the cell.
	/// </remarks>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(ITransformFunction))]
	public class ShrinkObjectsTransform : MaskProcessingTransformBase
	{
		private const int _version = 1;

		[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
		private class ShrinkObjectsInputParameters : InputParametersBase
		{
			private const String _distanceParameterID = "Distance";

			public ValueParameter<Int32> Distance { get; private set; }

			public ShrinkObjectsInputParameters()
			{
				this.Distance = ValueParameter<Int32>.Create(this, _distanceParameterID, UserStrings.GrowObjectsDistanceDisplayName, UserStrings.GrowObjectsDistanceDescription, Facets.Modifiable | Facets.Persistent, 3, new FixedLimitInt(0, Int32.MaxValue));
				this.Distance.SetIsPersistent(true);
			}
		}

		public ShrinkObjectsTransform()
			: base("AdvancedProcessing.ShrinkObjects", UserStrings.ShrinkObjectsTransformName, ShrinkObjectsTransform._version)
		{
		}

		public override TransformParameters CreateDefaultParameterList()
		{
			base.CreateDefaultParameterList();
			TransformParameters parameters = this.CreateSingleInputMaskParameters(new ShrinkObjectsInputParameters(), UserStrings.ShrinkObjectsTransformName);
			return parameters;
		}

		[CLSCompliant(false)]
		protected internal override unsafe Boolean ProtectedRun(TransformParameters parameters, IDataSource sourceData, void* resultPixels, Int32 resultWidth, Int32 resultHeight, Int32 resultDepth)
		{
			ShrinkObjectsInputParameters inputParameters = parameters.InputParameters as ShrinkObjectsInputParameters;
			SingleInputMaskName sourceNames = parameters.InputMaskNames as SingleInputMaskName;

			Int32 distance = inputParameters.Distance.GetValue();

			PlaneSegmentation segmentation;
			PlaneMetadata metadata;
			sourceData.GetSourceSegmentationData(sourceNames[0].GetValue(), out segmentation, out metadata);
			if (segmentation == null)
			{
				throw new ArgumentException("source segmentation is null");
			}

			Pixels segmentationPixels = segmentation.GetCellMap();
			segmentationPixels.Hold();

			Boolean result = AdvancedProcessingLibraryManager.BinaryProcessingLibrary.BinaryShrink(segmentationPixels.PixelData.ToPointer(),
				segmentationPixels.Width, segmentationPixels.Height, segmentationPixels.BitDepth,
				resultPixels, resultWidth, resultHeight, resultDepth, distance);
			segmentationPixels.Release();

			return result;
		}
	}
#endif
}
