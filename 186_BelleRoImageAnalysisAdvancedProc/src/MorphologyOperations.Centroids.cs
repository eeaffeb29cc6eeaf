using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	public partial class MorphologyOperations
	{
		/// <summary>
		/// Finds the laser spot as FindLaserSpot does, writing the spot image into the destination,
		/// and returns the centroid and area of each spot found, at matching indices. The lists are
		/// always created here, so callers may pass null lists.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool FindLaserSpotCentroids(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, out List<double> centroidsX, out List<double> centroidsY, out List<int> areas)
		{
			centroidsX = new List<double>();
			centroidsY = new List<double>();
			areas = new List<int>();
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.FindLaserSpotCentroids(srcImage, destImage, centroidsX, centroidsY, areas);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
	}

} // End namespace
