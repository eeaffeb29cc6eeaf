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
	/// A Transform to convert all pixels that belong to objects touching the border of the image to zero.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(ITransformFunction))]
	public class BorderObjectsTransform : MorphologyTransformBase
	{
		[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
		private class BorderObjectsInputParameters : InputParametersBase
		{
			private const String BorderObjectsOptionParameterId = "BorderObjectsOption";

			public FixedEnumParameter<BorderObjectsDetectionOption> Options { get; private set; }

			public BorderObjectsInputParameters()
			{
				this.Options = FixedEnumParameter<BorderObjectsDetectionOption>.Create(this, BorderObjectsOptionParameterId,
					UserStrings.BorderObjectsOptionsParameterName,
					UserStrings.BorderObjectsOptionsParameterDescription, (Int32)BorderObjectsDetectionOption.DetectLightObjects);
				this.Options.SetIsPersistent(true);
			}
		}

		public BorderObjectsTransform()
			: base("AdvancedProcessing.BorderObjects", UserStrings.BorderObjectsTransformName, 1)
		{
		}

		public override TransformParameters CreateDefaultParameterList()
		{
			base.CreateDefaultParameterList();

			TransformParameters parameters = this.CreateInputParameters(new BorderObjectsInputParameters(), UserStrings.BorderObjectsTransformName);
			return parameters;
		}

		[CLSCompliant(false)]
		protected internal override unsafe Boolean ProtectedRun(TransformParameters parameters, void* sourcePixels, Int32 sourceWidth, Int32 sourceHeight, Int32 sourceDepth, void* resultPixels, Int32 resultWidth, Int32 resultHeight, Int32 resultDepth)
		{
			BorderObjectsInputParameters inputParameters = parameters.InputParameters as BorderObjectsInputParameters;
			if (inputParameters == null)
			{
				throw new ArgumentException("parameters not valid for this transform");
			}

			BorderObjectsDetectionOption options = inputParameters.Options.GetValueAsEnum();

			Boolean detectLightObjects = false;
			Boolean suppressLightObjects = false;
			if ((options == BorderObjectsDetectionOption.DetectDarkObjects) || (options == BorderObjectsDetectionOption.DetectLightObjects))
			{
				detectLightObjects = true;
			}

			if ((options == BorderObjectsDetectionOption.DetectLightObjects) || (options == BorderObjectsDetectionOption.SuppressLightObjects))
			{
				suppressLightObjects = true;
			}

			return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.BorderObjects(sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, detectLightObjects, suppressLightObjects);
		}
	}
#endif
}
