/*
 * Integer rectangle given by its top-left corner X, Y and its sizes SizeX, SizeY, with a helper
 * that returns the overlap of two rectangles.
 */
namespace DalsaDex.Shared.Models
{
    using System;
    
    [Serializable]
    public class Rectangle
    {
        /// <summary>
        /// One shared all-zero instance that Intersect returns when there is no overlap; its
        /// properties are settable, and any change would be seen by every holder of Empty.
        /// </summary>
        public static readonly Rectangle Empty = new Rectangle();

        public int X { get; set; }

        public int Y { get; set; }

        public int SizeX { get; set; }

        public int SizeY { get; set; }

        public Rectangle()
        {
        }

        public Rectangle(int left, int top, int width, int height)
        {
            X = left;
            Y = top;
            SizeX = width;
            SizeY = height;
        }

        /// <summary>
        /// Takes the larger of the left and top edges and the smaller of the right and bottom
        /// edges. For example, (0,0,10,10) and (5,5,10,10) give (5,5,5,5). Edges that only touch
        /// give a zero-width result rather than Empty, and only rectangles that are apart give
        /// Empty.
        /// </summary>
        public static Rectangle Intersect(Rectangle a, Rectangle b)
        {
            var x = Math.Max(a.X, b.X);
            var x2 = Math.Min(a.X + a.SizeX, b.X + b.SizeX);
            var y = Math.Max(a.Y, b.Y);
            var y2 = Math.Min(a.Y + a.SizeY, b.Y + b.SizeY);
            return x2 >= x && y2 >= y ? new Rectangle(x, y, x2 - x, y2 - y) : Empty;
        }
    }
}
