/*
 * One-dimensional span given by a left edge and a width, both decimal; the right edge is Left +
 * Width.
 */
using System;

namespace DalsaDex.Shared.Models.Image
{
    [Serializable]
    public class Interval
    {
        public decimal Left { get; set; }
        public decimal Width { get; set; }

        public Interval()
        {
        }

        public Interval(decimal left, decimal width)
        {
            this.Left = left;
            this.Width = width;
        }
    }
}
