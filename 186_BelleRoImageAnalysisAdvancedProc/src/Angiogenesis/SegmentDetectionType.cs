namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Angiogenesis
{
	/// <summary>
	/// How the angiogenesis module finds vessel segments.
	/// </summary>
	public enum SegmentDetectionType
	{
		WatershedSegmentation
	}

} // End namespace
