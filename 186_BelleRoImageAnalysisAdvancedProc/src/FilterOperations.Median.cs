using System.Runtime.InteropServices;

namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	public partial class FilterOperations
	{
		/// <summary>
		/// Median filter over a kernelSize window, computed on a down-sampled copy of the source and
		/// written at the destination's size.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool DownSampleMedianFilter(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int kernelSize)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.ParisDownSampleMedianFilter(srcImage, destImage, kernelSize);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
	}

} // End namespace
