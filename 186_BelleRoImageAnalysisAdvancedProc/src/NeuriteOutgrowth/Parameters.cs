namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.NeuriteOutgrowth
{
	/// <summary>
	/// Settings of the neurite outgrowth module; widths and areas in pixels.
	/// </summary>
	public class Parameters
	{
		public bool createResultImage;
		public IlluminationType illuminationType;
		public bool nuclearUse;
		public bool nuclearCreateResultImage;
		public int cellBodiesAppoximateMaximumWidth;
		public int cellBodiesIntensity;
		public int cellBodiesArea;
		public int nuclearApproximateMinimumWidth;
		public int nuclearApproximateMaximumWidth;
		public int nuclearIntensity;
		public int outgrowthsApproximateMaximumWidth;
		public int outgrowthsIntensity;
		public int outgrowthsMinimumCellGrowth;
		public int noiseRemovingArea;
		public int gapFillWidth;
		public int despurIterations;
	}

} // End namespace
