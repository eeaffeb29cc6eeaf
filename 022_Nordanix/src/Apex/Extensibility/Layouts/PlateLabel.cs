/*
 * Serializable enums for plate labelling and plate orientation; PlateLabel starts at 1 rather than
 * 0, so default(PlateLabel) has no name.
 */
using System; 

namespace Apex.Extensibility.Layouts
{
  	[Serializable]
	public enum PlateLabel
	{
		Alpha = 1,
		Numeric = 2,
		NumberingScheme = 3,
	    // Names the Paradigm plug-in (086) uses.
	    A = 4
	}

	[Serializable]
	public enum PlateOrientation
	{
		Landscape,
		Portrait,
		OppositeLandscape,
		OppositePortrait,
		PortraitLeft, PortraitReverseLeft, Rows, ReverseRows,
	}
}
