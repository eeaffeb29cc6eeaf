/*
 * Declares segmentation from a source buffer into a destination buffer, each passed as pixel
 * pointer, width, height and depth. Four methods share a minWidth, maxWidth and localIntensity
 * triple; the others replace it with flags, a marker buffer or a seed point.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	/// <summary>
	/// Segmentation of pixel buffers into object masks. Each method returns true when the
	/// segmentation succeeded.
	/// </summary>
	public interface ISegmentationOperations
	{
		/// <summary>
		/// BlobSegmentation, RoundObjectSegmentation, FindFibersSegmentation and AdaptiveThreshold
		/// have identical parameter lists, so callers select among them by name alone.
		/// </summary>
		unsafe bool BlobSegmentation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int minWidth, int maxWidth, int localIntensity);

		unsafe bool RoundObjectSegmentation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int minWidth, int maxWidth, int localIntensity);

		unsafe bool FindFibersSegmentation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int minWidth, int maxWidth, int localIntensity);

		unsafe bool AdaptiveThreshold(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int minWidth, int maxWidth, int localIntensity);

		/// <summary>
		/// AutoBlobSegmentation places two flags before the width range and takes no
		/// localIntensity.
		/// </summary>
		unsafe bool AutoBlobSegmentation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, bool autoCalculation, bool shadingCorrection, int minWidth, int maxWidth);

		/// <summary>
		/// GraphCutBinarization takes no settings at all beyond the two buffers.
		/// </summary>
		unsafe bool GraphCutBinarization(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth);

		/// <summary>
		/// WatershedSegmentation reads a third buffer, the marker, between the source and
		/// destination buffers, and ends with a markerBased flag.
		/// </summary>
		unsafe bool WatershedSegmentation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* markerPixels,
			int markerWidth, int markerHeight, int markerDepth, void* destPixels, int destWidth, int destHeight, int destDepth, bool markerBased);

		/// <summary>
		/// SeededBlobSegmentation starts from one pixel, seedX and seedY. It returns outline
		/// coordinates, area and radius as out values, which every implementation must assign on
		/// all return paths.
		/// </summary>
		unsafe bool SeededBlobSegmentation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int seedX, int seedY, bool findDarkObjects,
			out int[] outlineX, out int[] outlineY, out int area, out int radius);
	}

} // End namespace
