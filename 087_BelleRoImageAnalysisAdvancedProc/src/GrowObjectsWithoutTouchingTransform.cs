using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
#if were_CLR
	/// <summary>
	/// A Transform to grow each object in a mask as far as possible without bumping into other objects or exceeding a fixed number of pixels.
	/// </summary>
	/// <remarks>
	/// A cell grown with this operation could end up being a very different size and shape than the original cell.  If a cell has a hole in it, this operation will likely fill that hole, or make that hole smaller.
	/// </remarks>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(ITransformFunction))]
	public class GrowObjectsWithoutTouchingTransform : MaskProcessingTransformBase
	{
		private const Int32 _version = 1;

		[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
		private class GrowObjectsWithoutTouchingInputParameters : InputParametersBase
		{
			public ValueParameter<Int32> Distance { get; private set; }
			public ValueParameter<Boolean> Ultimate { get; private set; }


			public GrowObjectsWithoutTouchingInputParameters()
			{
				this.Distance = ValueParameter<Int32>.Create(this, DistanceParameterID, UserStrings.GrowObjectsWithoutTouchingDistanceDisplayName, UserStrings.GrowObjectsWithoutTouchingDistanceDescription, Facets.Modifiable | Facets.Persistent, 3, new FixedLimitInt(0, Int32.MaxValue));
				this.Distance.SetIsPersistent(true);

				this.Ultimate = ValueParameter<Boolean>.Create(this, UltimateParameterID, UserStrings.GrowObjectsWithoutTouchingUltimateDisplayName, UserStrings.GrowObjectsWithoutTouchingUltimateDescription, true);
				this.Ultimate.SetIsPersistent(true);

				this.Ultimate.ValuePropertyChanged += new EventHandler<ValuePropertyChangedEventArgs>(this._HandleUltimatePropertyChanged);
				this._HandleUltimatePropertyChanged(null, null);
			}

			private void _HandleUltimatePropertyChanged(Object sender, ValuePropertyChangedEventArgs e)
			{
				this.Distance.SetIsModifiable(!this.Ultimate.GetValue());
			}
		}

		public const String DistanceParameterID = "Distance";
		public const String UltimateParameterID = "Ultimate";

		public GrowObjectsWithoutTouchingTransform()
			: base("AdvancedProcessing.GrowObjectsWithoutTouching", UserStrings.GrowObjectsWithoutTouchingTransformName, GrowObjectsWithoutTouchingTransform._version)
		{
		}

		public override TransformParameters CreateDefaultParameterList()
		{
			base.CreateDefaultParameterList();
			TransformParameters parameters = this.CreateSingleInputMaskParameters(new GrowObjectsWithoutTouchingInputParameters(), UserStrings.GrowObjectsWithoutTouchingTransformName);
			return parameters;
		}

		[CLSCompliant(false)]
		protected internal override unsafe Boolean ProtectedRun(TransformParameters parameters, IDataSource sourceData, void* resultPixels, Int32 resultWidth, Int32 resultHeight, Int32 resultDepth)
		{
			GrowObjectsWithoutTouchingInputParameters inputParameters = parameters.InputParameters as GrowObjectsWithoutTouchingInputParameters;
			SingleInputMaskName sourceNames = parameters.InputMaskNames as SingleInputMaskName;

			Int32 distance = inputParameters.Distance.GetValue();
			Boolean ultimate = inputParameters.Ultimate.GetValue();

			PlaneSegmentation segmentation;
			PlaneMetadata metadata;
			sourceData.GetSourceSegmentationData(sourceNames[0].GetValue(), out segmentation, out metadata);
			if (segmentation == null)
			{
				throw new ArgumentException("source segmentation is null");
			}

			Pixels segmentationPixels = segmentation.GetCellMap();
			if (segmentationPixels == null)
			{
				throw new ArgumentException("segmentationPixels is null");
			}
			segmentationPixels.Hold();

			Boolean result = AdvancedProcessingLibraryManager.BinaryProcessingLibrary.BinaryGrow(segmentationPixels.PixelData.ToPointer(),
				segmentationPixels.Width, segmentationPixels.Height, segmentationPixels.BitDepth,
				resultPixels, resultWidth, resultHeight, resultDepth, distance, ultimate, false);
			segmentationPixels.Release();

			return result;
		}
	}
#endif
}
