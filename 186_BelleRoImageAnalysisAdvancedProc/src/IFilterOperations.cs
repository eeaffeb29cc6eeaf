/*
 * Declares filters that read a source buffer and write a destination buffer, each given as pixel
 * pointer, width, height and depth. FilterOperations has a DownSampleMedianFilter of the same
 * signature. It wraps both buffers, calls the native filter, releases both wrappers and maps a
 * nonzero result code to true.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	/// <summary>
	/// Filters on pixel buffers. Each method returns true when the filter succeeded.
	/// </summary>
	public interface IFilterOperations
	{
		unsafe bool LoGFilter(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int lowScale, int highScale);

		unsafe bool GaussianFilter(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int sigma);

		unsafe bool AverageFilter(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int width, int height);

		/// <summary>
		/// That FilterOperations method calls CleanupBufferList on both buffers before returning,
		/// whatever result code the filter gave.
		/// </summary>
		unsafe bool DownSampleMedianFilter(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int kernelSize);
	}

} // End namespace
