namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Translocation
{
	/// <summary>
	/// Comparison of the classify value with its cut-off, in the order of their labels.
	/// </summary>
	public enum ClassifyRelation
	{
		GreaterThan,
		LessThan,
		GreaterThanOrEqual,
		LessThanOrEqual,
		Equal
	}

} // End namespace
