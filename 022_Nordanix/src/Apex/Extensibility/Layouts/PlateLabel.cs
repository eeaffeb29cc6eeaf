using System; 

namespace Apex.Extensibility.Layouts
{
  	/// <summary>
  	/// Starts at 1, so a default zero value matches no member.
  	/// </summary>
  	[Serializable]
	public enum PlateLabel
	{
		Alpha = 1,
		Numeric = 2,
		NumberingScheme = 3,
	    // Names the Paradigm plug-in (086) uses.
	    A = 4
	}

	/// <summary>
	/// Serialized by ordinal; append new members at the end.
	/// </summary>
	[Serializable]
	public enum PlateOrientation
	{
		Landscape,
		Portrait,
		OppositeLandscape,
		OppositePortrait,
		A1 = Landscape, TopLeftToBottomLeft = Landscape, A12 = Portrait, TopRightToTopLeft = Portrait, H12 = OppositeLandscape, BottomRightToTopRight = OppositeLandscape, H1 = OppositePortrait, BottomLeftToBottomRight = OppositePortrait,
		PortraitLeft, PortraitReverseLeft, Rows, ReverseRows,
		Normal = Landscape, Rot180 = OppositeLandscape, PortraitReverse = OppositePortrait,
		Landscape0 = Landscape, Landscape180 = OppositeLandscape, PortraitFlipped = OppositePortrait,
	    // Names the Paradigm plug-in (086) uses.
	    Portrait90 = Portrait,
	    Portrait270 = OppositePortrait,
	    // Names the FilterMax plug-in (096) uses.
	    OppLandscape = OppositeLandscape,
	    OppPortrait = OppositePortrait
	}
}
