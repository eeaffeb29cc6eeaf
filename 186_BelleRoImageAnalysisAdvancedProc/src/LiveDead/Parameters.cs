/*
 * Holds the parameters of ApplicationModules.LiveDead as two seven-field groups, wavelength1 and
 * wavelength2, plus one shared rootAlgorithm.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.LiveDead
{
	/// <summary>
	/// Settings of the live/dead module, one group per channel; widths in pixels.
	/// </summary>
	public class Parameters
	{
		public bool wavelength1CreateResultImage;
		public StainedCellType wavelength1StainedCellType;
		public StainedAreaType wavelength1StainedAreaType;
		public int wavelength1ApproximateMinimumWidth;
		public int wavelength1ApproximateMaximumWidth;
		public int wavelength1Intensity;
		public bool wavelength1SplitTouchingObjects;
		/// <summary>
		/// Starts the wavelength2 group, which repeats the wavelength1 fields in the same order. An
		/// unset instance leaves both groups at zero, false and the enums' zero members.
		/// </summary>
		public bool wavelength2CreateResultImage;
		public StainedCellType wavelength2StainedCellType;
		public StainedAreaType wavelength2StainedAreaType;
		public int wavelength2ApproximateMinimumWidth;
		public int wavelength2ApproximateMaximumWidth;
		public int wavelength2Intensity;
		public bool wavelength2SplitTouchingObjects;
		public RootAlgorithm rootAlgorithm;
	}

} // End namespace
