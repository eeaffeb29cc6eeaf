/*
 * Specializes Pixels for 16-bit images with one ushort per pixel. It provides bounds-checked reads
 * and writes and bilinear sampling at fractional coordinates.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Image
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [CLSCompliant(false)]
    public partial class Pixels16 : Pixels
    {
        public Pixels16(int width, int height) : base(width, height, 16, IntPtr.Zero)
        {
        }

        public Pixels16(int width, int height, IntPtr pixelData) : base(width, height, 16, pixelData)
        {
        }

        public Pixels16(IPixels source) : base(source)
        {
        }

        /// <summary>
        /// Out-of-range coordinates throw PixelsUtilitiesFailureException, unlike SetPixelValue,
        /// which throws ArgumentOutOfRangeException naming the bad axis.
        /// </summary>
        public unsafe ushort GetPixelValue(int x, int y)
        {
            if ((x >= 0) && (x < Width) && (y >= 0) && (y < Height))
            {
                // Always 16 bits
                return this[y][x];
            }
            throw new PixelsUtilitiesFailureException("pixel coordinate out of range");
        }

        public unsafe void SetPixelValue(int x, int y, ushort pixel)
        {
            {
                if (x < 0 || x >= Width)
                {
                    throw new ArgumentOutOfRangeException("x");
                }
                if (y < 0 || y >= Height)
                {
                    throw new ArgumentOutOfRangeException("y");
                }
                this[y][x] = pixel;
            }
        }

        // http://en.wikipedia.org/wiki/Bilinear_interpolation
        public ushort GetInterpolatedPixelValue(double x, double y)
        {
            int leftCoordination, topCoordination, rightCoordination, bottomCoordination;
            Point distanceToUpperLeftPixelCenter;
            // Gets the four neighbouring pixels and the point's offset from the upper-left center.
            // Each weight below is the product of that offset or its complement on each axis.
            GetSurroundingPixelCoordination(x, y, out topCoordination, out leftCoordination, out rightCoordination, out bottomCoordination, out distanceToUpperLeftPixelCenter);
            ushort p00 = GetPixelValue(leftCoordination, topCoordination);
            ushort p10 = GetPixelValue(rightCoordination, topCoordination);
            ushort p01 = GetPixelValue(leftCoordination, bottomCoordination);
            ushort p11 = GetPixelValue(rightCoordination, bottomCoordination);
            double resultPixelValue = p00*(1 - distanceToUpperLeftPixelCenter.X)*(1 - distanceToUpperLeftPixelCenter.Y) +
                   p10*(distanceToUpperLeftPixelCenter.X)*(1 - distanceToUpperLeftPixelCenter.Y) +
                   p01*(1 - distanceToUpperLeftPixelCenter.X)*(distanceToUpperLeftPixelCenter.Y) +
                   p11*(distanceToUpperLeftPixelCenter.X)*(distanceToUpperLeftPixelCenter.Y);
            // Rounds half up. With offset (0.25, 0.5) and neighbours 100 and 200 on both rows, the
            // sum is 37.5 + 25 + 37.5 + 25 = 125, returned as 125. The weights sum to 1, so the
            // result stays within the ushort range.
            return (ushort)(resultPixelValue + 0.5);
        }
    }
}
