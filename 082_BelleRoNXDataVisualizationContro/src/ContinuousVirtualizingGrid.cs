using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using BelleRo.StatusOutput;

namespace BelleRo.NX.DataVisualizationControls
{
    /// <summary>
    /// Horizontally scrolling strip whose cell width is zoomed with the mouse wheel; it never
    /// removes children that have been realized.
    /// </summary>
    public class ContinuousVirtualizingGrid : VirtualizingImageGrid
    {
        public ContinuousVirtualizingGrid()
            : base()
        {
            WidthOfColumn = 100.0;

            // required for raw MouseWheel event to work
            Background = new SolidColorBrush(Colors.Transparent);

            // Owner is never set during construction, so the handler is always attached to this
            // panel.
            if (Owner != null)
            {
                Owner.PreviewMouseWheel += _PreviewMouseWheelEventHandler;
            }
            else
            {
                PreviewMouseWheel += _PreviewMouseWheelEventHandler;
            }
        }

        #region Mouse wheel mouse handling for zooming

        private void _PreviewMouseWheelEventHandler(object sender, MouseWheelEventArgs e)
        {
            var oldWidth = WidthOfColumn;
            // Exponential zoom: a delta of 120 multiplies the width by e^0.12, about 1.127, and
            // the opposite delta undoes it exactly.
            var multiple = Math.Exp((double)e.Delta / _mouseWheelZoomSensitivity);
            WidthOfColumn *= multiple;

            _RearrangeExtentAndOffset(new Size(ViewportWidth, ViewportHeight));

            // Scales the offset by the same factor so the same content stays under the view. It is
            // set directly without clamping or updating the transform; the next measure reconciles
            // it.
            HorizontalOffset = HorizontalOffset * WidthOfColumn / oldWidth;
        }

        #endregion

        #region Arrange helpers. Arrange does actual work of arranging children.

        private void _RearrangeExtentAndOffset(Size viewport)
        {
            var valueChanged = _ApplyNewExtentAndViewport(viewport);
            // Each validation call runs before the || so both offsets are always re-clamped.
            valueChanged = ValidateAndUpdateXOffset(HorizontalOffset) || valueChanged;
            valueChanged = ValidateAndUpdateYOffset(VerticalOffset) || valueChanged;
            if (valueChanged && Owner != null) Owner.InvalidateScrollInfo();
        }

        #endregion

