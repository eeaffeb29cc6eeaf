/*
 * Plain settings holder for the neurite tracing module with no defaults or checks: ints and
 * doubles start at zero, bools at false, and both enum fields at their only member until set.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.NeuriteTracing
{
	/// <summary>
	/// Settings of the neurite tracing module; widths, gaps and radii in pixels.
	/// </summary>
	public class Parameters
	{
		public IlluminationType illuminationType;
		public AlgorithmType algorithmType;
		public int cellBodiesAppoximateMinimumWidth;
		public int cellBodiesAppoximateMaximumWidth;
		public int cellBodiesIntensity;
		public double cellBodyRoundness;
		public bool nuclearUse;
		public int nuclearApproximateMinimumWidth;
		public int nuclearApproximateMaximumWidth;
		public int nuclearIntensity;
		public int outgrowthsApproximateMinimumWidth;
		public int outgrowthsApproximateMaximumWidth;
		public int outgrowthsIntensity;
		public double outgrowthsDetectionSensitivity;
		public bool removeOutgrowthNotConnectedWithCell;
		public bool useDefaultProcessConnection;
		public int processGapFillWidth;
		/// <summary>
		/// Sholl analysis and spine detection each have an on switch followed by its values: radius
		/// increment and ring count, then the spine size, gap, intensity and roundness.
		/// </summary>
		public bool shollAnalysisUse;
		public int radiusIncrement;
		public int numberOfRings;
		public bool spineFeatureUse;
		public int spineAppoximateMinimumWidth;
		public int spineAppoximateMaximumWidth;
		public int spineApproxMaxGap;
		public int spineItensity;
		public double spineRoundness;
	}

} // End namespace
