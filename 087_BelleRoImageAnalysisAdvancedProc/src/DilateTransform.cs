using System;
using System.ComponentModel.Composition;

using BelleRo.ImageAnalysis.Core;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
#if were_CLR

	/// <summary>
	/// A Transform to grow the size and shape of objects within an image.
	/// </summary>
	/// <remarks>
	///<para>
	/// The size and shapeType outputs are determined by the structuring element used to perform the dilation.
	/// </para>
	/// <para>
	/// The dilation operation fills holes and gaps in image objects, whose size and shape are exclusively determined 
	/// by the structuring element used.
	/// </para>
	/// </remarks>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(ITransformFunction))]
	public class DilateTransform : MorphologyTransformBase
	{
		public DilateTransform()
			: base("AdvancedProcessing.Dilate", UserStrings.DilateTransformName, 1)
		{
		}

		public override TransformParameters CreateDefaultParameterList()
		{
			TransformParameters parameters = this.CreateInputParameters(new ShapeInputParameters(), UserStrings.DilateTransformName);
			return parameters;
		}

		[CLSCompliant(false)]
		protected internal override unsafe Boolean ProtectedRun(TransformParameters parameters, void* sourcePixels, Int32 sourceWidth, Int32 sourceHeight, Int32 sourceDepth, void* resultPixels, Int32 resultWidth, Int32 resultHeight, Int32 resultDepth)
		{
			ShapeInputParameters inputParameters = parameters.InputParameters as ShapeInputParameters;
			if (inputParameters == null)
			{
				throw new ArgumentException("parameters not valid for this transform");
			}

			Int32 size = inputParameters.Size.GetValue();
			Int32 shape = inputParameters.ShapeType.GetValue();

			return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.Dilate(sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, size, shape);
		}
	}
#endif
}
