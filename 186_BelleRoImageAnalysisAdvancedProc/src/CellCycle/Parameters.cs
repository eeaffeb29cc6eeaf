/*
 * Holds the settings passed as the parameters argument of ApplicationModules.CellCycle, grouped as
 * DNA content, mitotic and apoptotic fields, then the root algorithm.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.CellCycle
{
	/// <summary>
	/// Settings of the cell cycle module; widths in pixels.
	/// </summary>
	public class Parameters
	{
		public bool createResultImage;
		public int dnaContentApproximateMinimumWidth;
		public int dnaContentApproximateMaximumWidth;
		public int dnaContentIntensity;
		/// <summary>
		/// A new instance holds DefaultValue here, the first and so zero member of
		/// BackgroundMethod, unless it is set.
		/// </summary>
		public BackgroundMethod dnaContentBackgroundMethod;
		public double dnaContentBackgroundValue;
		public double dnaContentG0G1Cutoff;
		public double dnaContentSG2Cutoff;
		public bool mitoticUseStaining;
		public double mitoticIntensity;
		public bool apoptoticUseFeature;
		public StainedAreaType apoptoticStainedAreaType;
		public int apoptoticApproximateMinimumWidth;
		public int apoptoticApproximateMaximumWidth;
		public int apoptoticIntensity;
		public RootAlgorithm rootAlgorithm;
	}

} // End namespace
