using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using BelleRo.ImageAnalysis.Core;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
#if were_CLR

	/// <summary>
	/// A Transform to performs a bottom-hat operation on an  image
	/// </summary>
	///<remarks>
	/// The size and shape of the bottom-hat operation specify how restrictive the bottom would be.
	/// This operation yields to a darker gray level image. 
	///</remarks>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(ITransformFunction))]
	public class BottomHatTransform : MorphologyTransformBase
	{
		public BottomHatTransform()
			: base("AdvancedProcessing.BottomHat", UserStrings.BottomHatTransformName, 1)
		{
		}

		public override TransformParameters CreateDefaultParameterList()
		{
			base.CreateDefaultParameterList();

			return this.CreateInputParameters(new AreaTransformParameters(), UserStrings.BottomHatTransformName);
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

			return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.BottomHat(sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, size, shape, reconstruction);
		}
	}
#endif
}
