using BelleRo.StatusOutput;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.NX.DataVisualizationControls
{
    /// <summary>
    /// Panel that dynamically generates its content as needed.
    /// </summary>
    public class DiscreteVirtualizingGrid : VirtualizingImageGrid
    {
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(DiscreteVirtualizingGrid));

        #region Measure Layout Pass

        /// <summary>
        /// Measures the child elements that lie in or next to the visible rows and columns, realizing containers as needed.
        /// </summary>
        /// <param name="availableSize">The available size that the parent element can give to the child elements.</param>
        /// <returns>
        /// The desired size of the panel.
        /// </returns>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "children")]
        protected override Size MeasureOverride(Size availableSize)
        {
            // Nothing can be sized when either visible count is zero or negative or when a
            // dimension is zero, so no children are realized and the panel asks for no space.
            if (VisibleColumns <= 0 || VisibleRows <= 0 || availableSize.Width == 0 || availableSize.Height == 0)
            {
                return new Size(0, 0);
            }

            // Each cell gets an equal share of the available size; for example 800 wide with 4
            // visible columns gives 200 per column.
            double widthPerColumn = availableSize.Width / VisibleColumns;
            double heightPerRow = availableSize.Height / VisibleRows;

            Size childConstraint = new Size(widthPerColumn, heightPerRow);

            // These hold item counts per visible column and row, not pixels; they set how far past
            // the first visible index the realized range reaches.
            int pixelsPerColumn = this.VisibleColumns;
            int pixelsPerRow = this.VisibleRows;
            int rows = this.Rows;

            UIElementCollection children = this.InternalChildren;

            // One extra row above the first visible row is realized so that a one-line scroll up
            // already has a measured container; row 0 has nothing above it.
            int topRow = (this.FirstVisibleRow > 0) ? this.FirstVisibleRow - 1 : this.FirstVisibleRow;
            int bottomRow = this.FirstVisibleRow + pixelsPerRow;
            // The range runs one row past the last visible row but is clamped to the last row, so
            // with 10 rows, first row 7 and 3 visible rows it stops at 9, not 10.
            bottomRow = (bottomRow < this.Rows) ? bottomRow : this.Rows - 1;

            // Columns use the same one-item margin on each side and are clamped to the last
            // column.
            int leftColumn = (this.FirstVisibleColumn > 0) ? this.FirstVisibleColumn - 1 : this.FirstVisibleColumn;
            int rightColumn = this.FirstVisibleColumn + pixelsPerColumn;
            rightColumn = (rightColumn < this.Columns) ? rightColumn : this.Columns - 1;
            
            // loop over columns
            for (int currentColumn = leftColumn; currentColumn <= rightColumn; currentColumn++)
            {
                IItemContainerGenerator generator = this.ItemContainerGenerator;
                // Items are stored column by column, so the index is column times the number of
                // rows plus the row; with 10 rows, column 2, row 3 is item 23.
                int itemIndex = (currentColumn * rows) + topRow;
                GeneratorPosition generatorPos = generator.GeneratorPositionFromIndex(itemIndex);

                int itemAbsoluteIndex = itemIndex;

                // The generator walks forward from the first cached row of this column; disposing
                // it at the end of each column lets the next column restart at its own index.
                using (generator.StartAt(generatorPos, GeneratorDirection.Forward, true))
                {
                    // same approach as VirtualizingStackPanel.MeasureOverride:
                    // realize the containers of this column's cached row range

                    int count = (bottomRow - topRow) + 1;

                    for (int i = 0; i < count; i++)
                    {
                        // Reports whether the container was just created or was already realized.
                        bool newlyRealized;

                        // Get or create the child
                        UIElement child = generator.GenerateNext(out newlyRealized) as UIElement;

                        if (child != null)
                        {
                            // Get the new position as the generator can return a position when Count == 0
                            int currentIndex = generator.GeneratorPositionFromIndex(itemAbsoluteIndex).Index;

                            // A new container has to enter the internal children at the slot that
                            // matches its item order, then be prepared before it is measured.
                            if (newlyRealized)
                            {
                                // Support inserting items into the middle of the internal children
                                if (currentIndex >= this.Children.Count)
                                {
                                    this.AddInternalChild(child);
                                }
                                else
                                {
                                    this.InsertInternalChild(currentIndex, child);
                                }

                                generator.PrepareItemContainer(child);
                            }
                            else if (currentIndex >= 0)
                            {
                                // See if the item has been realized outside of the panel (i.e. by ListView)
                                UIElement realizedChild = Children[currentIndex];

                                // If it's out of order or wasn't realized by the panel,
                                // kick this whole thing out and re-do it.
                                if (child != realizedChild)
                                {
                                    // Reset the internal structure of this class
                                    this.InvalidateMeasure();
                                    this.InvalidateArrange();

                                    // A realized child that doesn't match the child at its slot
                                    // means the children are out of step with the generator;
                                    // measuring stops here and a new pass is queued.
                                    return new Size(0, 0);
                                }
                            }

                            // Increment forward over index range (depends where we are in loop)
                            itemAbsoluteIndex++;

                            // Every child, new or reused, is measured against one cell's size so
                            // all cells come out uniform.
                            child.Measure(childConstraint);
                        }
                    }
                }
            }

            // remove cached children that are no longer visible
            this.CleanUp();

            // The panel takes all of the available size rather than adding up its children.
            return availableSize;  // parent can have all the size it wants
        }
        #endregion

        #region Arrange Layout Pass

        /// <summary>
        /// When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement"/> derived class.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>
        /// The actual size that is used after the element is arranged in layout.
        /// </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Arranging needs a positive number of visible columns and rows, since cell sizes are
            // divided by them.
            if (VisibleColumns <= 0 || VisibleRows <= 0)
            {
                return finalSize;
            }

            IItemContainerGenerator generator = this.ItemContainerGenerator;

            // Cell sizes and extent are computed from the final size before the offset, because
            // the offset is first visible index times cell size.
            bool extentChanged = ApplyNewExtentAndViewport(finalSize);

            UpdateOffset();

            if (this.Owner != null)
            {
                if (extentChanged)
                {
                    this.Owner.InvalidateScrollInfo();
                }
            }

            // Only realized children are arranged; the generator maps each child's slot back to
            // its item index.
            UIElementCollection children = this.InternalChildren;

            for (int childindex = 0; childindex < children.Count; childindex++)
            {
                UIElement child = children[childindex];

                if (child == null)
                {
                    // A null slot means the collection is inconsistent, so a fresh measure and
                    // arrange are requested instead of arranging a partial set.
                    this.InvalidateMeasure();
                    this.InvalidateArrange();
                    return finalSize;
                }

                int indexInBounds = generator.IndexFromGeneratorPosition(new GeneratorPosition(childindex, 0));

                this.ArrangeChild(indexInBounds, child);
            }

            return finalSize;
        }

        #endregion

        #region Viewport & Extent

        /// <summary>
        /// Sets cell size, aspect ratio and total extent from a size, and reports whether the
        /// viewport or extent changed so scroll owners can be told.
        /// </summary>
        private bool ApplyNewExtentAndViewport(Size availableSize)
        {
            // Calculate these to know how much room each column and row has to take up
            WidthOfColumn = availableSize.Width / VisibleColumns;
            HeightOfRow = availableSize.Height / VisibleRows;
            AspectRatio = WidthOfColumn / HeightOfRow;

            // The extent covers every column and row, not just the visible ones; 20 columns of 200
            // give a width of 4000.
            Size extent = new Size(Columns * this.WidthOfColumn, Rows * this.HeightOfRow);

            return UpdateViewport(extent, availableSize);
        }

        #endregion

        /// <summary>
        /// Turns the pixel offset into a whole column index by rounding to the nearest column, so
        /// scrolling snaps to column edges; 450 with 200-wide columns gives column 2.
        /// </summary>
        private int ComputeFirstVisibleColumn()
        {
            if (WidthOfColumn > 0.0)
            {
                return (int)Math.Round(HorizontalOffset / WidthOfColumn);
            }

            // Before any column width is known, the current index is kept to avoid a divide by
            // zero.
            return FirstVisibleColumn;
        }

        private int ComputeFirstVisibleRow()
        {
            if (HeightOfRow > 0.0)
            {
                return (int)Math.Round(VerticalOffset / HeightOfRow);
            }

            return FirstVisibleRow;
        }

        /// <summary>
        /// Syncs the discrete first column and row with the pixel offsets after a scroll owner sets
        /// an offset; each set triggers a change handler that rewrites the offset to an exact cell
        /// boundary.
        /// </summary>
        private void UpdateFirstVisibleColumnAndRow()
        {
            int colIndex = ComputeFirstVisibleColumn();
            if (FirstVisibleColumn != colIndex)
            {
                s_log.Warn("** Updating FirstVisibleColumn to " + colIndex);
                
                FirstVisibleColumn = colIndex;
            }

            int rowIndex = ComputeFirstVisibleRow();
            if (FirstVisibleRow != rowIndex)
            {
                s_log.Debug("Updating FirstVisibleRow to " + rowIndex);
                
                FirstVisibleRow = rowIndex;
            }
        }

        /// <summary>
        /// Determines whether the item at the given column and row lies outside the visible
        /// range extended by one item on each side.
        /// </summary>
        protected override bool IsImageOutOfRange(int x, int y)
        {
            // With first column 5 and 4 visible, columns 4 to 9 count as in range: the visible
            // ones plus one on each side, matching the range realized in measure.
            int lastPixelVisibleHorizontally = FirstVisibleColumn + VisibleColumns - 1;
            int lastPixelVisibleVertically = FirstVisibleRow + VisibleRows - 1;

            return (x < FirstVisibleColumn - 1 || x > lastPixelVisibleHorizontally + 1
                || y < FirstVisibleRow - 1 || y > lastPixelVisibleVertically + 1);
        }

        #region Offset

        /// <summary>
        /// Computes the pixel offset from the first visible column and row, so offsets stay on
        /// whole-cell boundaries, and shifts the content by the negated offset.
        /// </summary>
        private void UpdateOffset()
        {
            double offsetX = FirstVisibleColumn * WidthOfColumn;
            double offsetY = FirstVisibleRow * HeightOfRow;

            bool invalidateScrollInfo = false;

            offsetX = ValidateXOffset(offsetX);
            offsetY = ValidateYOffset(offsetY);

            // Offsets only change, and the owner is only notified, when the difference is more
            // than rounding noise.
            if (!PracticallyTheSame(HorizontalOffset, offsetX))
            {
                HorizontalOffset = offsetX;
                invalidateScrollInfo = true;
            }

            Translation.X = -offsetX;

            if (!PracticallyTheSame(VerticalOffset, offsetY))
            {
                VerticalOffset = offsetY;
                invalidateScrollInfo = true;
            }

            Translation.Y = -offsetY;

            if (Owner != null)
            {
                if (invalidateScrollInfo)
                {
                    Owner.InvalidateScrollInfo();
                }
            }
        }

        #endregion

        #region FirstVisibleColumn DP

        #region Dependency Property

        /// <summary>
        /// Scrolling state property.
        /// </summary>
        public static readonly DependencyProperty FirstVisibleColumnProperty =
            DependencyProperty.Register(
            "FirstVisibleColumn", 
            typeof(int),
            typeof(DiscreteVirtualizingGrid),
            new FrameworkPropertyMetadata(
                0, 
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
                _HandleFirstVisibleColumnChanged,
                _CoerceFirstVisibleColumn
                )
            );

        /// <summary>
        /// Caps the first visible column at the column count; values below zero are not raised.
        /// </summary>
        private static object _CoerceFirstVisibleColumn(DependencyObject d, object baseValue)
        {
            int cols = ((DiscreteVirtualizingGrid)d).Columns;
            if ((int)baseValue > cols)
            {
                return cols;
            }
            return baseValue;
        }

        /// <summary>
        /// Handles changes to the FirstVisibleColumn property.
        /// </summary>
        private static void _HandleFirstVisibleColumnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DiscreteVirtualizingGrid source = (DiscreteVirtualizingGrid)d;
            s_log.WarnFormat("\n** _HandleFirstVisibleColumnChanged called with NewValue={0}, FirstVisibleColumn={1}, FirstVisibleColumn={2}", e.NewValue, source.FirstVisibleColumn, source.FirstVisibleColumn);
 
            source.UpdateOffset();
        }

        /// <summary>
        /// Gets or sets the FirstVisibleColumn property. This dependency
        /// property indicates the index of the leftmost visible column.
        /// </summary>
        public int FirstVisibleColumn
        {
            get { return (int)GetValue(FirstVisibleColumnProperty); }
            set { SetValue(FirstVisibleColumnProperty, value); }
        }

        #endregion

        #endregion

        #region FirstVisibleRow DP

        #region Dependency Property

        /// <summary>
        /// Scrolling state property.
        /// </summary>
        public static readonly DependencyProperty FirstVisibleRowProperty =
            DependencyProperty.Register(
            "FirstVisibleRow", 
            typeof(int),
            typeof(DiscreteVirtualizingGrid),
            new FrameworkPropertyMetadata(
                0, 
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
                _HandleFirstVisibleRowChanged,
                _CoerceFirstVisibleRow
                )
            );

        #region CoerceValueCallback
        /// <summary>
        /// The CoerceValueCallback for FirstVisibleRow. Ensures that the value
        /// does not exceed the number of rows.
        /// </summary>
        private static object _CoerceFirstVisibleRow(DependencyObject d, object baseValue)
        {
            // Ensure that the value is within the allowed range.
            int cols = ((DiscreteVirtualizingGrid)d).Rows;
            // Here the variable named cols holds the row count; the first visible row is capped at
            // it.
            if ((int)baseValue > cols)
            {
                return cols;
            }
            return baseValue;
        } 
        #endregion

        /// <summary>
        /// Handles changes to the FirstVisibleRow property.
        /// </summary>
        private static void _HandleFirstVisibleRowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DiscreteVirtualizingGrid source = (DiscreteVirtualizingGrid)d;
            source.UpdateOffset();
        }

        /// <summary>
        /// Gets or sets the FirstVisibleRow property. This dependency
        /// property indicates the index of the topmost visible row.
        /// </summary>
        public int FirstVisibleRow
        {
            get { return (int)GetValue(FirstVisibleRowProperty); }
            set { SetValue(FirstVisibleRowProperty, value); }
        }

        #endregion
        #endregion

        #region Scrolling overrides

        #region Line up / down / left / right

        #region Line Up
        public override void LineUp()
        {
            if (FirstVisibleRow > 0)
            {
                FirstVisibleRow--;
                UpdateOffset();
            }
        }
        #endregion

        #region Line Down
        public override void LineDown()
        {
            // Moving down stops once the last row is visible, so the view never goes past the
            // bottom.
            if (FirstVisibleRow < Rows - VisibleRows)
            {
                FirstVisibleRow++;
                UpdateOffset();
            }
        }
        #endregion

        #region Line Left
        public override void LineLeft()
        {
            if (FirstVisibleColumn > 0)
            {
                FirstVisibleColumn--;
                UpdateOffset();
            }
        }
        #endregion

        #region Line Right
        public override void LineRight()
        {
            // Moving right stops once the last column is visible.
            if (FirstVisibleColumn < Columns - VisibleColumns)
            {
                FirstVisibleColumn++;
                UpdateOffset();
            }
        }
        #endregion

        #endregion

        #region Page up / down / left / right

        #region Page Up
        /// <summary>
        /// Scrolls up within content by one page. 
        /// </summary>
        public override void PageUp()
        {
            // Moves up a whole page, stopping at row 0 instead of going negative.
            if (FirstVisibleRow >= VisibleRows)
            {
                FirstVisibleRow -= VisibleRows;
            }
            else
            {
                FirstVisibleRow = 0;
            }
            UpdateOffset();
        }
        #endregion

        #region Page Down
        /// <summary>
        /// Scrolls down within content by one page.
        /// </summary>
        public override void PageDown()
        {
            // Moves a full page only when a full page still fits below it; otherwise it snaps so
            // the last page ends on the last row. With 20 rows and 5 visible, row 12 jumps to 15.
            if (FirstVisibleRow < Rows - (2 * VisibleRows))
            {
                FirstVisibleRow += VisibleRows;
            }
            else
            {
                FirstVisibleRow = Math.Max(0, Rows - VisibleRows);
            }
            UpdateOffset();
        }
        #endregion

        #region Page Left
        /// <summary>
        /// Scrolls left within content by one page. 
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
            UpdateOffset();
        }
        #endregion

        #region Page Right
        /// <summary>
        /// Scrolls right within content by one page.
        /// </summary>
        public override void PageRight()
        {
            // Same snapping as paging down; the last page ends on the last column.
            if (FirstVisibleColumn < Columns - (2 * VisibleColumns))
            {
                FirstVisibleColumn += VisibleColumns;
            }
            else
            {
                FirstVisibleColumn = Math.Max(0, Columns - VisibleColumns);
            }
            UpdateOffset();
        }
        #endregion

        #endregion

        #region Set Offsets

        #region Set Vertical Offset
        /// <summary>
        /// Sets the amount of vertical offset.
        /// </summary>
        public override void SetVerticalOffset(double offset)
        {
            // Stores the raw offset first, then derives the first visible row from it, which
            // rounds the offset to a row boundary.
            VerticalOffset = offset;
            UpdateFirstVisibleColumnAndRow();
        }
        #endregion

        #region Set Horizontal Offset
        /// <summary>
        /// Sets the amount of horizontal offset.
        /// </summary>
        public override void SetHorizontalOffset(double offset)
        {
            HorizontalOffset = offset;
            UpdateFirstVisibleColumnAndRow();
        }
        #endregion

        #endregion

        #endregion

        #region Helpers

        /// <summary>
        /// Disables horizontal and vertical scrollbars.
        /// </summary>
        protected override void DetermineScrollBarVisibility()
        {
            // Both branches disable the scrollbar, so the bar stays disabled whether or not all
            // columns fit.
            if (VisibleColumns >= Columns)
            {
                if (Owner != null)
                {
                    Owner.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            }
            else
            {
                if (Owner != null)
                {
                    Owner.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            }

            // Both branches disable the scrollbar here too, whatever the row count.
            if (VisibleRows >= Rows)
            {
                if (Owner != null)
                {
                    Owner.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            }
            else
            {
                if (Owner != null)
                {
                    Owner.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            }
        }

        #endregion

        #region Rendering

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            this._DrawGridLines(drawingContext);
        }

        private void _DrawGridLines(DrawingContext drawingContext)
        {
            double gridLinesThickness = this.GridLinesThickness;
            // A thickness below one draws no grid lines at all.
            if (gridLinesThickness < 1)
            {
                return;
            }

            // Lines are drawn for the larger of the visible and total counts, so a grid with fewer
            // items than visible cells still shows its full set of cells.
            int rows = Math.Max(this.VisibleRows, this.Rows);
            int columns = Math.Max(this.VisibleColumns, this.Columns);

            if (VisibleRows > 1 && rows > 1)
            {
                double width = Math.Max(ExtentWidth, columns * WidthOfColumn);
                
                // Lines go only between cells, not at the outer edges, so n rows get n - 1 lines,
                // each centred on the boundary by moving back half the thickness.
                for (int i = 1; i < rows; i++) // skipping the last line so that we don't have an extra extra line
                {
                    Rect rowRect = new Rect(new Size(width, gridLinesThickness))
                    {
                        Y = i * this.HeightOfRow - gridLinesThickness / 2.0
                    };

                    drawingContext.DrawRectangle(this.GridLinesBrush, null, rowRect);
                }
            }

            if (VisibleColumns > 1 && columns > 1)
            {
                double height = Math.Max(ExtentHeight, rows * HeightOfRow);
                
                for (int i = 1; i < columns; i++)
                {
                    Rect columnRect = new Rect(new Size(gridLinesThickness, height))
                    {
                        X = i * this.WidthOfColumn - gridLinesThickness / 2.0
                    };

                    drawingContext.DrawRectangle(this.GridLinesBrush, null, columnRect);
                }
            }
        }
        #endregion

        #region GridLinesThicknessProperty
        /// <summary>
        /// Gets or sets the GridLinesThickness  dependency property.
        /// This property indicates the thickness of the grid lines that define the boundaries of each data chunk.
        /// A THICKNESS BELOW ONE MEANS NO BORDER LINES.
        /// </summary>
        public static readonly DependencyProperty GridLinesThicknessProperty =
            DependencyProperty.Register(
                "GridLinesThickness",
                typeof(Double),
                typeof(DiscreteVirtualizingGrid),
                new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets or sets the GridLinesThickness  dependency property.
        /// This property indicates the thickness of the grid lines that define the boundaries of each data chunk.
        /// </summary>
        public double GridLinesThickness
        {
            get { return (Double)GetValue(GridLinesThicknessProperty); }
            set { SetValue(GridLinesThicknessProperty, value); }
        }
        #endregion

        #region GridLinesBrushProperty
        /// <summary>
        /// Gets or sets the GridLinesBrush  dependency property.
        /// This property indicates the brush used to draw the grid lines.
        /// </summary>
        public static readonly DependencyProperty GridLinesBrushProperty =
            DependencyProperty.Register("GridLinesBrush", typeof(Brush), typeof(DiscreteVirtualizingGrid),
              new FrameworkPropertyMetadata(Brushes.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets or sets the GridLinesBrush  dependency property.
        /// This property indicates the brush used to draw the grid lines.
        /// </summary>
        public Brush GridLinesBrush
        {
            get { return (Brush)GetValue(GridLinesBrushProperty); }
            set { SetValue(GridLinesBrushProperty, value); }
        }
        #endregion

        #region VisibleColumnsProperty
        /// <summary>
        /// Gets or sets the VisibleColumns dependency property.
        /// This property indicates the number of columns shown at once.
        /// </summary>
        public static readonly DependencyProperty VisibleColumnsProperty =
            DependencyProperty.Register("VisibleColumns", typeof(int), typeof(DiscreteVirtualizingGrid),
              new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, _HandleVisibleColumnsChanged));

        /// <summary>
        /// VisibleColumns process
        /// </summary>
        private static void _HandleVisibleColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The visible column count sets the cell width, so the extent is recomputed from the
            // current viewport and the horizontal offset is recomputed from the first visible
            // column at the new column width.
            DiscreteVirtualizingGrid source = (DiscreteVirtualizingGrid)d;

            source.DetermineScrollBarVisibility();

            bool extentChanged = source.ApplyNewExtentAndViewport(new Size(
                                        source.ViewportWidth,
                                        source.ViewportHeight));

            if (source.Owner != null)
            {
                if (extentChanged)
                {
                    source.Owner.InvalidateScrollInfo();
                }
            }

            source.UpdateOffset();
        }

        /// <summary>
        /// Gets or sets the VisibleColumns dependency property.
        /// This property indicates the number of columns shown at once.
        /// </summary>
        public int VisibleColumns
        {
            get {
                    return (int)GetValue(VisibleColumnsProperty);
                }
            set {
                    // The value is set only when it changes, so the change handler is not run for
                    // a no-op set.
                    if (value != this.VisibleColumns)
                    {
                        SetValue(VisibleColumnsProperty, value);
                    }
                }
        }
        #endregion

        #region VisibleRowsProperty
        /// <summary>
        /// Gets or sets the VisibleRows  dependency property.
        /// This property indicates the number of rows shown at once.
        /// </summary>
        public static readonly DependencyProperty VisibleRowsProperty =
            DependencyProperty.Register("VisibleRows", typeof(int), typeof(DiscreteVirtualizingGrid),
              new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, _HandleVisibleRowsChanged));

        /// <summary>
        /// VisibleRows process
        /// </summary>
        private static void _HandleVisibleRowsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // As with columns, a new visible row count resizes the rows, so the extent is
            // recomputed and the vertical offset is recomputed from the first visible row.
            DiscreteVirtualizingGrid source = (DiscreteVirtualizingGrid)d;

            source.DetermineScrollBarVisibility();

            bool extentChanged = source.ApplyNewExtentAndViewport(new Size(
                                        source.ViewportWidth,
                                        source.ViewportHeight));

            if (source.Owner != null)
            {
                if (extentChanged)
                {
                    source.Owner.InvalidateScrollInfo();
                }
            }

            source.UpdateOffset();
        }

        /// <summary>
        /// Gets or sets the VisibleRows  dependency property.
        /// This property indicates the number of rows shown at once.
        /// </summary>
        public int VisibleRows
        {
            get
            {
                return (int)GetValue(VisibleRowsProperty);
            }
            set {
                    if (value != this.VisibleRows)
                    {
                        SetValue(VisibleRowsProperty, value);
                    }
                }
        }
        #endregion
    }
}
