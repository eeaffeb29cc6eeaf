namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.CellCycle
{
	/// <summary>
	/// How the cell cycle module estimates the DNA content background.
	/// </summary>
	public enum BackgroundMethod
	{
		DefaultValue,
		UserGivenGrayLevels
	}

} // End namespace
