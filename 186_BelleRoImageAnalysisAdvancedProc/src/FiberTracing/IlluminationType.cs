namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.FiberTracing
{
	/// <summary>
	/// Illumination of the fibre image.
	/// </summary>
	public enum IlluminationType
	{
		Fluorescent
	}

} // End namespace
