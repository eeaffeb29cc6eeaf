/*
 * Draws well points as filled squares into one cached DrawingVisual, held in the base class's
 * MainContentVisual, and fits that visual to each arranged size with a scale and centering
 * transform instead of redrawing it. Changing Density, WellPoints or PointMargin marks the visual
 * dirty and invalidates measure, so the next ArrangeOverride rebuilds it through _RecreateScans
 * before applying the transform. Density and PointMargin also set MinHeight, which MeasureOverride
 * adds to the label height and margin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using GALRARIX.PlateControl.WellControls.ViewModel;
using Point = System.Windows.Point;
// using Res = GALRARIX.PlateControl.Properties.Resources; -- unused alias of resources this part does not have

namespace GALRARIX.PlateControl
{
    public class WellScanRenderer : WellRendererBase
    {
        #region Fields

        /// <summary>
        /// Set by _InvalidateScans and cleared at the start of _RecreateScans; while set, the next
        /// arrange rebuilds the visual.
        /// </summary>
        private bool mVisualIsDirty;
        /// <summary>
        /// Side of the square the visual was drawn at and divisor of the arrange scale; 0 means no
        /// usable visual and forces a rebuild on every arrange.
        /// </summary>
        private double mVisualSideLength;
        private const double mMargin = 1;
        private const double cMinPointWidth = 0.5;
        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty DensityProperty =
            DependencyProperty.Register("Density", typeof(int), typeof(WellScanRenderer),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsRender, OnDensityChanged));

        public static readonly DependencyProperty WellPointsProperty =
            DependencyProperty.Register("WellPoints", typeof(IEnumerable<WellPoint>), typeof(WellScanRenderer),
                new FrameworkPropertyMetadata(null, OnWellPointsChanged));

        public static readonly DependencyProperty PointMarginProperty =
            DependencyProperty.Register("PointMargin", typeof(double), typeof(WellScanRenderer),
                new FrameworkPropertyMetadata((double)2, FrameworkPropertyMetadataOptions.AffectsRender, OnPointMarginChanged));




        public int Density
        {
            get { return (int)GetValue(DensityProperty); }
            set { SetValue(DensityProperty, value); }
        }

        private static void OnDensityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scan = (WellScanRenderer) d;
            var oldValue = (int) e.OldValue;
            var newValue = scan.Density;
            scan.OnDensityChanged(oldValue, newValue);
        }

        protected virtual void OnDensityChanged(double oldDensity, double newDensity)
        {
            SetMinHeight();
            _InvalidateScans();
        }



        public IEnumerable<WellPoint> WellPoints
        {
            get { return (IEnumerable<WellPoint>)GetValue(WellPointsProperty); }
            set { SetValue(WellPointsProperty, value); }
        }

        private static void OnWellPointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scan = (WellScanRenderer)d;
            var oldValue = (IEnumerable<WellPoint>)e.OldValue;
            var newValue = scan.WellPoints;
            scan.OnWellPointsChanged(oldValue, newValue);
        }

        protected virtual void OnWellPointsChanged(IEnumerable<WellPoint> oldWellPoints, IEnumerable<WellPoint> newWellPoints)
        {
            _InvalidateScans();
        }




        public double PointMargin
        {
            get { return (double)GetValue(PointMarginProperty); }
            set { SetValue(PointMarginProperty, value); }
        }
        private static void OnPointMarginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scan = (WellScanRenderer)d;
            var oldValue = (double)e.OldValue;
            var newValue = scan.PointMargin;
            scan.OnPointMarginChanged(oldValue, newValue);
        }

        protected virtual void OnPointMarginChanged(double oldPointsMargin, double newPointsMargin)
        {
            SetMinHeight();
            _InvalidateScans();
        }

        #endregion

        #region Methods

        /// <summary>
        /// With the defaults Density 1 and PointMargin 2 the height is 0.5 + 0 + 2 = 2.5, so the
        /// floor of 10 applies.
        /// </summary>
        public WellScanRenderer()
        {
            SetMinHeight();
        }

        private void SetMinHeight()
        {
            // specify a minimum height so that wells are always displayed
            // If plot is using a point margin of 0, set a smaller min height (#8267)
            var total = (Density - 1) * PointMargin;
            // Example: Density 10 and PointMargin 2 give 5 + 18 + 2 = 25, so MinHeight is 25.
            var height = 0.5 * Density + total + (2 * mMargin);

            MinHeight = Math.Max(10, height);
        }


        protected override Size MeasureOverride(Size availableSize)
        {
            // An infinite width is reported as 0; otherwise the whole offered width is requested.
            var sL = double.IsInfinity(availableSize.Width) ? 0.0 : availableSize.Width;
            var size = new Size(sL, MinHeight + LabelHeight + mMargin);
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Removes the margin from the width and the label height plus margin from the height,
            // clamping each at 0.
            var width = finalSize.Width > mMargin ? finalSize.Width - mMargin : 0.0;
            var height = finalSize.Height > (LabelHeight + mMargin) ? finalSize.Height - LabelHeight - mMargin : 0.0;
            var adjustedSize = new Size(width, height);

            // Rebuilds when there is no visual, when it is dirty, or when the last build left side
            // 0.
            if (MainContentVisual == null || mVisualIsDirty || mVisualSideLength <= 0)
            {
                _RecreateScans(adjustedSize);
            }

            if (MainContentVisual != null && mVisualSideLength > 0)
            {
                var sideLength = Math.Min(adjustedSize.Width, adjustedSize.Height) - (2.0 * mMargin);
                // Scales the cached drawing to the new square side. Example: built at 100 and now
                // 50 wide gives scale 0.5. A visual built at side 0 is rebuilt above and skipped
                // here.
                var scale = sideLength / mVisualSideLength;
                // Centers the square. Example: 100 by 60 gives sideLength 58 and offsets 21 and 1;
                // a visual just drawn at side 60 is scaled by 58/60.
                var offsetX = (adjustedSize.Width - sideLength) / 2;
                var offsetY = (adjustedSize.Height - sideLength) / 2;
                // An existing MatrixTransform is updated in place rather than replaced.
                var matrix = MainContentVisual.Transform as MatrixTransform;
                if (matrix == null)
                {
                    MainContentVisual.Transform =
                        new MatrixTransform(scale, 0, 0, scale, offsetX, offsetY);
                }
                else
                {
                    var newMatrix = new Matrix(scale, 0, 0, scale, offsetX, offsetY);
                    matrix.Matrix = newMatrix;
                }
            }

            return base.ArrangeOverride(finalSize);
        }

        private void _RecreateScans(Size size)
        {
            // Resetting first means an early return leaves no visual and side 0, so later arranges
            // keep retrying.
            mVisualIsDirty = false;
            mVisualSideLength = 0;

            if (MainContentVisual != null)
            {
                MainContentVisual = null;
            }

            // Density 0 stops here because it divides the point width below.
            if (WellPoints == null || Density == 0)
                return;

            var drawingVisual = new DrawingVisual();
            using (var context = drawingVisual.RenderOpen())
            {
                var width = size.Width;
                var height = size.Height;

                mVisualSideLength = Math.Min(width, height);

                var startX = 0.0d;
                var startY = 0.0d;

                var totalMargins = (Density - 1) * PointMargin;
                // Example: side 60, Density 4 and PointMargin 2 give 6 in margins and squares 13.5
                // wide.
                var pointWidth = (mVisualSideLength - totalMargins) / Density;

                // Make sure point width doesn't get too small
                if (pointWidth < cMinPointWidth)
                {
                    pointWidth = cMinPointWidth;
                }

                var rect = new Rect(0, 0, pointWidth, pointWidth);

                foreach (var point in WellPoints)
                {
                    var brush = point.Brush;
                    // Squares step by width plus margin, so X = 3 in that example spans 46.5 to
                    // 60.
                    rect.X = startX + point.X * (pointWidth + PointMargin);
                    rect.Y = startY + point.Y * (pointWidth + PointMargin);
                    // A null pen fills each square with the point's brush and draws no outline.
                    context.DrawRectangle(brush, null, rect);
                }
            }

            MainContentVisual = drawingVisual;
        }

        private void _InvalidateScans()
        {
            // Invalidating measure requests a new layout pass, in which ArrangeOverride sees the
            // flag and rebuilds.
            mVisualIsDirty = true;
            InvalidateMeasure();
        }
        #endregion
    }
}
