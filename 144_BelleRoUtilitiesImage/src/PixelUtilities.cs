/*
 * Copies a rectangular region out of a pixel buffer, and splits a 24-bit colour image into three
 * separate channel planes. Both routines work row by row on raw memory. Crop builds byte addresses
 * from Stride and ByteDepth and copies each row as one block. ColorSeparateRgb walks the typed row
 * pointers that the image indexers return.
 */
using System;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image.Arithmetic;

namespace BelleRo.Utilities.Image
{
    public static class PixelUtilities
    {
        public static IPixels Crop(IPixels sourcePixels, int x, int y, int xSize, int ySize)
        {
            // The checks only test the window's left, right, top and bottom edges against the
            // source. For example, x=10 with xSize=20 needs a source Width of at least 30.
            if ((x < 0) || ((x + xSize) > sourcePixels.Width))
            {
                throw new ArgumentOutOfRangeException("x");
            }
            if ((y < 0) || ((y + ySize) > sourcePixels.Height))
            {
                throw new ArgumentOutOfRangeException("y");
            }

            // The result keeps the source's bit depth, so byte offsets computed with the source
            // ByteDepth match the cropped layout.
            Pixels croppedPixels = Pixels.Factory(xSize, ySize, sourcePixels.BitDepth);

            for (int ylocal = 0; ylocal < ySize; ylocal++)
            {
                // The source address is the start of row y+ylocal plus x pixels. With ByteDepth 3
                // and x=10, the offset within the row is 30 bytes.
                IntPtr source = sourcePixels.PixelData + (y + ylocal) * sourcePixels.Stride + x * sourcePixels.ByteDepth;
                IntPtr destination = croppedPixels.PixelData + ylocal * croppedPixels.Stride;
                // Each copy moves the destination's full Stride in bytes, filling one cropped row
                // per pass.
                NativeMethods.CopyMemory(destination, source, (uint)croppedPixels.Stride);
            }

            return croppedPixels;
        }

        [CLSCompliant(false)]
        public static unsafe void ColorSeparateRgb(Pixels24 colorPixels, Pixels16 redPixels, Pixels16 greenPixels, Pixels16 bluePixels)
        {
            if (colorPixels == null)
            {
                throw new ArgumentNullException("colorPixels");
            }
            if (redPixels == null)
            {
                throw new ArgumentNullException("redPixels");
            }
            if (greenPixels == null)
            {
                throw new ArgumentNullException("greenPixels");
            }
            if (bluePixels == null)
            {
                throw new ArgumentNullException("bluePixels");
            }
            // All three planes must match the colour image's dimensions, because one pair of x and
            // y indices addresses all four buffers.
            if (!(colorPixels.AreDimensionsEqual(redPixels)
                && colorPixels.AreDimensionsEqual(greenPixels)
                && colorPixels.AreDimensionsEqual(bluePixels)))
            {
                throw new ArgumentException("Invalid input pixels");
            }

            for (int y = 0; y < colorPixels.Height; y++)
            {
                RgbTriple24* colorRow = colorPixels[y];
                ushort* redRow = redPixels[y];
                ushort* greenRow = greenPixels[y];
                ushort* blueRow = bluePixels[y];
                for (int x = 0; x < colorPixels.Width; x++)
                {
                    // Each 8-bit channel is widened to 16 bits without scaling, so a red value of
                    // 200 is stored as 200.
                    redRow[x] = colorRow[x].R;
                    greenRow[x] = colorRow[x].G;
                    blueRow[x] = colorRow[x].B;
                }
            }
        }
    }
}
