/*
 * Represents 48-bit RGB images whose pixels are RgbTriple48 values with 16-bit channels. It adds
 * checked single-pixel reads and bilinear sampling at fractional coordinates. The interpolating
 * read gets the four neighbouring integer coordinates and the in-cell offset from the Pixels base.
 * It then fetches those neighbours through the checked accessor and blends each channel on its
 * own.
 */
using System;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Image
{
    [CLSCompliant(false)]
    public partial class Pixels48 : Pixels
    {
        public Pixels48(int width, int height)
            : base(width, height, 48, IntPtr.Zero)
        {
        }

        public Pixels48(int width, int height, IntPtr pixelData)
            : base(width, height, 48, pixelData)
        {
        }

        public Pixels48(IPixels source)
            : base(source)
        {
        }

        public unsafe RgbTriple48 GetPixelValue(int x, int y)
        {
            // Coordinates are zero-based. Any value outside the image throws
            // PixelsUtilitiesFailureException. Inside the image, the indexer selects the row first
            // and then the column.
            if ((x >= 0) && (x < Width) && (y >= 0) && (y < Height))
            {
                return this[y][x];
            }
            throw new PixelsUtilitiesFailureException("pixel coordinate out of range");
        }

        public RgbTriple48 GetInterpolatedPixelValue(double x, double y)
        {
            int xTopLeft;
            int yTopLeft;
            int xTopRight;
            int yBottomLeft;
            System.Windows.Point fraction;
            // Note the output order: the top-left row comes before its column, and fraction holds
            // the offsets inside the cell along X and Y.
            GetSurroundingPixelCoordination(x, y, out yTopLeft, out xTopLeft, out xTopRight, out yBottomLeft, out fraction);

            // Every neighbour is read through GetPixelValue, so a sample whose neighbours fall
            // outside the image throws instead of clamping.
            RgbTriple48 topLeft = GetPixelValue(xTopLeft, yTopLeft);
            RgbTriple48 topRight = GetPixelValue(xTopRight, yTopLeft);
            RgbTriple48 bottomLeft = GetPixelValue(xTopLeft, yBottomLeft);
            RgbTriple48 bottomRight = GetPixelValue(xTopRight, yBottomLeft);

            // The four weights sum to 1. For example, fraction (0.25, 0.5) gives 0.375, 0.125,
            // 0.375 and 0.125 for top-left, top-right, bottom-left and bottom-right.
            double rInterpolated =
                topLeft.R * (1 - fraction.X) * (1 - fraction.Y) + topRight.R * fraction.X * (1 - fraction.Y)
                + bottomLeft.R * (1 - fraction.X) * fraction.Y + bottomRight.R * fraction.X * fraction.Y;
            double gInterpolated =
                topLeft.G * (1 - fraction.X) * (1 - fraction.Y) + topRight.G * fraction.X * (1 - fraction.Y)
                + bottomLeft.G * (1 - fraction.X) * fraction.Y + bottomRight.G * fraction.X * fraction.Y;
            double bInterpolated =
                topLeft.B * (1 - fraction.X) * (1 - fraction.Y) + topRight.B * fraction.X * (1 - fraction.Y)
                + bottomLeft.B * (1 - fraction.X) * fraction.Y + bottomRight.B * fraction.X * fraction.Y;

            // Adding 0.5 before the cast rounds to the nearest value, so 1000.6 becomes 1001.
            RgbTriple48 value = new RgbTriple48()
            {
                R = (ushort)(rInterpolated + 0.5),
                G = (ushort)(gInterpolated + 0.5),
                B = (ushort)(bInterpolated + 0.5)

            };
            return value;
        }
    }
}
