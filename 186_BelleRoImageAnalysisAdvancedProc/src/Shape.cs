namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	/// <summary>
	/// Structuring element shape of the morphology operations; the values match ShapeWithArea.
	/// </summary>
	public enum Shape
	{
		circle = 1,
		square = 2,
		diamond = 3
	}

} // End namespace
