/*
 * Draws a well as the outline of a downward-pointing triangle, stroked one pixel wide in the
 * selected or unselected foreground brush. Measure asks for the available width and a fixed
 * height; arrange removes the label height and margin, and rebuilds the drawing only when none
 * exists or a selection change has marked it dirty.
 */
using System;
using System.Windows;
using System.Windows.Media;
using GALRARIX.CommonComponents.ThreadSynchronization;

namespace GALRARIX.PlateControl
{
    /// <summary>
    /// Represent a Tips-shaped well - an upside-down triangle.
    /// </summary>
    public class TipsRenderer : WellRendererBase
    {
        private bool mVisualIsDirty;
        private const double mMargin = 1;

        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();

            // Setting the flag before invalidating makes the next arrange redraw with the brush
            // that matches the new selection state.
            mVisualIsDirty = true;
            InvalidateArrange();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // An unbounded width is reported as zero, since a measured size must be finite.
            double width = double.IsInfinity(availableSize.Width) ? 0.0 : availableSize.Width;
            double height = MinHeight + LabelHeight + mMargin;

            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Like CircleWellRenderer, this size is clamped at 0; it is drawn at its final
            // size with no scaling transform.
            Size finalVisualSize = new Size(Math.Max(0, finalSize.Width - mMargin), Math.Max(0, finalSize.Height - LabelHeight - mMargin));
            if (MainContentVisual == null || mVisualIsDirty)
            {
                _RecreateVisual(finalVisualSize);
            }
            return base.ArrangeOverride(finalSize);
        }

        private void _RecreateVisual(Size finalVisualSize)
        {
            mVisualIsDirty = false;

            if (MainContentVisual != null)
            {
                MainContentVisual = null;
            }

            Brush foregroundBrush = (IsSelected) ? SelectedForegroundBrush : UnselectedForegroundBrush;

            var drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();

            // The closed figure runs (1,1), (W-1,1), (W/2,H-1); for a 40 by 30 visual that is
            // (1,1), (39,1), (20,29), leaving one pixel inside each edge for the pen.
            var geometry = new GeometryDrawing(
                Brushes.Transparent,
                new Pen(foregroundBrush, 1),
                new PathGeometry(
                    new PathFigure[]
                    {
                        new PathFigure(
                            new Point(1, 1),
                            new PathSegment[]
                            {
                                new LineSegment(new Point(finalVisualSize.Width - 1, 1), true),
                                new LineSegment(new Point(finalVisualSize.Width / 2, finalVisualSize.Height - 1), true)
                            },
                            true)
                    }));

            // Draw the upside-down triangle into the DrawingVisual.
            drawingContext.DrawDrawing(geometry);
            // Closing the context commits the drawing before the visual is handed to the base
            // class.
            drawingContext.Close();

            MainContentVisual = drawingVisual;

        }
    }
}
