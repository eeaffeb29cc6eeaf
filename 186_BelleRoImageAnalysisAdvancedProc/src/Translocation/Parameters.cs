/*
 * Plain settings holder for the translocation module with no checks; unset enum fields take their
 * first member, so probeBackgroundMethod starts as DefaultValue, probeClassifyMethod as Constant,
 * probeClassifyRelation as GreaterThan and rootAlgorithm as Squared.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Translocation
{
	/// <summary>
	/// Settings of the translocation module; widths, areas and distances in pixels.
	/// </summary>
	public class Parameters
	{
		public bool createResultImage;
		public int compartmentAppoximateMinimumWidth;
		public int compartmentAppoximateMaximumWidth;
		public int compartmentMinimumIntensity;
		public int compartmentMaximumIntensity;
		public int compartmentMinimumArea;
		public int compartmentMaximumArea;
		/// <summary>
		/// Compartment width, intensity and area come as minimum and maximum pairs; nothing here
		/// requires the minimum to be below the maximum.
		/// </summary>
		public bool compartmentAutoSeparate;
		public int regionInnerDistance;
		public int regionOuterDistance;
		public int regionOuterWidth;
		public BackgroundMethod probeBackgroundMethod;
		public double probeBackgroundValue;
		public ClassifyMethod probeClassifyMethod;
		public ClassifyRelation probeClassifyRelation;
		public double probeClassifyValue;
		public RootAlgorithm rootAlgorithm;
	}

} // End namespace
