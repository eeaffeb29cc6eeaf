/*
 * Specializes Pixels for 32-bit images, exposing each row as ArgbQuad values with bounds-checked
 * reads and writes.
 */
using System;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Image
{
    [CLSCompliant(false)]
    public partial class Pixels32 : Pixels
    {
        public Pixels32(int width, int height) : base(width, height, 32, IntPtr.Zero)
        {
        }

        public Pixels32(int width, int height, IntPtr pixelData) : base(width, height, 32, pixelData)
        {
        }

        public Pixels32(IPixels source) : base(source)
        {
        }

        /// <summary>
        /// Reinterprets the row pointer as ArgbQuad elements without any bounds check, so callers
        /// must keep the row and column indices within the image.
        /// </summary>
        public unsafe ArgbQuad* ArgbRow(int row)
        {
            return (ArgbQuad*)this[row];
        }

        /// <summary>
        /// Checks each axis separately, so the exception names x or y.
        /// </summary>
        public unsafe ArgbQuad GetPixelValue(int x, int y)
        {
            if (x < 0 || x >= Width)
            {
                throw new ArgumentOutOfRangeException("x");
            }
            if (y < 0 || y >= Height)
            {
                throw new ArgumentOutOfRangeException("y");
            }
            return ArgbRow(y)[x];
        }

        public unsafe void SetPixelValue(int x, int y, ArgbQuad pixel)
        {
            if (x < 0 || x >= Width)
            {
                throw new ArgumentOutOfRangeException("x");
            }
            if (y < 0 || y >= Height)
            {
                throw new ArgumentOutOfRangeException("y");
            }
            ArgbRow(y)[x] = pixel;
        }
    }
}
