/*
 * A uniform grid panel that paints separator lines between its cells and reports an aspect ratio
 * for its items. Rendering draws the children as usual and then lays lines over the cell
 * boundaries, worked out from Rows and the child count. Adding or removing children, or changing
 * Rows, triggers a redraw. Arranging also sizes one cell from the final size and sets AspectRatio
 * from the first child's desired size clipped to that cell.
 */
using System;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows;

namespace BelleRo.NX.DataVisualizationControls
{
    //
    // Summary:
    //     A System.Windows.Controls.UniformGrid which draws lines between rows & columns.
    public class UniformImagePanel : UniformGrid
    {
        /// <summary>
        /// Registered without layout or render options, so the value ArrangeOverride sets does not
        /// start another layout or render pass.
        /// </summary>
        public static readonly DependencyProperty AspectRatioProperty =
          DependencyProperty.Register("AspectRatio", typeof(double), typeof(UniformImagePanel),
          new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.None));
        public static readonly DependencyProperty GridLinesThicknessProperty =
          DependencyProperty.Register("GridLinesThickness", typeof(double), typeof(UniformImagePanel),
          new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty GridLinesBrushProperty =
          DependencyProperty.Register("GridLinesBrush", typeof(Brush), typeof(UniformImagePanel),
          new FrameworkPropertyMetadata(Brushes.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The last Rows value ArrangeOverride saw, used to detect a change in the row count.
        /// </summary>
        private int _previousRowsValue = 0;

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            _DrawGridLines(dc);
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            // Redraw so the lines follow the new child count.
            this.InvalidateVisual();
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
        }

        private void _DrawGridLines(DrawingContext drawingContext)
        {
            int numRows = this.Rows;
            int numItems = this.Children.Count;

            // With Rows at 0 (automatic), or with no children, no lines are drawn.
            if (numItems > 0 && numRows > 0)
            {
                // For example, 5 children in 2 rows give 3 columns, leaving the last cell of the
                // final row empty.
                double numCols = Math.Ceiling((double)numItems / Rows);
                double gridThickness = GridLinesThickness;

                // A thickness below one pixel draws no lines at all.
                if (gridThickness < 1.0)
                {
                    return;
                }

                if (numRows > 1)
                {
                    // horizontal lines
                    double lineWidth = this.ActualWidth;
                    double rowHeight = this.ActualHeight / (double)numRows;
                    
                    for (int rowIndex = 1; rowIndex < numRows; rowIndex++)
                    {
                        // Each line is centred on its boundary: with height 300, 2 rows and
                        // thickness 2, the line starts at Y 149.
                        Rect rect = new Rect(new Size(lineWidth, gridThickness)) { Y = rowIndex * rowHeight - gridThickness / 2 };
                        drawingContext.DrawRectangle(this.GridLinesBrush, null, rect);
                    }
                }

                if (numCols > 1)
                {
                    // vertical lines
                    double lineHeight = this.ActualHeight;
                    double colWidth = this.ActualWidth / numCols;
                    
                    for (int colIndex = 1; colIndex < numCols; colIndex++)
                    {
                        Rect rect = new Rect(new Size(gridThickness, lineHeight)) { X = colIndex * colWidth - gridThickness / 2 };
                        drawingContext.DrawRectangle(this.GridLinesBrush, null, rect);
                    }
                }
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            base.MeasureOverride(constraint);
            // Returning the constraint makes the panel claim all the space offered, not its
            // children's desired size.
            return constraint;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (this._previousRowsValue != this.Rows)
            {
                this._previousRowsValue = this.Rows;
                this.InvalidateVisual();
            }

            Size size = base.ArrangeOverride(finalSize);

            var children = this.InternalChildren;
            if (children.Count > 0)
            {
                var element = children[0];
                double numRows = Rows;
                double numCols = System.Math.Ceiling((double)children.Count / Rows);
                if (Rows == 0)
                {
                    // Automatic rows, as the base grid lays them out: from Columns, or else a square
                    // grid for the child count, so 5 children give 3 by 3.
                    numCols = Columns > 0 ? Columns : System.Math.Ceiling(System.Math.Sqrt(children.Count));
                    // With Columns set, rows count the leading empty cells too: 7 children, 3
                    // columns and FirstColumn 1 give ceil(8/3) = 3 rows.
                    numRows = Columns > 0 ? System.Math.Ceiling((children.Count + FirstColumn) / numCols) : numCols;
                }
                double itemWidth = finalSize.Width / numCols;
                double itemHeight = finalSize.Height / numRows;

                this._UpdateAspectRatio(element, itemWidth, itemHeight);
            }

            return size;
        }

        private void _UpdateAspectRatio(UIElement element, double width, double height)
        {
            // The desired size is clipped to the cell: a 200×100 cell with a 150×150 child gives
            // 150/100 = 1.5; a zero height is skipped so no division by zero occurs.
            double itemHeight = System.Math.Min(height, element.DesiredSize.Height);
            if (itemHeight > 0.0)
            {
                double itemWidth = System.Math.Min(width, element.DesiredSize.Width);
                this.AspectRatio = itemWidth / itemHeight;
            }
        }

        public double AspectRatio
        {
            get { return (double)GetValue(AspectRatioProperty); }
            set { SetValue(AspectRatioProperty, value); }
        }

        public double GridLinesThickness
        {
            get { return (double)GetValue(GridLinesThicknessProperty); }
            set { SetValue(GridLinesThicknessProperty, value); }
        }

        public Brush GridLinesBrush
        {
            get { return (Brush)GetValue(GridLinesBrushProperty); }
            set { SetValue(GridLinesBrushProperty, value); }
        }

  
    }
}
