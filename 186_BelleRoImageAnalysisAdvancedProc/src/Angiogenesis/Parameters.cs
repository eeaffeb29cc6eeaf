namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Angiogenesis
{
	/// <summary>
	/// Settings of the angiogenesis module; widths in pixels.
	/// </summary>
	public class Parameters
	{
		public int approximateMinimumWidth;
		public int approximateMaximumWidth;
		public int minimumIntensity;
		public bool createResultImage;
		public SegmentDetectionType segmentDetection;
	}

} // End namespace
