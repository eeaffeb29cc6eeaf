namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Monopole
{
	/// <summary>
	/// Settings of the monopole module; widths in pixels.
	/// </summary>
	public class Parameters
	{
		public bool createResultImage;
		public int dnaStructuresApproximateMinimumWidth;
		public int dnaStructuresApproximateMaximumWidth;
		public int dnaStructuresIntensity;
		public double microtubulesInterphaseBipoleCutoff;
		public double microtubulesBipoleMonopoleCutoff;
		public RootAlgorithm rootAlgorithm;
	}

} // End namespace