        #region Arrange, Measure overrides

        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "children")]
        protected override Size MeasureOverride(Size availableSize)
        {
            // Don't know what's causing it, but very small heights or widths
            // can cause 100% CPU because of the while loop.
            if (availableSize.Width < 2 || availableSize.Height < 2 || WidthOfColumn < 1 || HeightOfRow < 1)
                return new Size(0, 0);

            // A single row fills the available height; otherwise the stored row height is used.
            var height = Rows == 1 ? availableSize.Height : HeightOfRow;

            _RearrangeExtentAndOffset(availableSize);

            // Virtualize the elements
            var xscroll = ValidateXOffset(HorizontalOffset);
            var yscroll = ValidateYOffset(VerticalOffset);

            var colsOnScreen = availableSize.Width / WidthOfColumn;
            var rowsOnScreen = availableSize.Height / height;
            var columnsCount = Columns;

            // Despite the names, firstRow is the first visible column index and firstColumn the
            // first visible row index.
            var firstRow = (int)Math.Round(xscroll / WidthOfColumn);
            var firstColumn = (int)Math.Round(yscroll / height);

            var children = InternalChildren;

            // One extra row and column before the first visible one are realized as a scroll
            // margin.
            var fromRow = firstColumn > 0 ? firstColumn - 1 : firstColumn;
            var toRow = (double)firstColumn + rowsOnScreen;
            // The upper bound is capped at the last row or column; it stays fractional, and the <=
            // loop then reaches its ceiling.
            toRow = toRow < Rows ? toRow : Rows - 1;
            var fromCol = firstRow > 0 ? firstRow - 1 : firstRow;
            var toCol = (double)firstRow + colsOnScreen;
            toCol = toCol < Columns ? toCol : Columns - 1;

            var itemSize = new Size(WidthOfColumn, height);

            // Iterate through the corresponding items and update the WPF children visible at the screen
            for (var iterateRow = fromRow; iterateRow <= toRow; iterateRow++)
            {
                var icg = ItemContainerGenerator;

                // Row-major index, the opposite of ArrangeChild's column-major rule; the two agree
                // only when Rows is 1.
                var itemPos = iterateRow * columnsCount + fromCol;
                var position = icg.GeneratorPositionFromIndex(itemPos);
                var curIndex = itemPos;

                using (var disposable = icg.StartAt(position, GeneratorDirection.Forward, true))
                {
                    // this loop is used to create scrolling.
                    var numColumns = toCol - fromCol + 1;
                    for (var i = 0; i < numColumns; i++)
                    {
                        var child = icg.GenerateNext(out var newlyCreated) as UIElement;
                        if (child != null)
                        {
                            // The generator position of the current item gives the slot in
                            // InternalChildren where a new container must be inserted to keep both
                            // in the same order.
                            var newPos = icg.GeneratorPositionFromIndex(curIndex).Index;
                            if (newlyCreated)
                            {
                                if (newPos >= Children.Count)
                                    AddInternalChild(child);
                                else
                                    InsertInternalChild(newPos, child);
                                icg.PrepareItemContainer(child);
                            }
                            else if (newPos >= 0 && child != Children[newPos])
                            {
                                // A reused container must already sit at its generator slot; a
                                // mismatch means the children and generator have diverged.
                                throw new DataVisualizationControlsFailureException("Wrong child was created in the virtualizing image grid");
                            }

                            curIndex++;
                            child.Measure(itemSize);
                        }
                    }
                }
            }

            // Queues idle cleanup; for this class IsImageOutOfRange always returns false, so
            // nothing is removed.
            CleanUp();

            // Claims all of the offered size whatever the content, so the panel always fills its
            // slot.
            return availableSize;
        }

        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    // Visual children are dropped for removed, replaced or moved items so
                    // InternalChildren keeps matching the generator; Add and Reset are left to the
                    // next measure.
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;
                default:
                    break;
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var g = ItemContainerGenerator;

            // Arrange may be called between scrolling (scrolling calls measure and later arrange)
            // Here we handle the use case where Arrange is called between scroll calls
            _RearrangeExtentAndOffset(finalSize);

            var children = InternalChildren;

            for (var i = 0; i < children.Count; i++)
            {
                var child = children[i];
                var itemIndex = g.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                ArrangeChild(itemIndex, child);
            }

            return finalSize;
        }

        #endregion

        #region Helper to determine the extent and viewport sizes for Measure

        private bool _ApplyNewExtentAndViewport(Size availableSize)
        {
            // A single row always takes the full viewport height, which then caps the column width
            // below.
            HeightOfRow = Rows == 1 ? availableSize.Height : HeightOfRow;

            // If the width of a cell is greater than its height,
            // set the width of the cell to be the height of the cell.
            // eg. WidthOfColumn > HeightOfRow -> WidthOfColumn = HeightOfRow
            if (WidthOfColumn > HeightOfRow)
            {
                // Cells are never wider than tall, which caps zoom-in at square cells.
                WidthOfColumn = HeightOfRow;
            }

            // Keep the column width and row height values at a minimum of 20 in order to avoid a blank screen when scrolling.
            HeightOfRow = Math.Max(HeightOfRow, MinCellSize);
            WidthOfColumn = Math.Max(WidthOfColumn, MinCellSize);
            
            // Keep the column width and row height values at a minimum of 1 in order to avoid a crash scenario
            // if scrolling up in the thumbnails region with tons of thumbnails.
            HeightOfRow = Math.Max(HeightOfRow, MinCellSize / MinCellSize);
            WidthOfColumn = Math.Max(WidthOfColumn, MinCellSize / MinCellSize);

            AspectRatio = WidthOfColumn / HeightOfRow;

            // For 50 columns of width 100 in one row 200 high, the extent is 5000 by 200.
            var newExtent = new Size(
                Columns * WidthOfColumn,
                Rows * HeightOfRow);

            return UpdateViewport(newExtent, availableSize);
        }
        #endregion

        protected override bool IsImageOutOfRange(int x, int y)
        {
            return false; // don't do virtualization for continuous view (just handle scrolling)
        }

        protected override void DetermineScrollBarVisibility()
        {
            if (Owner != null)
            {
                // The strip only scrolls horizontally, so the vertical bar is always disabled.
                Owner.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                Owner.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }
        }

        private const double _mouseWheelZoomSensitivity = 1000.0;

        private const int MinCellSize = 20;
    }
}
