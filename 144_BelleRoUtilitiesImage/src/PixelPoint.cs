/*
 * Represents an integer pixel position with value equality and a row-major ordering (by Y, then
 * X). Static helpers map pixel indices to their centers at +0.5.
 */
using System;
using System.Windows;

namespace BelleRo.Utilities.Image
{
    public class PixelPoint : IComparable
    {
        public int X { get; set; }

        public int Y { get; set; }

        public PixelPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Floors each coordinate and clamps negatives to 0, so (-1.2, 3.7) becomes (0, 3).
        /// </summary>
        public PixelPoint(Point point)
        {
            X = (int)Math.Max(0, Math.Floor(point.X));
            Y = (int)Math.Max(0, Math.Floor(point.Y));
        }

        public PixelPoint Copy()
        {
            return new PixelPoint(X, Y);
        }

        /// <summary>
        /// Pixel (2, 4) covers [2,3) by [4,5), so its center is (2.5, 4.5).
        /// </summary>
        public Point ConvertToCenterPoint()
        {
            return new Point(XToCenterX(X), YToCenterY(Y));
        }

        public static double XToCenterX(int x)
        {
            return 0.5 + x;
        }

        public static double YToCenterY(int y)
        {
            return 0.5 + y;
        }

        /// <summary>
        /// Snaps any point to the center of the pixel containing it, so (2.9, 4.1) gives (2.5,
        /// 4.5); negative values are not clamped here.
        /// </summary>
        public static Point PointToCenterPoint(Point point)
        {
            return new Point(0.5 + Math.Floor(point.X), 0.5 + Math.Floor(point.Y));
        }

        /// <summary>
        /// Orders rows before columns, so (9, 1) sorts before (0, 2). Any argument that is not a
        /// PixelPoint, null included, throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = obj as PixelPoint;
            if (other == null)
            {
                throw new ArgumentException("PixelPoint only compares with another PixelPoint");
            }
            return Y < other.Y ? -1 : (Y != other.Y ? 1 : X.CompareTo(other.X));
        }

        public override bool Equals(object obj)
        {
            return _Equals(obj as PixelPoint);
        }

        private bool _Equals(PixelPoint other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return other.X == X && other.Y == Y;
        }

        /// <summary>
        /// The casts to object compare references, so the null checks do not call this operator
        /// again.
        /// </summary>
        public static bool operator==(PixelPoint point1, PixelPoint point2)
        {
            // ReSharper disable CompareNonConstrainedGenericWithNull
            // ReSharper disable ExpressionIsAlwaysNull
            if ((object)point1 == null)
            {
                return (object)point2 == null;
            }
            // ReSharper restore ExpressionIsAlwaysNull
            // ReSharper restore CompareNonConstrainedGenericWithNull
            return point1._Equals(point2);
        }

        public static bool operator!=(PixelPoint point1, PixelPoint point2)
        {
            return !(point1 == point2);
        }

        /// <summary>
        /// A null right operand throws ArgumentException from CompareTo, and a null left operand
        /// throws on the call itself.
        /// </summary>
        public static bool operator>(PixelPoint point1, PixelPoint point2)
        {
            return point1.CompareTo(point2) == 1;
        }

        public static bool operator<(PixelPoint point1, PixelPoint point2)
        {
            return point1.CompareTo(point2) == -1;
        }

        /// <summary>
        /// Combines X and Y with an odd multiplier; unchecked lets large values wrap instead of
        /// throwing. X and Y are settable, so a point must not change while it is a key in a hashed
        /// collection.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return (X * 397) ^ Y;
            }
        }
    }
}
