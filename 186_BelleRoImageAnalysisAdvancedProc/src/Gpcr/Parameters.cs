/*
 * Plain public fields with no defaults or checks, in pit, vesicle and nuclear groups, each with a
 * use flag, a width range and an intensity, plus one shared root algorithm.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Gpcr
{
	/// <summary>
	/// Settings of the GPCR (transfluor) module; widths in pixels.
	/// </summary>
	public class Parameters
	{
		public bool pitUse;
		public int pitApproximateMinimumWidth;
		public int pitApproximateMaximumWidth;
		public int pitMinimumIntensity;
		/// <summary>
		/// Only the pit group has a result-image flag.
		/// </summary>
		public bool pitCreateResultImage;
		public bool vesicleUse;
		public int vesicleApproximateMinimumWidth;
		public int vesicleApproximateMaximumWidth;
		public int vesicleMinimumIntensity;
		public bool nuclearUseImage;
		public int nuclearApproximateMinimumWidth;
		public int nuclearApproximateMaximumWidth;
		public int nuclearMinIntensity;
		public RootAlgorithm rootAlgorithm;
	}

} // End namespace
