/*
 * Plain settings holder for the micronuclei module: public fields with no constructor, defaults or
 * range checks, so every int starts at zero and every bool at false until a caller sets it.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Micronuclei
{
	/// <summary>
	/// Settings of the micronuclei module; widths and distances in pixels.
	/// </summary>
	public class Parameters
	{
		public bool createResultImage;
		public int nucleiApproximateMinimumWidth;
		public int nucleiApproximateMaximumWidth;
		public int nucleiIntensity;
		public int nucleiMitoticIntensity;
		public int nucleiMitoticCoverage;
		public int nucleiGroupingDistance;
		public int micronucleiApproximateMinimumWidth;
		public int micronucleiApproximateMaximumWidth;
		public int micronucleiIntensity;
		public int micronucleiMinimumDistance;
		public int micronucleiMaximumDistance;
		public bool excludeBorderNuclei;
		/// <summary>
		/// Apoptotic, necrotic, probe A and probe B each repeat the same three fields: a UseFeature
		/// switch, a minimum intensity and a minimum coverage.
		/// </summary>
		public bool apoptoticUseFeature;
		public int apoptoticMinimumIntensity;
		public int apoptoticMinimumCoverage;
		public bool necroticUseFeature;
		public int necroticMinimumIntensity;
		public int necroticMinimumCoverage;
		public bool probeAUseFeature;
		public int probeAMinimumIntensity;
		public int probeAMinimumCoverage;
		public bool probeBUseFeature;
		public int probeBMinimumIntensity;
		public int probeBMinimumCoverage;
	}

} // End namespace
