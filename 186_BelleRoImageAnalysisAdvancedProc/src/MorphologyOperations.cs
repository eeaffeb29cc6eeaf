/*
 * Exposes a set of image operations to managed callers by forwarding raw pixel pointers to Module1
 * routines. Every method follows the same sequence: wrap the source and destination pointers, each
 * with its own width, height and depth, in MBufferList structures, and call one routine. It then
 * releases both wrappers through CleanupBufferList with the matching depth and turns the ushort
 * result code into a bool that is true for any nonzero value. Methods share no fields, so calls
 * are independent and need no set-up order within this class. Option parameters pass through
 * unchanged, with no range checks here.
 */
using System.Runtime.InteropServices;

namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	public partial class MorphologyOperations : IMorphologyOperations
	{
		/// <summary>
		/// Dilate and Erode take identical arguments and differ only in the routine called; nSize
		/// and nShape reach it as plain ints and are not checked here.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool Dilate(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape)
		{
			// Source and destination carry independent sizes and depths, and nothing in this
			// method checks that they match.
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpDilate(srcImage, destImage, nSize, nShape);
			// Each wrapper is released with the depth used to build it, so a depth-8 source and a
			// depth-16 destination are released with 8 and 16 respectively.
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			// Any nonzero code gives true and only 0 gives false, so callers cannot tell one
			// nonzero code from another, for example 1 from 2.
			return resultcode != 0;
		}
		/// <summary>
		/// Same argument list as Dilate; because the two routines share a signature, the compiler
		/// would not catch a call routed to the wrong one.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool Erode(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpErode(srcImage, destImage, nSize, nShape);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Adds bReconstruction as the routine's last argument; the U1 attribute makes it cross as
		/// a single byte, so true and false arrive as 1 and 0.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool Close(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, [MarshalAs(UnmanagedType.U1)] bool bReconstruction)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpClose(srcImage, destImage, nSize, nShape, bReconstruction);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Takes the same arguments as Close in the same order: nSize, nShape, then
		/// bReconstruction.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool Open(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, [MarshalAs(UnmanagedType.U1)] bool bReconstruction)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpOpen(srcImage, destImage, nSize, nShape, bReconstruction);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Forwards two flags, bSequential before bReconstruction, in parameter order; since both
		/// are bool, swapping them at a call site would compile without complaint.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool CloseOpen(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, [MarshalAs(UnmanagedType.U1)] bool bSequential, [MarshalAs(UnmanagedType.U1)] bool bReconstruction)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpCloseOpen(srcImage, destImage, nSize, nShape, bSequential, bReconstruction);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Identical in signature to CloseOpen, so the choice between the two rests only on which
		/// method, and therefore which routine, is called.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool OpenClose(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, [MarshalAs(UnmanagedType.U1)] bool bSequential, [MarshalAs(UnmanagedType.U1)] bool bReconstruction)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpOpenClose(srcImage, destImage, nSize, nShape, bSequential, bReconstruction);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Takes the same four options as CloseOpen and OpenClose, passed in the same order to its
		/// own routine.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool CenterFilter(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, [MarshalAs(UnmanagedType.U1)] bool bSequential, [MarshalAs(UnmanagedType.U1)] bool bReconstruction)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpCenterFilter(srcImage, destImage, nSize, nShape, bSequential, bReconstruction);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Takes no options; only the two wrapped images reach MorphologyOpInvert.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool Invert(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpInvert(srcImage, destImage);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Takes nSize and nShape like Dilate and Erode, but no flags.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool Gradient(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpGradient(srcImage, destImage, nSize, nShape);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Takes the same options as Open and Close: size, shape and a one-byte reconstruction
		/// flag.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool TopHat(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, [MarshalAs(UnmanagedType.U1)] bool bReconstruction)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpTopHat(srcImage, destImage, nSize, nShape, bReconstruction);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Mirrors TopHat argument for argument, differing only in the routine it calls.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool BottomHat(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, [MarshalAs(UnmanagedType.U1)] bool bReconstruction)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpBottomHat(srcImage, destImage, nSize, nShape, bReconstruction);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Like Invert, passes only the two wrapped images with no options.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool RegionalMax(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpRegionalMax(srcImage, destImage);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Same shape as RegionalMax, calling MorphologyOpRegionalMin instead.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool RegionalMin(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpRegionalMin(srcImage, destImage);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// nThreshold goes to the routine as an int with no bound check, so a negative value, for
		/// example, arrives unchanged.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool HDome(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nThreshold)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpHDome(srcImage, destImage, nThreshold);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Same argument handling as HDome: nThreshold is forwarded unchecked as an int.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool HBasin(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nThreshold)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpHBasin(srcImage, destImage, nThreshold);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Takes no options beyond the two images, like Invert and the regional methods.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool DistanceXform(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpDistanceXform(srcImage, destImage);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Forwards two one-byte flags in parameter order, bDetect then bBrightObjects.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool BorderObjects(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, [MarshalAs(UnmanagedType.U1)] bool bDetect, [MarshalAs(UnmanagedType.U1)] bool bBrightObjects)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpBorderObjects(srcImage, destImage, bDetect, bBrightObjects);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Forwards bDetect then bBrightHoles in parameter order, matching the layout of
		/// BorderObjects.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool Holes(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, [MarshalAs(UnmanagedType.U1)] bool bDetect, [MarshalAs(UnmanagedType.U1)] bool bBrightHoles)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			ushort resultcode = Module1.MorphologyOpHoles(srcImage, destImage, bDetect, bBrightHoles);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
		/// <summary>
		/// Unlike the other methods, this one calls a routine without the MorphologyOp prefix and
		/// takes no options from the caller.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool FindLaserSpot(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth)
		{
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			// The third argument is fixed at false, so callers of this method cannot set that
			// option.
			ushort resultcode = Module1.FindLaserSpot(srcImage, destImage, false);
			Module1.CleanupBufferList(srcImage, srcDepth);
			Module1.CleanupBufferList(destImage, destDepth);
			return resultcode != 0;
		}
	}

} // End namespace
