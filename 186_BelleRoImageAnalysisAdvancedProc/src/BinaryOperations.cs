/*
 * Wraps four Module1 routines so managed callers can run them on raw pixel pointers. Every method
 * wraps each pointer, with its own width, height and depth, through BufferListFromPixelData. It
 * then calls one routine and releases every wrapper through CleanupBufferList with the depth that
 * wrapper was built with. It returns true for any nonzero ushort code. The class holds no state,
 * so calls are independent of each other.
 */
using System.Runtime.InteropServices;

namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
    public class BinaryOperations : IBinaryOperations
    {

        /// <summary>
        /// Marks the bool result for one-byte marshalling, matching the U1 treatment of the
        /// ultimate and shouldAllowTouching parameters.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe virtual public bool BinaryGrow(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
            int destWidth, int destHeight, int destDepth, int distance, [MarshalAs(UnmanagedType.U1)] bool ultimate, [MarshalAs(UnmanagedType.U1)] bool shouldAllowTouching)
        {
            MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
            MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
            // distance is narrowed to ushort without a check, so 65536 reaches the routine as 0
            // and -1 reaches it as 65535.
            ushort resultcode = Module1.ParisBinaryGrow(srcImage, destImage, (ushort) distance, ultimate, shouldAllowTouching);
            Module1.CleanupBufferList(srcImage, srcDepth);
            Module1.CleanupBufferList(destImage, destDepth);
            return resultcode != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe virtual public bool BinaryShrink(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
            int destWidth, int destHeight, int destDepth, int distance)
        {
            MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
            MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
            // Applies the same unchecked ushort narrowing of distance as BinaryGrow, so for
            // example 70000 arrives at the routine as 4464.
            ushort resultcode = Module1.ParisBinaryShrink(srcImage, destImage, (ushort) distance);
            Module1.CleanupBufferList(srcImage, srcDepth);
            Module1.CleanupBufferList(destImage, destDepth);
            return resultcode != 0;
        }

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool KeepOrRemoveMarkerObjects(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, 
			void* markerPixels, int markerWidth, int markerHeight, int markerDepth, void* destPixels, 
			int destWidth, int destHeight, int destDepth, [MarshalAs(UnmanagedType.U1)] bool keep)
        {
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* markerImage = Module1.BufferListFromPixelData(markerPixels, markerWidth, markerHeight, markerDepth);
            MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
            // The three images each carry their own dimensions, and nothing here checks that the
            // marker matches the source in size; keep crosses as a one-byte bool.
            ushort resultcode = Module1.ParisKeepOrRemoveMarkedObjects(srcImage, markerImage, destImage, keep);
            Module1.CleanupBufferList(srcImage, srcDepth);
            Module1.CleanupBufferList(markerImage, markerDepth);
            Module1.CleanupBufferList(destImage, destDepth);
            return resultcode != 0;
        }

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe virtual public bool BinaryLogicalOperation(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, 
			void* src2Pixels, int src2Width, int src2Height, int src2Depth, void* destPixels, 
			int destWidth, int destHeight, int destDepth, int binaryOperator)
        {
			MBufferList* srcImage = Module1.BufferListFromPixelData(srcPixels, srcWidth, srcHeight, srcDepth);
			MBufferList* src2Image = Module1.BufferListFromPixelData(src2Pixels, src2Width, src2Height, src2Depth);
            MBufferList* destImage = Module1.BufferListFromPixelData(destPixels, destWidth, destHeight, destDepth);
			// binaryOperator is forwarded as a plain int, unlike distance, so no narrowing happens
			// here and its meaning is left to the routine.
			ushort resultcode = Module1.ParisBinaryOperation(srcImage, src2Image, destImage, binaryOperator);
			// All three wrappers, the second source included, are released with the depths they
			// were built with.
			Module1.CleanupBufferList(srcImage, srcDepth);
            Module1.CleanupBufferList(src2Image, src2Depth);
            Module1.CleanupBufferList(destImage, destDepth);
            return resultcode != 0;
        }
	}

} // End namespace
