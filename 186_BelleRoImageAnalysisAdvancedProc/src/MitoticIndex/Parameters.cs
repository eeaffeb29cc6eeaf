namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.MitoticIndex
{
	/// <summary>
	/// Settings of the mitotic index module; widths in pixels.
	/// </summary>
	public class Parameters
	{
		public bool createResultImage;
		public StainedAreaType allNucleiStainedArea;
		public int allNucleiApproximateMinimumWidth;
		public int allNucleiApproximateMaximumWidth;
		public int allNucleiIntensity;
		public StainedAreaType mitoticStainedArea;
		public int mitoticApproximateMinimumWidth;
		public int mitoticApproximateMaximumWidth;
		public int mitoticIntensity;
		public RootAlgorithm rootAlgorithm;
	}

} // End namespace
