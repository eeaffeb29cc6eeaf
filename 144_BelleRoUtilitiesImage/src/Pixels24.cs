/*
 * Specializes Pixels for 24-bit color images whose pixels are RgbTriple24 values. It provides
 * bounds-checked reads and per-channel bilinear sampling.
 */
using System;
using System.Windows;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Image
{
    [CLSCompliant(false)]
    public partial class Pixels24 : Pixels
    {
        public Pixels24(int width, int height) : base(width, height, 24, IntPtr.Zero)
        {
        }

        public Pixels24(int width, int height, IntPtr pixelData) : base(width, height, 24, pixelData)
        {
        }

        public Pixels24(IPixels source) : base(source)
        {
        }

        /// <summary>
        /// Throws PixelsUtilitiesFailureException outside the image.
        /// </summary>
        public unsafe RgbTriple24 GetPixelValue(int x, int y)
        {
            if ((x >= 0) && (x < Width) && (y >= 0) && (y < Height))
            {
                // Always 24 bits
                return this[y][x];
            }
            throw new PixelsUtilitiesFailureException("pixel coordinate out of range");
        }

        // http://en.wikipedia.org/wiki/Bilinear_interpolation
        public RgbTriple24 GetInterpolatedPixelValue(double x, double y)
        {
            int leftCoordination, topCoordination, rightCoordination, bottomCoordination;
            Point distanceToUpperLeftPixelCenter;
            // Same neighbour lookup as the 16-bit version; R, G and B are then interpolated
            // separately with identical weights.
            GetSurroundingPixelCoordination(x, y, out topCoordination, out leftCoordination, out rightCoordination, out bottomCoordination, out distanceToUpperLeftPixelCenter);
            RgbTriple24 p00 = GetPixelValue(leftCoordination, topCoordination);
            RgbTriple24 p10 = GetPixelValue(rightCoordination, topCoordination);
            RgbTriple24 p01 = GetPixelValue(leftCoordination, bottomCoordination);
            RgbTriple24 p11 = GetPixelValue(rightCoordination, bottomCoordination);
            double resultPixelValueR = p00.R * (1 - distanceToUpperLeftPixelCenter.X) * (1 - distanceToUpperLeftPixelCenter.Y) +
                   p10.R * (distanceToUpperLeftPixelCenter.X) * (1 - distanceToUpperLeftPixelCenter.Y) +
                   p01.R * (1 - distanceToUpperLeftPixelCenter.X) * (distanceToUpperLeftPixelCenter.Y) +
                   p11.R * (distanceToUpperLeftPixelCenter.X) * (distanceToUpperLeftPixelCenter.Y);
            double resultPixelValueG = p00.G * (1 - distanceToUpperLeftPixelCenter.X) * (1 - distanceToUpperLeftPixelCenter.Y) +
                   p10.G * (distanceToUpperLeftPixelCenter.X) * (1 - distanceToUpperLeftPixelCenter.Y) +
                   p01.G * (1 - distanceToUpperLeftPixelCenter.X) * (distanceToUpperLeftPixelCenter.Y) +
                   p11.G * (distanceToUpperLeftPixelCenter.X) * (distanceToUpperLeftPixelCenter.Y);
            double resultPixelValueB = p00.B * (1 - distanceToUpperLeftPixelCenter.X) * (1 - distanceToUpperLeftPixelCenter.Y) +
                   p10.B * (distanceToUpperLeftPixelCenter.X) * (1 - distanceToUpperLeftPixelCenter.Y) +
                   p01.B * (1 - distanceToUpperLeftPixelCenter.X) * (distanceToUpperLeftPixelCenter.Y) +
                   p11.B * (distanceToUpperLeftPixelCenter.X) * (distanceToUpperLeftPixelCenter.Y);
            RgbTriple24 returnValue = new RgbTriple24();
            // Each channel rounds half up before narrowing to a byte. With offset (0.5, 0.5) every
            // weight is 0.25, so red values 10, 20, 30 and 40 give 25. The weights sum to 1, so no
            // channel exceeds 255.
            returnValue.R = (byte) (resultPixelValueR + 0.5);
            returnValue.G = (byte)(resultPixelValueG + 0.5);
            returnValue.B = (byte)(resultPixelValueB + 0.5);
            return returnValue;
        }
    }
}
