/*
 * Represents 8-bit single-channel images, with checked pixel reads and bilinear sampling. The
 * sampling follows the same neighbour lookup and weighting as the 48-bit class, but on one byte
 * per pixel.
 */
using System;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Image
{
    [CLSCompliant(false)]
    public partial class Pixels8 : Pixels
    {
        public Pixels8(int width, int height)
            : base(width, height, 8, IntPtr.Zero)
        {
        }

        public Pixels8(int width, int height, IntPtr pixelData)
            : base(width, height, 8, pixelData)
        {
        }

        public Pixels8(IPixels source)
            : base(source)
        {
        }

        public unsafe byte GetPixelValue(int x, int y)
        {
            // Throws PixelsUtilitiesFailureException for any coordinate outside 0..Width-1 or
            // 0..Height-1.
            if ((x >= 0) && (x < Width) && (y >= 0) && (y < Height))
            {
                return this[y][x];
            }
            throw new PixelsUtilitiesFailureException("pixel coordinate out of range");
        }

        public byte GetInterpolatedPixelValue(double x, double y)
        {
            int xTopLeft;
            int yTopLeft;
            int xTopRight;
            int yBottomLeft;
            System.Windows.Point fraction;
            GetSurroundingPixelCoordination(x, y, out yTopLeft, out xTopLeft, out xTopRight, out yBottomLeft, out fraction);

           // All four reads are checked, so neighbours outside the image throw rather than being
           // clamped.
           byte topLeft = GetPixelValue(xTopLeft, yTopLeft);
            byte topRight = GetPixelValue(xTopRight, yTopLeft);
            byte bottomLeft = GetPixelValue(xTopLeft, yBottomLeft);
            byte bottomRight = GetPixelValue(xTopRight, yBottomLeft);

            // With neighbours 10, 20, 30 and 40 and fraction (0.5, 0.5), each weight is 0.25,
            // which gives 25.
            double interpolated =
                topLeft * (1 - fraction.X) * (1 - fraction.Y) + topRight * fraction.X * (1 - fraction.Y)
                + bottomLeft * (1 - fraction.X) * fraction.Y + bottomRight * fraction.X * fraction.Y;

            // Adding 0.5 and then truncating rounds to the nearest value, so 24.6 becomes 25.
            return (byte)(interpolated + 0.5);
        }
    }
}
