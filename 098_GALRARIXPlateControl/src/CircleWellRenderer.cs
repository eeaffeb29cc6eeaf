using System;
using System.Windows;
using System.Windows.Media;

namespace GALRARIX.PlateControl
{
    /// <summary>
    /// Represent a circle-shaped well.
    /// </summary>
    public class CircleWellRenderer : WellRendererBase
    {
        private bool mVisualIsDirty;
        private double mDiameter;
        private const double mMargin = 1;

        /// <summary>
        /// When overridden in a derived class, measures the size in layout required for child elements and determines a size for the System.Windows.FrameworkElement-derived class.
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            double width = double.IsInfinity(availableSize.Width) ? 0.0 : availableSize.Width;
            double height = MinHeight + LabelHeight + mMargin;

            return new Size(width, height);
        }

        /// <summary>
        /// When overridden in a derived class, positions child elements and determines a size for a System.Windows.FrameworkElement derived class. 
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // A one-pixel strip is kept free on the right and bottom, and the label height is
            // taken from the bottom; sizes that are too small collapse to 0 instead of going
            // negative.
            double width = (finalSize.Width > 1) ? (finalSize.Width - 1) : 0;
            double height = (finalSize.Height > (LabelHeight + 1)) ? (finalSize.Height - LabelHeight - 1) : 0;
            Size finalVisualSize = new Size(width, height);

            // The circle is rebuilt only on first arrange, while it is empty, or after a selection
            // change; plain resizes reuse it and only rescale.
            if (MainContentVisual == null || mVisualIsDirty || mDiameter <= 0)
            {
                _RecreateCircle(finalVisualSize);
            }

            if (MainContentVisual != null && mDiameter > 0)
            {
                // Scale the cached circle to fit: a 40x30 area gives size 28, drawn by a
                // 20-diameter circle at scale 1.4, centred with offsets 6 and 1.
                double size = Math.Min(finalVisualSize.Width, finalVisualSize.Height) - 2;
                double scale = size / mDiameter;
                double offsetX = (finalVisualSize.Width - size) / 2;
                double offsetY = (finalVisualSize.Height - size) / 2;

                // The existing MatrixTransform is updated in place when there is one, instead of
                // allocating a new transform on each arrange.
                var oldTransform = MainContentVisual.Transform as MatrixTransform;

                if (oldTransform == null)
                {
                    MainContentVisual.Transform = new MatrixTransform(scale, 0, 0, scale, offsetX, offsetY);
                }
                else
                {
                    var newTransform = new Matrix(scale, 0, 0, scale, offsetX, offsetY);
                    oldTransform.Matrix = newTransform;
                }
            }

            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Handles the event when IsSelected is changed.
        /// </summary>
        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();

            // The brush depends on IsSelected, so the visual has to be redrawn; the rebuild
            // happens in the next arrange.
            mVisualIsDirty = true;
            InvalidateArrange();
        }

        private void _RecreateCircle(Size size)
        {
            mVisualIsDirty = false;

            if (MainContentVisual != null)
            {
                MainContentVisual = null;
            }

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                // Draw a circle at the top-left point of the DrawingVisual.  
                double width = size.Width;
                // The radius fits the smaller side minus the margin, and mDiameter records the
                // drawn size so ArrangeOverride can rescale it later.
                double radius = Math.Max(0, Math.Min(size.Height, width) / 2 - mMargin);
                Point center = new Point(radius, radius);
                mDiameter = 2 * radius;

                Brush foregroundBrush = (IsSelected) ? SelectedForegroundBrush : UnselectedForegroundBrush;
                drawingContext.DrawEllipse(Brushes.Transparent, new Pen(foregroundBrush, 1), center, radius, radius);
            }

            MainContentVisual = drawingVisual;
        }
    }
}
