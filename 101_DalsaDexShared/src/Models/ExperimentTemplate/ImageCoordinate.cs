/*
 * Image position as decimal X and Y plus a cavity number; the default constructor places it at
 * 0.5, 0.5, and Cavity is 0 unless given.
 */
using System;

namespace DalsaDex.Shared.Models.ExperimentTemplate
{
    [Serializable]
    public class ImageCoordinate
    {
        public ImageCoordinate()
        {
            this.X = 0.5M;
            this.Y = 0.5M;
        }
        public ImageCoordinate(decimal x, decimal y)
        {
            this.X = x;
            this.Y = y;
        }
        public ImageCoordinate(decimal x, decimal y, int cavity)
        {
            this.X = x;
            this.Y = y;
            this.Cavity = cavity;
        }
        public decimal X { get; set; }
        public decimal Y { get; set; }
        public int Cavity { get; set; }
    }
}
