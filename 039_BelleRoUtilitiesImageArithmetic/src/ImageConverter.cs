/*
 * Checks that an 8-bit source and a 32-bit destination are non-null and the same size, then passes
 * their raw buffers, strides and a color table to a native ARGB conversion and returns its success
 * flag.
 */
namespace BelleRo.Utilities.Image.Arithmetic {
	using BelleRo.Utilities.BaseTypes;
	using System;

	public static class ImageConverter {
		public static unsafe bool Convert8BitImageToArgb(
			IPixels sourcePixels8,
			IPixels destinationPixels32,
			IntPtr colorTable) {
			if (sourcePixels8 == null) {
				throw new ArgumentNullException("sourcePixels8");
			}
			if (destinationPixels32 == null) {
				throw new ArgumentNullException("destinationPixels32");
			}
			if (colorTable == IntPtr.Zero) {
				throw new ArgumentNullException("colorTable");
			}

			int sw = sourcePixels8.Width;
			int sh = sourcePixels8.Height;
			// Only width and height must match; strides may differ, since each image passes its
			// own.
			if (sw != destinationPixels32.Width || sh != destinationPixels32.Height) {
				throw new ArgumentException("the width and height of the source and destination images " +
					"must be the same", "destinationPixels32");
			}

			char* sp8 = (char*)sourcePixels8.PixelData.ToPointer();
			int* dp32 = (int*)destinationPixels32.PixelData.ToPointer();

			int sstride = sourcePixels8.Stride;
			int dstride = destinationPixels32.Stride;

			int* colorTablePointer = (int*)colorTable.ToPointer();

			bool success = NativeMethods.Convert8BitImageToArgb(
				sp8, sw, sh,
				sstride, 
				dp32, dstride,
				colorTablePointer);

			// Keeps both pixel objects alive until the native call returns, so nothing tied to
			// their lifetime is collected while raw pointers into them are in use.
			GC.KeepAlive(sourcePixels8);
			GC.KeepAlive(destinationPixels32);

			return success;
		}
	}
}
