namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.FiberTracing
{
	/// <summary>
	/// Settings of the fibre tracing module; widths and lengths in pixels.
	/// </summary>
	public class Parameters
	{
		public IlluminationType illuminationType;
		public AlgorithmType algorithmType;
		public int fiberApproximateMinimumWidth;
		public int fiberApproximateMaximumWidth;
		public int fiberIntensity;
		public int minimumFiberLength;
		public IntersectionType intersectionOption;
		public int maxBendingDegree;
		public bool useDefaultProcessConnection;
		public int processGapFillWidth;
		public double fiberDetectionSensitivity;
	}

} // End namespace
