namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	/// <summary>
	/// How touching objects are split, by the roots the native segmentation seeds them from.
	/// </summary>
	public enum RootAlgorithm
	{
		Squared,
		MinimizedAverageDistanceSquared,
		HelmholtzWhitney,
		MinimumPathExponent,
		MultilevelThreshold,
		RootFindingBasedOnProminence,
		KirschEdgeDetector,
		NoRootAlgorithm
	}

} // End namespace
