/*
 * Lays out a column header as a left margin bucket followed by equal-width column buckets. Each
 * column is labelled with its one-based number. A hit on a bucket becomes a zero-based column,
 * with Row set to -1.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace GALRARIX.PlateControl
{
    /// <summary>
    /// This control is intended for use in a DiscreteVirtualizingGrid to provide column headers.
    /// </summary>
    public class PlateColumnHeader : PlateHeader
    {
        protected override IEnumerable<Rect> RecalculateBucketsCore()
        {
            List<Rect> buckets = new List<Rect>();
            buckets.Add(new Rect(0, 0, FirstCellMargin, ActualHeight));

            int visibleColumns = Math.Min(Length, VisibleCells);
            double left = FirstCellMargin;
            double availableWidth = ActualWidth - left;
            // Width divides by VisibleCells, not by the number drawn. With ActualWidth 220,
            // FirstCellMargin 20 and VisibleCells 8, each column is 25 wide even when Length is
            // only 5. When VisibleCells is 0 the loop adds nothing.
            double width = availableWidth/VisibleCells;

            for (int i = 0; i < visibleColumns; i++)
            {
                buckets.Add(new Rect(left, 0, width, ActualHeight));
                left += width;
            }

            return buckets;
        }

        protected override string GetLabelCore(int index)
        {
            return (index + 1).ToString();
        }

        public override PlateControlHitTestResult DoHitTest(Point point)
        {
            int column = DoHitTestCore(point);

            if (column < 0)
            {
                return null;
            }

            // Subtracting one removes the margin bucket, so the first numbered column is Column 0.
            return new PlateControlHitTestResult { Row = -1, Column = column - 1 };
        }
    }
}
