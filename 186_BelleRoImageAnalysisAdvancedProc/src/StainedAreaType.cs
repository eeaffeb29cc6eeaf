namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	/// <summary>
	/// Which part of a cell a stain marks, as the application modules read it.
	/// </summary>
	public enum StainedAreaType
	{
		Background,
		Dark,
		Nucleus,
		SegmentFromDarkObjects
	}

} // End namespace
