using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using BelleRo.ImageAnalysis.Core;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
#if were_CLR

	/// <summary>
	/// A Transform to decrease the size of objects in an image.
	/// </summary>
	/// <remarks>
	///<para>
	/// The <em>Size</em> and <em>Shape</em> parameters define the
	/// structuring element. The structure element determines
	/// how the erode operation shrinks objects in the image.
	/// </para>
	///<para>
	/// Erode is useful for eliminating objects that are smaller than
	/// the chosen <em>Size</em> and for breaking bridges of touching objects.
	/// </para>
	/// </remarks>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(ITransformFunction))]
	public class ErodeTransform : MorphologyTransformBase
	{
		public ErodeTransform()
			: base("AdvancedProcessing.Erode", UserStrings.ErodeTransformName, 1)
		{
		}

		public override TransformParameters CreateDefaultParameterList()
		{
			TransformParameters parameters = this.CreateInputParameters(new ShapeInputParameters(), UserStrings.ErodeTransformName);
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

			return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.Erode(sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, size, shape);
		}
	}
#endif
}
