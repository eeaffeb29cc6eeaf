namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Granularity
{
	/// <summary>
	/// Settings of the granularity module; widths in pixels.
	/// </summary>
	public class Parameters
	{
		public int granuleApproximateMinimumWidth;
		public int granuleApproximateMaximumWidth;
		public int granuleIntensity;
		public bool granuleCreateResultImage;
		public int nuclearApproximateMinimumWidth;
		public int nuclearApproximateMaximumWidth;
		public int nuclearIntensity;
		public bool nuclearUseImage;
		public RootAlgorithm rootAlgorithm;
	}

} // End namespace
