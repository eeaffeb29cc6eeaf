namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.FiberTracing
{
	/// <summary>
	/// What a traced fibre does where it meets another.
	/// </summary>
	public enum IntersectionType
	{
		SplitAtIntersection,
		ContinueThroughIntersection
	}

} // End namespace
