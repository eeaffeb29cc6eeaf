/*
 * Row counterpart of the column header. It builds a top margin bucket followed by equal-height row
 * buckets, gives rows letter labels, and turns a hit into a zero-based row with Column set to -1.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace GALRARIX.PlateControl
{
    /// <summary>
    /// This control is intended for use in a DiscreteVirtualizingGrid to provide row headers.
    /// </summary>
    public class PlateRowHeader : PlateHeader
    {
        protected override IEnumerable<Rect> RecalculateBucketsCore()
        {
            List<Rect> buckets = new List<Rect>();
            buckets.Add(new Rect(0, 0, ActualWidth, FirstCellMargin));

            int visibleRows = Math.Min(Length, VisibleCells);
            double top = FirstCellMargin;
            double availableHeight = ActualHeight - top;
            // Height divides by VisibleCells, so rows keep their size when Length is smaller. With
            // ActualHeight 420, FirstCellMargin 20 and VisibleCells 8, each row is 50 high.
            double height = availableHeight/VisibleCells;

            for (int i = 0; i < visibleRows; i++)
            {
                buckets.Add(new Rect(0, top, ActualWidth, height));
                top += height;
            }

            return buckets;
        }

        protected override string GetLabelCore(int index)
        {
            // Indexes 0 to 25 give the single letters A to Z. From 26 on, an A is prefixed to the
            // letter for index modulo 26, so 27 gives AB.
            if (index < 26)
            {
                return (Convert.ToChar(65 + index)).ToString();
            }

            return "A" + (Convert.ToChar(65 + index % 26)).ToString();
        }

        public override PlateControlHitTestResult DoHitTest(Point point)
        {
            int row = DoHitTestCore(point);

            if (row < 0)
            {
                return null;
            }

            // Minus one removes the margin bucket, so the row lettered A is Row 0.
            return new PlateControlHitTestResult { Column = -1, Row = row - 1 };
        }
    }
}
