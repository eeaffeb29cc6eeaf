using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using BelleRo.ImageAnalysis.Core;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
#if were_CLR

	/// <summary>
	/// A Transform to perform a close operation on an image
	/// </summary>
	/// <remarks>
	/// <para/>
	/// The <em>Size</em> and <em>Shape</em> of the output are
	/// determined by the structuring element used to grow and shrink.
	/// </remarks>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(ITransformFunction))]
	public class CloseTransform : MorphologyTransformBase
	{
		public CloseTransform()
			: base("AdvancedProcessing.Close", UserStrings.CloseTransformName, 1)
		{
		}

		public override TransformParameters CreateDefaultParameterList()
		{
			TransformParameters parameters = this.CreateInputParameters(new AreaTransformParameters(), UserStrings.CloseTransformName);
			return parameters;
		}

		[CLSCompliant(false)]
		protected internal override unsafe Boolean ProtectedRun(TransformParameters parameters, void* sourcePixels, Int32 sourceWidth, Int32 sourceHeight, Int32 sourceDepth, void* resultPixels, Int32 resultWidth, Int32 resultHeight, Int32 resultDepth)
		{
			AreaTransformParameters inputParameters = parameters.InputParameters as AreaTransformParameters;
			if (inputParameters == null)
			{
				throw new ArgumentException("parameters not valid for this transform");
			}

			Int32 size = inputParameters.Size.GetValue();
			Int32 shape = inputParameters.Shape.GetValue();
			Boolean reconstruction = inputParameters.Reconstruction.GetValue();

			return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.Close(sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, size, shape, reconstruction);
		}
	}
#endif
}
