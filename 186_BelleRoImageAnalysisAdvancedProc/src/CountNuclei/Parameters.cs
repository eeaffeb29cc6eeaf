namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.CountNuclei
{
	/// <summary>
	/// Settings of the count nuclei module; widths in pixels.
	/// </summary>
	public class Parameters
	{
		public int approximateMinimumWidth;
		public int approximateMaximumWidth;
		public int minimumNucleusIntensity;
		public bool createResultImage;
		public RootAlgorithm rootAlgorithm;
	}

} // End namespace
