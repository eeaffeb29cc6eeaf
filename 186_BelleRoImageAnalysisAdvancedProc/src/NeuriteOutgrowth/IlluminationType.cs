namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.NeuriteOutgrowth
{
	/// <summary>
	/// Illumination of the neurite image.
	/// </summary>
	public enum IlluminationType
	{
		Fluorescent
	}

} // End namespace
