namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.FiberTracing
{
	/// <summary>
	/// Tracing rule set of the fibre tracing module.
	/// </summary>
	public enum AlgorithmType
	{
		ExtendedSet
	}

} // End namespace
