namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.NeuriteTracing
{
	/// <summary>
	/// Tracing rule set of the neurite tracing module.
	/// </summary>
	public enum AlgorithmType
	{
		ExtendedSet
	}

} // End namespace
