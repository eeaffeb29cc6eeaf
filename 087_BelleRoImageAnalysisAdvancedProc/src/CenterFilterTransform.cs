using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
#if were_CLR

	/// <summary>
	/// A Transform to perform a center-filter operation on an image.
	/// </summary>
	/// <remarks>
	/// The <em>Sequential</em> closing and opening are only applicable to grayscale
	/// images.  In a <em>Sequential</em> close the morphological
	/// close operation is followed by an open.  For an open,
	/// it is the reverse order.
	/// <para/>
	/// If the <em>Reconstruction</em> parameter is false and the
	/// <em>Sequential</em> parameter is not set then the
	/// output is similar to running a morphological close followed
	/// immediately by a morphological open.
	/// <para/>
	/// The <em>Size</em> and <em>Shape</em> of the output are
	/// determined by the structuring element used to grow and shrink the structure of the objects.
	/// <para/>
	/// The center-filter operation is a hybrid filter combining both morphological close
	/// and morphological open operations.
	/// </remarks>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(ITransformFunction))]
	public class CenterFilterTransform : MorphologyTransformBase
	{
		[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
		private class CenterInputParameters : AreaTransformParameters
		{
			private const String _SequentialParameterId = "Sequential";

			public ValueParameter<Boolean> Sequential { get; private set; }

			public CenterInputParameters()
			{
				this.Sequential = ValueParameter<Boolean>.Create(this, _SequentialParameterId, UserStrings.CenterFilterSequentialParameterName, UserStrings.CenterFilterSequentialParameterDescription, true);
				this.Sequential.SetIsPersistent(true);
			}
		}

		public CenterFilterTransform()
			: base("AdvancedProcessing.CenterFilter", UserStrings.CenterFilterTransformName, 1)
		{
		}

		public override TransformParameters CreateDefaultParameterList()
		{
			TransformParameters parameters = this.CreateInputParameters(new CenterInputParameters(), UserStrings.CenterFilterTransformName);
			return parameters;
		}

		[CLSCompliant(false)]
		protected internal override unsafe Boolean ProtectedRun(TransformParameters parameters, void* sourcePixels, Int32 sourceWidth, Int32 sourceHeight, Int32 sourceDepth, void* resultPixels, Int32 resultWidth, Int32 resultHeight, Int32 resultDepth)
		{
			CenterInputParameters inputParameters = parameters.InputParameters as CenterInputParameters;
			if (inputParameters == null)
			{
				throw new ArgumentException("parameters not valid for this transform");
			}

			Int32 size = inputParameters.Size.GetValue();
			Int32 shape = inputParameters.Shape.GetValue();
			Boolean sequential = inputParameters.Sequential.GetValue();
			Boolean reconstruction = inputParameters.Reconstruction.GetValue();

			return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.CenterFilter(sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, size, shape, sequential, reconstruction);
		}
	}
#endif
}
