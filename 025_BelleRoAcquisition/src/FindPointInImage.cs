namespace BelleRo.Acquisition
{
	using System.Windows;

	using BelleRo.Utilities.Image;

	/// <summary>
	/// Delegate to find the frap point in the image.
	/// </summary>
	/// <param name="subtractedImage">Subtracted image used to find the point in the image.</param>
	/// <param name="spotPosition">Image point location (returned from this call).</param>
	/// <returns>True if the point is found.</returns>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(@"Microsoft.Design", @"CA1021:AvoidOutParameters", MessageId = @"1#")]
	public delegate bool FindPointInImage(Pixels subtractedImage, out Point spotPosition);
}
