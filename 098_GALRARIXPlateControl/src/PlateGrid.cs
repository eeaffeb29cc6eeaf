/*
 * Sets up grid-line drawing state, namely device-pixel snapping and a frozen one-unit black pen.
 * It also maps a point to the row and column of the cell beneath it.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace GALRARIX.PlateControl
{
    /// <summary>
    /// This control is intended for use in a DiscreteVirtualizingGrid to provide background grid lines.
    /// </summary>
    public class PlateGrid : DiscreteVirtualizingGrid, IPlateControlHitTest
    {
        private const double mGridLineThickness = 1.0;
        private Pen mPen;

        static PlateGrid()
        {
            // Makes true the default SnapsToDevicePixels value for PlateGrid, and a change to it
            // triggers a re-render.
            SnapsToDevicePixelsProperty.OverrideMetadata(typeof(PlateGrid),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        }

        public PlateGrid()
        {
            this.SnapsToDevicePixels = true;

            SolidColorBrush brush = new SolidColorBrush(Colors.Black);
            brush.Freeze();
            mPen = new Pen(brush, mGridLineThickness);
            mPen.Freeze();
        }

        public PlateControlHitTestResult DoHitTest(Point point)
        {
            // Without rows or columns there is no cell to report, and the clamp below would
            // produce -1.
            if (Rows == 0 || Columns == 0)
            {
                return null;
            }

            // Scales the point across the extent and truncates. With Rows 8, ExtentHeight 400 and
            // Y 130 this gives 2.6, so row 2. The clamp then pins points above or below the extent
            // to the first or last row.
            int row = (int)(Rows * point.Y / ExtentHeight);
            int stableRow = Math.Min(Rows - 1, Math.Max(row, 0));

            int col = (int)(Columns * point.X / ExtentWidth);
            int stableCol = Math.Min(Columns - 1, Math.Max(col, 0));

            return new PlateControlHitTestResult
            {
                Row = stableRow,
                Column = stableCol
            };
        }
    }
}
