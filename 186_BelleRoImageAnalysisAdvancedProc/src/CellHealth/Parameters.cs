/*
 * Holds the settings passed to ApplicationModules.CellHealth: one group of width range, intensity
 * and stained area for each of the all-nuclei, apoptotic and dead images.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.CellHealth
{
	/// <summary>
	/// Settings of the cell health module; widths in pixels.
	/// </summary>
	public class Parameters
	{
		/// <summary>
		/// The fields have no checks. If left unset, the ints are 0, the bools false and the enums
		/// their zero member.
		/// </summary>
		public int allNucleiApproximateMinimumWidth;
		public int allNucleiApproximateMaximumWidth;
		public int allNucleiIntensity;
		public StainedAreaType allNucleiStainedArea;
		public int apoptoticApproximateMinimumWidth;
		public int apoptoticApproximateMaximumWidth;
		public int apoptoticIntensity;
		public StainedAreaType apoptoticStainedArea;
		public int deadApproximateMinimumWidth;
		public int deadApproximateMaximumWidth;
		public int deadIntensity;
		public StainedAreaType deadStainedArea;
		public bool createResultImage;
		public RootAlgorithm rootAlgorithm;
	}

} // End namespace
