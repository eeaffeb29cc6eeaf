/*
 * Lays out plate items as a scrollable grid that moves in whole cells. FirstVisibleColumn and
 * FirstVisibleRow hold the scroll state, and _UpdateOffset turns them into pixel offsets by
 * multiplying each by the current cell size. Line and page commands change those indices and then
 * call _UpdateOffset. SetHorizontalOffset and SetVerticalOffset go the other way, rounding a pixel
 * offset to an index. MeasureOverride realizes only the containers for the visible block plus one
 * cell of margin on each side, and ArrangeOverride recomputes cell size and extent from the final
 * size before placing the realized children.
 */
using System;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;

using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace GALRARIX.PlateControl
{
    public class DiscreteVirtualizingGrid : VirtualizingGrid
    {
        /// <summary>
        /// Holds the index of the leftmost shown column. A change triggers a new measure and
        /// render, and every write first passes through _CoerceFirstVisibleColumn.
        /// </summary>
        public static readonly DependencyProperty FirstVisibleColumnProperty =
                DependencyProperty.Register(
                        "FirstVisibleColumn",
                        typeof(int), typeof(DiscreteVirtualizingGrid),
                        new FrameworkPropertyMetadata
                        (
                          0,
                          FrameworkPropertyMetadataOptions.AffectsMeasure |
                          FrameworkPropertyMetadataOptions.AffectsRender,
                          new PropertyChangedCallback(_HandleFirstVisibleColumnChanged),
                          new CoerceValueCallback(_CoerceFirstVisibleColumn)
                        )
          );


        /// <summary>
        /// Gets or sets the FirstVisibleColumn property. This dependency property 
        /// indicates the first visible column.
        /// </summary>
        public int FirstVisibleColumn
        {
            get
            {
                return (int)GetValue(FirstVisibleColumnProperty);
            }
            set
            {
                SetValue(FirstVisibleColumnProperty, value);
            }
        }

        /// <summary>
        /// Holds the index of the topmost shown row, with the same measure and render effects and
        /// with coercion by _CoerceFirstVisibleRow.
        /// </summary>
        public static readonly DependencyProperty FirstVisibleRowProperty =
                DependencyProperty.Register(
                        "FirstVisibleRow",
                        typeof(int),
                        typeof(DiscreteVirtualizingGrid),
                        new FrameworkPropertyMetadata
                        (
                          0,
                          FrameworkPropertyMetadataOptions.AffectsMeasure |
                          FrameworkPropertyMetadataOptions.AffectsRender,
                          new PropertyChangedCallback(_HandleFirstVisibleRowChanged),
                          new CoerceValueCallback(_CoerceFirstVisibleRow)
                        )
          );
        /// <summary>
        /// Caps only the upper end, at Columns itself: with 12 columns, a request of 15 becomes 12
        /// and a request of 12 stays 12. Negative values pass through unchanged.
        /// </summary>
        private static object _CoerceFirstVisibleColumn(DependencyObject d, Object baseValue)
        {
            int columns = ((DiscreteVirtualizingGrid)d).Columns;
            if ((int)baseValue > columns)
            {
                return columns;
            }
            else
            {
                return baseValue;
            }
        }

        private static void _HandleFirstVisibleColumnChanged(
          DependencyObject d,
          DependencyPropertyChangedEventArgs e
        )
        {

        }

        /// <summary>
        /// Gets or sets the FirstVisibleRow property.  This dependency property 
        /// indicates the first visible row.
        /// </summary>
        public int FirstVisibleRow
        {
            get
            {
                return (int)GetValue(FirstVisibleRowProperty);
            }
            set
            {
                SetValue(FirstVisibleRowProperty, value);
            }
        }

        /// <summary>
        /// Applies the same upper cap against Rows: with 8 rows, 9 becomes 8.
        /// </summary>
        private static object _CoerceFirstVisibleRow(DependencyObject d, Object baseValue)
        {
            int rows = ((DiscreteVirtualizingGrid)d).Rows;
            if ((int)baseValue > rows)
            {
                return rows;
            }
            else
            {
                return baseValue;
            }
        }

        private static void _HandleFirstVisibleRowChanged(
          DependencyObject d,
          DependencyPropertyChangedEventArgs e
        )
        {

        }


        /// <summary>
        /// Moves up one row and lets _UpdateOffset turn the new index into an offset and a
        /// translation. At row 0 the call does nothing at all.
        /// </summary>
        public override void LineUp()
        {
            if (FirstVisibleRow > 0)
            {
                --FirstVisibleRow;
                _UpdateOffset();
            }
        }

        public override void LineDown()
        {
            // The last valid first row is Rows minus VisibleRows. With 8 rows and 3 visible, the
            // row can advance only up to 5, so the bottom row stays at the bottom edge.
            if (FirstVisibleRow < (Rows - VisibleRows))
            {
                ++FirstVisibleRow;
                _UpdateOffset();
            }
        }

        public override void LineLeft()
        {
            if (FirstVisibleColumn > 0)
            {
                --FirstVisibleColumn;
                _UpdateOffset();
            }
        }

        public override void LineRight()
        {
            if (FirstVisibleColumn < (Columns - VisibleColumns))
            {
                ++FirstVisibleColumn;
                _UpdateOffset();
            }
        }

        /// <summary>
        /// Steps back by a whole page and clamps at 0. With 4 visible rows, starting at row 3 lands
        /// on 0 rather than -1. The offset is refreshed even when nothing moved.
        /// </summary>
        public override void PageUp()
        {
            if (FirstVisibleRow >= VisibleRows)
            {
                FirstVisibleRow -= VisibleRows;
            }
            else
            {
                FirstVisibleRow = 0;
            }
            _UpdateOffset();
        }

        public override void PageDown()
        {
            // A full page is taken only when a whole further page still fits below it; otherwise
            // the grid jumps to the last page. With 16 rows and 4 visible, row 5 goes to 9 because
            // 5 < 8, and row 9 goes to 12 because 9 is not < 8.
            if (FirstVisibleRow < (Rows - (2 * VisibleRows)))
            {
                FirstVisibleRow += VisibleRows;
            }
            else
            {
                FirstVisibleRow = Rows - VisibleRows;
            }
            _UpdateOffset();
        }

        /// <summary>
        /// Works like PageUp, but on columns.
        /// </summary>
        public override void PageLeft()
        {
            if (FirstVisibleColumn >= VisibleColumns)
            {
                FirstVisibleColumn -= VisibleColumns;
            }
            else
            {
                FirstVisibleColumn = 0;
            }
            _UpdateOffset();
        }

        public override void PageRight()
        {
            // Works like PageDown, but on columns. With 12 columns and 4 visible, column 3 goes to
            // 7 and column 5 goes to 8.
            if (FirstVisibleColumn < (Columns - (2 * VisibleColumns)))
            {
                FirstVisibleColumn += VisibleColumns;
            }
            else
            {
                FirstVisibleColumn = Columns - VisibleColumns;
            }
            _UpdateOffset();
        }

        /// <summary>
        /// Stores the raw pixel offset and derives FirstVisibleRow by rounding it to a whole row.
        /// The stored offset is not snapped here. The changed index affects measure, and the next
        /// ArrangeOverride calls _UpdateOffset, which resets VerticalOffset to index times row
        /// height. With rows 50 high, 120 gives row 2 and then an offset of 100, before
        /// ValidateYOffset is applied.
        /// </summary>
        public override void SetVerticalOffset(double offset)
        {
            VerticalOffset = offset;
            _UpdateFirstVisibleColumnAndRow();
        }

        public override void SetHorizontalOffset(double offset)
        {
            HorizontalOffset = offset;
            _UpdateFirstVisibleColumnAndRow();
        }

        /// <summary>
        /// A zero viewport size or a zero visible count would make the per-cell division
        /// meaningless, so the panel reports an empty size and realizes nothing.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            if ((VisibleColumns <= 0) ||
                  (VisibleRows <= 0) ||
                  (availableSize.Width == 0) ||
                  (availableSize.Height == 0))
            {
                return new Size(0, 0);
            }

            // Despite its name, this value is the width of one cell: the available width shared
            // among the visible columns. The line below gives the height of one cell in the same
            // way.
            double columnsPerPage = availableSize.Width / (double)VisibleColumns;
            double rowsPerPage = availableSize.Height / (double)VisibleRows;

            int visibleColumns = VisibleColumns;
            int visibleRows = VisibleRows;

            int columns = Columns;
            int rows = Rows;

            UIElementCollection children = InternalChildren;
            // One extra row is realized above and below the visible block, clamped to the grid.
            // With FirstVisibleRow 2, VisibleRows 3 and 8 rows, rows 1 to 5 are realized.
            var firstRow = Math.Max(0, FirstVisibleRow - 1);

            var lastRow = Math.Min(FirstVisibleRow + visibleRows, rows - 1);

            // Columns get the same one-cell margin on the left and right, which matches the band
            // that IsImageOutOfRange treats as in range.
            var firstColumn = Math.Max(0, FirstVisibleColumn - 1);

            var lastColumn = Math.Min(FirstVisibleColumn + (visibleColumns), columns - 1);

            double maxWidth = 0;
            double maxHeight = 0;
            Size cs = new Size(columnsPerPage, rowsPerPage);

            for (int r = firstRow; r <= lastRow; ++r)
            {
                IItemContainerGenerator ig = ItemContainerGenerator;
                // Items are stored row by row, so cell (r, c) is item r*Columns+c. With 12
                // columns, row 1 starting at column 3 is item 15.
                var firstItemIndex = (r * columns) + firstColumn;
                var firstItemPos = ig.GeneratorPositionFromIndex(firstItemIndex);

                // get the index where the generation goes
                int itemIndex = firstItemIndex;
                // Passing true lets generation start on an item that is already realized, so each
                // row is walked from its first column whether or not its containers exist.
                using (ig.StartAt(firstItemPos, GeneratorDirection.Forward, true))
                {
                    int itemCount = lastColumn - firstColumn + 1;
                    for (var i = 0; i < itemCount; ++i)
                    {
                        bool newlyRealized;

                        // Get or create the child 
                        UIElement child = ig.GenerateNext(out newlyRealized) as UIElement;

                        if (child != null)
                        {
                            // The generator position's Index is the slot that this item's
                            // container occupies, or should occupy, among the realized children.
                            // That slot is where a new container is inserted.
                            int index = ig.GeneratorPositionFromIndex(itemIndex).Index;
                            if (newlyRealized)
                            {
                                // Figure out if we need to insert the child at the end or somewhere in the middle
                                if (index >= Children.Count)
                                {
                                    // Insert the child to the Children collection
                                    AddInternalChild(child);
                                }
                                else
                                {
                                    // Insert the child to the Children collection
                                    InsertInternalChild(index, child);
                                }

                                // Prepare the child 
                                ig.PrepareItemContainer(child);
                            }
                            else
                            {
                                // The child has already been created, let's be sure it's in the right spot
                                Debug.Assert(child == Children[index], "Wrong child was generated");
                                // A container that the generator reports as already realized but
                                // that is missing from the children is put back at its slot and
                                // prepared again.
                                if (!this.InternalChildren.Contains(child))
                                {
                                    // Insert the child to the Children collection
                                    InsertInternalChild(index, child);
                                    // Prepare the child 
                                    ig.PrepareItemContainer(child);
                                }
                                else
                                {

                                    if (index >= 0)
                                    {
                                        // If a different container sits in the slot, the pass
                                        // stops with a zero size and asks for a new measure and
                                        // arrange, so the order is fixed on a later pass instead
                                        // of measuring a mixed-up collection.
                                        if (child != Children[index])
                                        {


                                            InvalidateMeasure();
                                            InvalidateArrange();
                                            return new Size(0, 0);
                                        }
                                    }

                                }
                                // Measurements will depend on whether the item is realized or not
                            }

                            // This advances only when a container was produced, so null results do
                            // not shift the indices of later cells.
                            itemIndex++;
                            // Every child is offered exactly one cell. The largest desired width
                            // and height seen are kept for the estimate that follows.
                            child.Measure(cs);
                            Size childSize = child.DesiredSize;
                            if (maxWidth < childSize.Width)
                            {
                                maxWidth = childSize.Width;
                            }

                            if (maxHeight < childSize.Height)
                            {
                                maxHeight = childSize.Height;
                            }
                        }
                    }
                }
            }

            // CleanUp runs after generation, once the containers for the current block have been
            // realized.
            CleanUp();

            // The desired size assumes that every visible cell is as large as the largest measured
            // child. For example, children up to 80 wide with 6 visible columns ask for 480.
            double estimatedWidth = maxWidth * visibleColumns;
            double estimatedHeight = maxHeight * visibleRows;

            return new Size(estimatedWidth, estimatedHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Stops the stopwatch on WellRendererBase and writes its elapsed milliseconds to the
            // console on every arrange pass.
            WellRendererBase.Watch.Stop();
            System.Console.WriteLine("Finished: {0}", WellRendererBase.Watch.ElapsedMilliseconds);
            if ((VisibleColumns <= 0) || (VisibleRows <= 0))
            {
                return finalSize;
            }

            // Get a generator to work with
            IItemContainerGenerator ig = ItemContainerGenerator;


            // Cell size, extent and viewport are rebuilt from the final size first, so that
            // _UpdateOffset below multiplies the indices by the new cell size.
            bool extentChanged = _ApplyNewExtentAndViewport(
              finalSize
            );

            _UpdateOffset();

            // Notify the owner that the extent has changed
            if ((Owner != null) && (extentChanged))
            {
                Owner.InvalidateScrollInfo();
            }

            UIElementCollection children = InternalChildren;
            // Each realized child is placed by its item index. The generator position (i, 0) maps
            // child slot i back to that index for ArrangeChild.
            for (int i = 0; i < children.Count; i++)
            {
                //!!! Sometimes the children collection has holes.
                var child = children[i];
                // A null slot abandons this pass: a fresh measure and arrange are requested and
                // the final size is returned with no children placed.
                if (child == null)
                {
                    //Does not work without these two lines, don't know why...
                    InvalidateMeasure();
                    InvalidateArrange();
                    return finalSize;
                }

                int firstItemIndex = ig.IndexFromGeneratorPosition(
                  new GeneratorPosition(i, 0)
                );
                ArrangeChild(firstItemIndex, child);
            }

            return finalSize;
        }

        private bool _ApplyNewExtentAndViewport(Size availableSize)
        {

            // Each cell's size is the given size divided by the visible counts, and the extent is
            // the full grid at that cell size. With width 600 and 6 visible columns, WidthOfColumn
            // is 100; with 12 columns the extent width is 1200. Callers treat the bool returned by
            // UpdateViewport as "extent changed".
            WidthOfColumn = availableSize.Width / VisibleColumns;
            HeightOfRow = availableSize.Height / VisibleRows;
            Size extent = new Size(
              Columns * WidthOfColumn,
              Rows * HeightOfRow
            );

            return
              UpdateViewport(extent, availableSize)
            ;
        }

        private int _ComputeFirstVisibleColumn()
        {
            if (WidthOfColumn > 0)
            {
                // Math.Round rounds half to even by default, so an offset of 250 with 100-wide
                // columns gives column 2, while 350 gives column 4.
                return (int)Math.Round(
                  (HorizontalOffset / WidthOfColumn)
                );
            }
            else
            {
                // Before the first arrange, WidthOfColumn is zero, so the current index is kept
                // instead of dividing by zero.
                return FirstVisibleColumn;
            }

        }

        private int _ComputeFirstVisibleRow()
        {
            if (HeightOfRow > 0)
            {
                return (int)Math.Round(
                  (VerticalOffset / HeightOfRow)
                );
            }
            else
            {
                return FirstVisibleRow;
            }

        }

        private void _UpdateFirstVisibleColumnAndRow()
        {
            // We don't allow the _FirstVisibleColumn and _FirstVisibleRow to exceed valid
            // ranges to avoid crashes.
            int firstColumn = _ComputeFirstVisibleColumn();
            // The index is written only when it differs. Each write goes through coercion, so an
            // index computed past Columns is capped there.
            if (FirstVisibleColumn != firstColumn)
            {
                FirstVisibleColumn = firstColumn;
            }
            int firstRow = _ComputeFirstVisibleRow();
            if (FirstVisibleRow != firstRow)
            {
                FirstVisibleRow = firstRow;
            }

        }

        /// <summary>
        /// Reports a cell as out of range only when it falls outside the visible block widened by
        /// one cell on each side. With FirstVisibleColumn 2 and 4 visible columns, columns 1
        /// through 6 count as in range.
        /// </summary>
        protected override bool IsImageOutOfRange(int x, int y)
        {
            var lastColumn = FirstVisibleColumn + VisibleColumns - 1;
            var lastRow = FirstVisibleRow + VisibleRows - 1;
            return x < FirstVisibleColumn - 1 || x > lastColumn + 1 || y < FirstVisibleRow - 1 ||
                y > lastRow + 1;
        }


        private void _UpdateOffset()
        {
            // Offsets are always whole-cell multiples of the indices and are then passed through
            // the base validation. With FirstVisibleColumn 3 and 100-wide columns, the horizontal
            // offset is 300.
            double horizontalOffset = FirstVisibleColumn * WidthOfColumn;
            double verticalOffset = FirstVisibleRow * HeightOfRow;
            bool updateScrollInfo = false;

            horizontalOffset = ValidateXOffset(horizontalOffset);
            verticalOffset = ValidateYOffset(verticalOffset);

            // The stored offset changes only when it differs beyond PracticallyTheSame, which
            // decides whether the owner must refresh its scroll bars.
            if (!PracticallyTheSame(HorizontalOffset, horizontalOffset))
            {
                HorizontalOffset = horizontalOffset;
                updateScrollInfo = true;
            }
            // Content is shifted by the negative offset on every call, even when the stored offset
            // was unchanged.
            Translation.X = -horizontalOffset;

            if (!PracticallyTheSame(VerticalOffset, verticalOffset))
            {
                VerticalOffset = verticalOffset;
                updateScrollInfo = true;
            }
            Translation.Y = -verticalOffset;

            if ((Owner != null) && (updateScrollInfo))
            {
                Owner.InvalidateScrollInfo();
            }
        }

        /// <summary>
        /// Sets the thickness of the gridlines; a change only affects render, and the default is 1.
        /// </summary>
        public double GridlinesThickness
        {
            get
            {
                return (double)GetValue(GridlinesThicknessProperty);
            }
            set
            {
                SetValue(GridlinesThicknessProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for GridlinesThickness.  This enables animation, styling, binding, etc...

        public static readonly DependencyProperty GridlinesThicknessProperty =
          DependencyProperty.Register
          (
            "GridlinesThickness",
            typeof(double), typeof(DiscreteVirtualizingGrid),
            new FrameworkPropertyMetadata
            (
                1D,
              FrameworkPropertyMetadataOptions.AffectsRender
            )
          );

        /// <summary>
        /// Sets the brush for the gridlines; a change only affects render, and the default is gray.
        /// </summary>
        public Brush GridlinesBrush
        {
            get
            {
                return (Brush)GetValue(GridlinesBrushProperty);
            }
            set
            {
                SetValue(GridlinesBrushProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for GridlinesBrush.  This enables animation, styling, binding, etc...

        public static readonly DependencyProperty GridlinesBrushProperty =
          DependencyProperty.Register
          (
            "GridlinesBrush",
            typeof(Brush), typeof(DiscreteVirtualizingGrid),
            new FrameworkPropertyMetadata
            (
              Brushes.Gray,
              FrameworkPropertyMetadataOptions.AffectsRender
            )
          );

        // Using a DependencyProperty as the backing store for MaximumVisibleColumns.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MaximumVisibleColumnsProperty =
          DependencyProperty.Register
          (
            "MaximumVisibleColumns",
            typeof(int), typeof(DiscreteVirtualizingGrid),
            new FrameworkPropertyMetadata
            (
              1,
              FrameworkPropertyMetadataOptions.AffectsMeasure |
              FrameworkPropertyMetadataOptions.AffectsArrange |
              FrameworkPropertyMetadataOptions.AffectsRender,
              new PropertyChangedCallback(_HandleMaximumVisibleColumnsChanged)
            )
          );


        /// <summary>
        /// A new maximum recomputes VisibleColumns at once rather than waiting for layout.
        /// </summary>
        private static void _HandleMaximumVisibleColumnsChanged(
          DependencyObject d,
          DependencyPropertyChangedEventArgs e
        )
        {
            ((DiscreteVirtualizingGrid)d)._RecalculateVisibleColumns();
        }

        public int MaximumVisibleColumns
        {
            get
            {
                return (int)GetValue(MaximumVisibleColumnsProperty);
            }
            set
            {
                // This check applies only to the CLR setter. Bindings and styles call SetValue
                // directly, and the property system itself raises no change callback for an equal
                // value.
                if (value != MaximumVisibleColumns)
                {
                    SetValue(MaximumVisibleColumnsProperty, value);
                }
            }
        }

        // Using a DependencyProperty as the backing store for MaximumVisibleRows.  This enables animation, styling, binding, etc...

        public static readonly DependencyProperty MaximumVisibleRowsProperty =
          DependencyProperty.Register
          (
            "MaximumVisibleRows",
            typeof(int), typeof(DiscreteVirtualizingGrid),
            new FrameworkPropertyMetadata
            (
              1,
              FrameworkPropertyMetadataOptions.AffectsMeasure |
              FrameworkPropertyMetadataOptions.AffectsArrange |
              FrameworkPropertyMetadataOptions.AffectsRender,
              new PropertyChangedCallback(_HandleMaximumVisibleRowsChanged)
            )
          );


        private static void _HandleMaximumVisibleRowsChanged(
          DependencyObject d,
          DependencyPropertyChangedEventArgs e
        )
        {
            ((DiscreteVirtualizingGrid)d)._RecalculateVisibleRows();
        }

        public int MaximumVisibleRows
        {
            get
            {
                return (int)GetValue(MaximumVisibleRowsProperty);
            }
            set
            {
                if (value != MaximumVisibleRows)
                {
                    SetValue(MaximumVisibleRowsProperty, value);
                }
            }
        }

        /// <summary>
        /// Keeps VisibleRows at the lesser of MaximumVisibleRows and Rows whenever the base reports
        /// a change in the row count.
        /// </summary>
        protected override void HandleRowsChanged()
        {
            _RecalculateVisibleRows();
        }

        protected override void HandleColumnsChanged()
        {
            _RecalculateVisibleColumns();
        }

        private void _RecalculateVisibleColumns()
        {
            // The visible count never exceeds the real count. With a maximum of 8 and 6 columns, 6
            // are shown, which is what keeps Columns - VisibleColumns at or above zero in the
            // scroll commands.
            VisibleColumns = Math.Min(MaximumVisibleColumns, Columns);
        }

        private void _RecalculateVisibleRows()
        {
            VisibleRows = Math.Min(MaximumVisibleRows, Rows);
        }

        public static readonly DependencyProperty VisibleColumnsProperty =
          DependencyProperty.Register
          (
            "VisibleColumns",
            typeof(int), typeof(DiscreteVirtualizingGrid),
            new FrameworkPropertyMetadata
            (
              1,
              FrameworkPropertyMetadataOptions.AffectsMeasure |
              FrameworkPropertyMetadataOptions.AffectsArrange |
              FrameworkPropertyMetadataOptions.AffectsRender,
              new PropertyChangedCallback(_HandleVisibleColumnsChanged)
            )
          );


        private static void _HandleVisibleColumnsChanged(
          DependencyObject d,
          DependencyPropertyChangedEventArgs e
        )
        {
            ((DiscreteVirtualizingGrid)d)._HandleVisibleColumnsChanged();
        }

        /// <summary>
        /// Changing the visible count changes the cell size, so the extent is rebuilt and the
        /// offset is recomputed from the first visible column at the new column width.
        /// </summary>
        private void _HandleVisibleColumnsChanged()
        {
            // Scroll bar visibility is set first. The extent is then rebuilt from the current
            // viewport size, because this runs outside a layout pass.
            DetermineScrollBarVisibility();
            bool extentChanged = _ApplyNewExtentAndViewport(
              new Size(ViewportWidth, ViewportHeight)
            );

            // Notify the owner that the extent has changed            
            if ((Owner != null) && (extentChanged))
            {
                Owner.InvalidateScrollInfo();
            } // end if

            // The offset is recomputed last, so it uses the WidthOfColumn that was just
            // recalculated.
            _UpdateOffset();
        }



        public static readonly DependencyProperty VisibleRowsProperty =
          DependencyProperty.Register
          (
            "VisibleRows",
            typeof(int), typeof(DiscreteVirtualizingGrid),
            new FrameworkPropertyMetadata
            (
              1,
              FrameworkPropertyMetadataOptions.AffectsMeasure |
              FrameworkPropertyMetadataOptions.AffectsArrange |
              FrameworkPropertyMetadataOptions.AffectsRender,
              new PropertyChangedCallback(_HandleVisibleRowsChanged)
            )
          );


        private static void _HandleVisibleRowsChanged(
          DependencyObject d,
          DependencyPropertyChangedEventArgs e
        )
        {
            ((DiscreteVirtualizingGrid)d)._HandleVisibleRowsChanged();
        }

        /// <summary>
        /// Mirrors the column handler: scroll bars, then extent and viewport from the current
        /// viewport size, then the offset at the new row height.
        /// </summary>
        private void _HandleVisibleRowsChanged()
        {
            DetermineScrollBarVisibility();
            bool extentChanged = _ApplyNewExtentAndViewport(
              new Size(ViewportWidth, ViewportHeight)
            );

            if ((Owner != null) && (extentChanged))
            {
                Owner.InvalidateScrollInfo();
            }
            _UpdateOffset();
        }

        /// <summary>
        /// A scroll bar is disabled once every column or row fits, and shown otherwise. Without an
        /// Owner, nothing is changed.
        /// </summary>
        protected override void DetermineScrollBarVisibility()
        {
            if (VisibleColumns >= Columns && Owner != null)
            {
                Owner.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            } //end if
            else if (Owner != null)
            {
                Owner.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            }

            if (VisibleRows >= Rows && Owner != null)
            {
                Owner.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            } // end if
            else if (Owner != null)
            {
                Owner.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
        }




        /// <summary>
        /// Sets how many columns share the viewport width. Its change handler rebuilds the extent
        /// and offset, and equal values are skipped in the CLR setter.
        /// </summary>
        public int VisibleColumns
        {
            get
            {
                return (int)GetValue(VisibleColumnsProperty);
            }
            set
            {
                if (value != VisibleColumns)
                {
                    SetValue(VisibleColumnsProperty, value);
                }
            }
        }


        /// <summary>
        /// Sets how many rows share the viewport height. It is handled the same way as
        /// VisibleColumns.
        /// </summary>
        public int VisibleRows
        {
            get
            {
                return (int)GetValue(VisibleRowsProperty);
            }
            set
            {
                if (value != VisibleRows)
                {
                    SetValue(VisibleRowsProperty, value);
                }
            }
        }
    }
}
