using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
#if were_CLR

	/// <summary>
	/// A Transform to perform a closeopen operation on an image
	/// </summary>
	/// <remarks>
	/// <para/>
	/// The <em>Sequential</em> close is only applicable to grayscale
	/// images.  In a <em>Sequential</em> close the morphological
	/// close operation is followed by an open.
	/// <para/>
	/// If the <em>Reconstruction</em> parameter is false and the
	/// <em>Sequential</em> parameter is not set then the
	/// output is similar to the morphological close followed
	/// immediately by a morphological open.
	/// <para/>
	/// The <em>Size</em> and <em>Shape</em> of the output are
	/// determined by the structuring element used to grow and shrink the structure of  objects.
	/// <para/>
	/// The closinging operation is useful in filling in small objects within the structure of bigger structures.
	/// </remarks>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(ITransformFunction))]
	public class CloseOpenTransform : MorphologyTransformBase
	{
		[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
		private class CloseOpenInputParameters : AreaTransformParameters
		{
			private const String _SequentialParameterId = "Sequential";

			public ValueParameter<Boolean> Sequential { get; private set; }

			public CloseOpenInputParameters()
			{
				this.Sequential = ValueParameter<Boolean>.Create(this, _SequentialParameterId, UserStrings.CloseOpenSequentialParameterName, UserStrings.CloseOpenSequentialParameterDescription, true);
				this.Sequential.SetIsPersistent(true);
			}
		}

		public CloseOpenTransform()
			: base("AdvancedProcessing.CloseOpen", UserStrings.CloseOpenTransformName, 1)
		{
		}

		public override TransformParameters CreateDefaultParameterList()
		{
			TransformParameters parameters = this.CreateInputParameters(new CloseOpenInputParameters(), UserStrings.CloseOpenTransformName);
			return parameters;
		}

		[CLSCompliant(false)]
		protected internal override unsafe Boolean ProtectedRun(TransformParameters parameters, void* sourcePixels, Int32 sourceWidth, Int32 sourceHeight, Int32 sourceDepth, void* resultPixels, Int32 resultWidth, Int32 resultHeight, Int32 resultDepth)
		{
			CloseOpenInputParameters inputParameters = parameters.InputParameters as CloseOpenInputParameters;
			if (inputParameters == null)
			{
				throw new ArgumentException("parameters not valid for this transform");
			}

			Int32 size = inputParameters.Size.GetValue();
			Int32 shape = inputParameters.Shape.GetValue();
			Boolean sequential = inputParameters.Sequential.GetValue();
			Boolean reconstruction = inputParameters.Reconstruction.GetValue();

			return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.CloseOpen(sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, size, shape, sequential, reconstruction);
		}
	}
#endif
}
