/*
 * Each method turns caller-owned pixel memory into native MBufferList structures through Module1,
 * runs one native segmentation routine on them, releases every buffer list it built, and maps the
 * native ushort result code to a bool. The methods share no state, and each keeps the same order
 * of build, run, clean up. Pointers, widths, heights and depths go through unchecked, so the
 * caller must pass pointers that match the stated sizes and keep that memory alive for the whole
 * call.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	/// <summary>
	/// The methods are virtual, so a subclass or test double can replace any single routine and
	/// keep the rest.
	/// </summary>
	public class SegmentationOperations : ISegmentationOperations
	{
		/// <summary>
		/// The blob, round-object, fiber and adaptive-threshold variants share one signature:
		/// source image, destination image, then minimum and maximum object width and a local
		/// intensity value, all handed unchanged to the native routine.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool BlobSegmentation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int minWidth, int maxWidth, int localIntensity)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.ParisBlobSegmentation(srcImage, destImage, minWidth, maxWidth, localIntensity);
			// Cleanup takes the same depth that built each list, so the depth passed here must
			// stay paired with the one given to BufferListFromPixelData whenever parameters are
			// renamed or reordered.
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			// Any nonzero result code counts as success; zero is the only failure value, and its
			// cause is not passed on to the caller.
			return resultcode != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool RoundObjectSegmentation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int minWidth, int maxWidth, int localIntensity)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.ParisRoundObjectSegmentation(srcImage, destImage, minWidth, maxWidth, localIntensity);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool FindFibersSegmentation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int minWidth, int maxWidth, int localIntensity)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.ParisFindFibersSegmentation(srcImage, destImage, minWidth, maxWidth, localIntensity);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool AdaptiveThreshold(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int minWidth, int maxWidth, int localIntensity)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.ParisAdaptiveThreshold(srcImage, destImage, minWidth, maxWidth, localIntensity);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool AutoBlobSegmentation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, [MarshalAs(UnmanagedType.U1)] bool autoCalculation, [MarshalAs(UnmanagedType.U1)] bool shadingCorrection, int minWidth, int maxWidth)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			// The two flags are marshalled as one-byte values and passed straight on; unlike the
			// other variants, this one takes no intensity argument.
			ushort resultcode = Module1.ParisAutoBlobSegmentation(srcImage, destImage, autoCalculation, shadingCorrection, minWidth, maxWidth);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool GraphCutBinarization(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			// Takes no tuning values; only the two images reach the native routine.
			ushort resultcode = Module1.ParisGraphCutBinarization(srcImage, destImage);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}

		/// <summary>
		/// Uses a third, marker image between source and destination; all three lists are built
		/// before the call and released after it, each with its own depth.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool WatershedSegmentation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* markerPixels,
			int markerWidth, int markerHeight, int markerDepth, void* destPixels, int destWidth, int destHeight, int destDepth, [MarshalAs(UnmanagedType.U1)] bool markerBased)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* markerImage = Module1.BufferListFromPixelData(markerPixels, markerWidth, markerHeight, markerDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.ParisWatershedSegmentation(srcImage, markerImage, destImage, markerBased);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(markerImage, markerDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}

		/// <summary>
		/// Grows one object from the seed point; its outline comes back as parallel x and y arrays,
		/// with its area and radius.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool SeededBlobSegmentation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int seedX, int seedY, [MarshalAs(UnmanagedType.U1)] bool findDarkObjects,
			out int[] outlineX, out int[] outlineY, out int area, out int radius)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			// The native routine fills these lists with outline points, x and y at matching
			// indices; they are created here so it always receives non-null lists.
			List<int> xValues = new List<int>();
			List<int> yValues = new List<int>();
			// area and radius are assigned by the native call itself, and the method returns them
			// whether or not the result code is zero.
			ushort resultcode = Module1.ParisSeededBlobSegmentation(srcImage, destImage, seedX, seedY, findDarkObjects, xValues, yValues, out area, out radius);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			// The arrays are made after cleanup because the lists are managed objects, separate
			// from the buffer lists; an empty outline yields two empty arrays, never null.
			outlineX = xValues.ToArray();
			outlineY = yValues.ToArray();
			return resultcode != 0;
		}
	}

} // End namespace
