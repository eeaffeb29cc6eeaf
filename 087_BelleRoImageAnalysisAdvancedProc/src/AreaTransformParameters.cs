using BelleRo.Utilities.Parameters;
using BelleRo.ImageAnalysis.Core;
using System;

using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
#if were_CLR
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class AreaTransformParameters : InputParametersBase
	{
		public const String SizeParameterId = "Size";
		public const String ShapeParameterId = "Shape";
		public const String ReconstructionParameterId = "Reconstruction";

		public ValueParameter<Int32> Size { get; private set; }
		public FixedEnumParameter<ShapeWithArea> Shape { get; private set; }
		public ValueParameter<Boolean> Reconstruction { get; private set; }

		public AreaTransformParameters()
		{
			this.Size = ValueParameter<Int32>.Create(this, SizeParameterId, UserStrings.AreaSizeParameterName, UserStrings.AreaSizeParameterDescription, Facets.Modifiable | Facets.Visible | Facets.Persistent, 5, new FixedLimitInt(1, Int32.MaxValue));
			this.Size.SetIsPersistent(true);
			this.Shape = FixedEnumParameter<ShapeWithArea>.Create(this, ShapeParameterId, UserStrings.AreaShapeParameterName, UserStrings.AreaShapeParameterDescription, 1);
			this.Shape.SetIsPersistent(true);
			this.Reconstruction = ValueParameter<Boolean>.Create(this, ReconstructionParameterId, UserStrings.AreaReconstructionParameterName, UserStrings.AreaReconstructionParameterDescription, false);
			this.Reconstruction.SetIsPersistent(true);
			this.Reconstruction.AddDependencyOn(this.Shape,
																					facet =>
																					{
																						if (facet == Facets.Value)
																						{
																							Reconstruction.SetIsModifiable(this.Shape.GetValueAsEnum() != ShapeWithArea.Area);
																						}
																					});
		}
	}
#endif
}
