namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.CellScoring
{
	/// <summary>
	/// Settings of the cell scoring module; widths in pixels.
	/// </summary>
	public class Parameters
	{
		public bool createResultImage;
		public StainedAreaType nucleiStainedArea;
		public int nucleiApproximateMinimumWidth;
		public int nucleiApproximateMaximumWidth;
		public int nucleiIntensity;
		public StainedAreaType markerStainedArea;
		public int markerApproximateMinimumWidth;
		public int markerApproximateMaximumWidth;
		public int markerIntensity;
		public RootAlgorithm rootAlgorithm;
	}

} // End namespace
