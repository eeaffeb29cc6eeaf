namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.LiveDead
{
	/// <summary>
	/// Whether a channel stains live or dead cells.
	/// </summary>
	public enum StainedCellType
	{
		Live,
		Dead
	}

} // End namespace
