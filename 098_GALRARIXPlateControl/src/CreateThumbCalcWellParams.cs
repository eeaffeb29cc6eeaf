/*
 * Carries source points, an output point list, a width, a synchronization object, a data range and
 * X and Y scale factors together as one object whose properties can all be set.
 */
using System.Collections.Generic;
using GALRARIX.CommonComponents.ThreadSynchronization;
using System.Windows;

namespace GALRARIX.PlateControl
{
    public class CreateThumbCalcWellParams
    {
        public CreateThumbCalcWellParams(int width, ThreadSynchronization sync, Rect dataRange, double scaleX, double scaleY)
        {
            // Both lists start empty, so neither property is null unless a caller assigns null;
            // Points can later be replaced by any sequence.
            Points = new List<Point>();
            OutValues = new List<Point>();
            Width = width;
            Sync = sync;
            DataRange = dataRange;
            ScaleX = scaleX;
            ScaleY = scaleY;
        }

        public IEnumerable<Point> Points { get; set; }
        public List<Point> OutValues { get; set; }
        public int Width { get; set; }
        public ThreadSynchronization Sync { get; set; }
        public Rect DataRange { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
    }
}
