/*
 * Wraps three Module1 filter routines for raw pixel buffers, following a fixed sequence. The
 * source and destination pointers become MBufferList structures, the routine runs, and both
 * wrappers are released with their own depths. A nonzero ushort code is reported as true.
 */
using System.Runtime.InteropServices;

namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	public partial class FilterOperations : IFilterOperations
	{
		/// <summary>
		/// The destination width arrives as distWidth and fills the width slot of the destination
		/// wrapper; lowScale and highScale are forwarded unchanged as ints.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool LoGFilter(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int distWidth, int destHeight, int destDepth, int lowScale, int highScale)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, distWidth, destHeight, destDepth);
			ushort resultcode = Module1.ParisLoGFilter(srcImage, destImage, lowScale, highScale);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool GaussianFilter(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int sigma)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.ParisGaussianFilter(srcImage, destImage, sigma);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool AverageFilter(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int width, int height)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			// The trailing width and height are distinct from srcWidth and destWidth; they reach
			// the routine as given, with no check against the image size.
			ushort resultcode = Module1.ParisAverageFilter(srcImage, destImage, width, height);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
	}

} // End namespace
