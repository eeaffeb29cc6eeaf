namespace BelleRo.Utilities
{
	/// <summary>
	/// How the inside of a drawn region is painted. None, Opaque and Translucent are derived from
	/// the stroke color; Custom keeps a caller-given brush; the others leave the brush as it is.
	/// </summary>
	public enum RegionFill
	{
		None,
		Opaque,
		Translucent,
		Custom,
		Enabled,
		Outline,
		OuterOutline
	}
}
