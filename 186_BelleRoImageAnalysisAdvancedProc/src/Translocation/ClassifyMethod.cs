namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Translocation
{
	/// <summary>
	/// What the translocation module compares to classify a cell; three choices, in the order of their labels (out/in mean, out/in median, coefficient).
	/// </summary>
	public enum ClassifyMethod
	{
		Constant,
		BackgroundRatio,
		Coefficient
	}

} // End namespace
