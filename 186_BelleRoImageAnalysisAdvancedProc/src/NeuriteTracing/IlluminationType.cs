namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.NeuriteTracing
{
	/// <summary>
	/// Illumination of the neurite image.
	/// </summary>
	public enum IlluminationType
	{
		Fluorescent
	}

} // End namespace
