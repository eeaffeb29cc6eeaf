namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Translocation
{
	/// <summary>
	/// How the translocation module estimates the probe background.
	/// </summary>
	public enum BackgroundMethod
	{
		DefaultValue,
		Trinucleotide
	}

} // End namespace
