/*
 * Draws a well as a circle filled with FillBrush, cached in one DrawingVisual that is handed to
 * the base class as its main content. ArrangeOverride redraws the circle only when there is no
 * cached drawing, the fill brush has changed, or the last drawn diameter was zero. Otherwise it
 * rescales and centres the cached circle with a MatrixTransform, using mDiameter from the last
 * redraw as the reference size. A FillBrush change marks the drawing dirty and invalidates
 * measure, and the layout pass that follows redraws it. The constructor overwrites the base's
 * static selected border pen, so every well renderer then shares a black pen in place of the light
 * gray one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace SoftMaxPro.Readers.CommonSettingsComponents.PlateControl2
{
    /// <summary>
    /// Renders a well as a filled circle.
    /// </summary>
    public class FilledCircleWellRenderer : WellRendererBase
    {
        #region member variables
        #endregion // member variables


        ////////////////////////////////////////////////////////////////////////

        #region initialization

        /// <summary>
        /// Initializes a new FilledCircleWellRenderer.
        /// </summary>
        public FilledCircleWellRenderer()
        {
            // Starts with the 3-unit margin; ArrangeOverride picks the margin by height before any
            // drawing uses it.
            _mMargin = FilledCircleWellRenderer.mLargeMargin;
            var r = new SolidColorBrush(Colors.Black);
            r.Freeze();
            mSelectedBorderPen = new Pen(r, BorderThickness);
            mSelectedBorderPen.Freeze();

        }

        #endregion // initialization


        ////////////////////////////////////////////////////////////////////////

        #region override methods

        ///////////////////////////////////////////////// OnMeasureOverride

        /// <summary>
        /// Here tell the WPF layout system how big you want to be.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {

            var width = availableSize.Width;
            // Width takes whatever is offered; height is the minimum height plus room for the
            // label and one border thickness, e.g. MinHeight 20 with a hidden label asks for 21.
            var height = MinHeight + LabelHeight + BorderThickness;
            return new Size(width, height);
        }

        ///////////////////////////////////////////////// OnArrangeOverride

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Wells taller than 25 get a 3-unit margin around the circle, smaller ones 1; a
            // 20-high well therefore gets 1.
            _mMargin = finalSize.Height > 25 ? FilledCircleWellRenderer.mLargeMargin : FilledCircleWellRenderer.mSmallMargin;
            // The drawable area excludes one border thickness and the label height, clamped at
            // zero; a 40 by 40 well with no label gives 39 by 39.
            var width = finalSize.Width > BorderThickness
                 ? finalSize.Width - BorderThickness
                 : 0;
            var height = finalSize.Height > LabelHeight + BorderThickness
                         ? finalSize.Height - LabelHeight - BorderThickness
                         : 0;
            var size = new Size(width, height);


            ///--- create the visual cache if not yet made, or it's dirty
            ///
            if (base.MainContentVisual == null || mVisualIsDirty || mDiameter <= 0)
            {
                // The circle is only rebuilt when it is missing, empty or the fill brush has changed.
                // Later size changes are handled by the transform below without redrawing.
                _RedrawWell(size);
            }

            if (base.MainContentVisual != null && mDiameter > 0)
            {
                // The circle fits the smaller side less both margins. Tracing 39 by 39 with margin
                // 3 gives actualWidth 33; with a last-redraw diameter of 33 the scale is 1 and x,
                // y are 3, and at 59 by 59 later actualWidth is 53 and the scale about 1.61.
                var scan = Math.Min(size.Width, size.Height);
                var actualWidth = scan - _mMargin * 2;
                // mDiameter comes from the size at the last redraw, so this ratio maps the cached
                // drawing onto the current size. A zero diameter skips this step until a redraw at
                // a usable size.
                var scale = actualWidth / mDiameter;
                // The drawing's box starts at its own origin, so these offsets centre it in the
                // drawable area.
                var x = (size.Width - actualWidth) / 2;
                var y = (size.Height - actualWidth) / 2;
                // On later passes the existing MatrixTransform is reused and only its matrix
                // changes.
                var transform = MainContentVisual.Transform as MatrixTransform;
                if (transform == null)
                {
                    MainContentVisual.Transform = new MatrixTransform(scale, 0, 0, scale, x, y);
                }
                else
                {
                    var contentMatrix = new Matrix(scale, 0, 0, scale, x, y);
                    transform.Matrix = contentMatrix;
                }
            }

            // The base positions the label, scales the background, handles the mask and returns
            // finalSize.
            return base.ArrangeOverride(finalSize);
        }

        ///////////////////////////////////////////////// RecreateBackground

        protected override void RecreateBackground()
        {

            // Only the first call sets the flag, and later calls return at once; neither rebuilds
            // anything, so the background built by the base constructor is kept and selection
            // changes don't redraw it.
            if (_mBackgroundCreated)
            {
                return;
            }
            _mBackgroundCreated = true;
            
        }


        #endregion // override methods


        ////////////////////////////////////////////////////////////////////////

        #region private methods

        ///////////////////////////////////////////////// _RedrawWell

        /// <summary>
        /// Completely recreates the well visual.
        /// </summary>
        private void _RedrawWell(Size size)
        {
            // Cleared first so the dirty check in ArrangeOverride passes until the next FillBrush
            // change.
            mVisualIsDirty = false;
            if (base.MainContentVisual != null) {
                // Assigning through the base property removes the old visual from the logical and
                // visual trees and from the child list.
                base.MainContentVisual = null;
            }
            var mainContent = new DrawingVisual();
            using (var dc = mainContent.RenderOpen()) {
                var side = size.Width;
                // Radius is half the smaller side less the margin, floored at 0; 39 by 39 with
                // margin 3 gives 16.5 and a diameter of 33. A result of 0 leaves mDiameter at 0,
                // so the next arrange redraws again.
                var radius = Math.Max(0, Math.Min(size.Height, side) / 2 - _mMargin);
                // Centring at (radius, radius) puts the circle's box at the visual's origin, which
                // the arrange transform then offsets.
                var center = new Point(radius, radius);
                mDiameter = 2 * radius;
                var pen = new SolidColorBrush(Colors.LightGray);
                dc.DrawEllipse(this.FillBrush, new Pen(pen, BorderThickness), center, radius, radius);
            }

            // The base setter inserts it at child index 1, just above the background.
            base.MainContentVisual = mainContent;
        }

        #endregion // private methods

        private void _InvalidateScans()
        {
            // Measure invalidation is followed by an arrange pass, where the dirty flag forces
            // _RedrawWell.
            mVisualIsDirty = true;
            this.InvalidateMeasure();
        }

        #region Dependency Properties

        public Brush FillBrush
        {
            get {return (Brush) GetValue(FillBrushProperty);}
            set {SetValue(FillBrushProperty, value);}
        }

        /// <summary>
        /// Defaults to Transparent, so a new well shows only its light gray outline until a fill is
        /// set.
        /// </summary>
        public static readonly DependencyProperty FillBrushProperty =
            DependencyProperty.Register(nameof(FillBrush), typeof(Brush), typeof(FilledCircleWellRenderer),
                new FrameworkPropertyMetadata(Brushes.Transparent, OnFillBrushChanged));

        static void OnFillBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FilledCircleWellRenderer) d).FillBrushChanged();
        }

        void FillBrushChanged()
        {
            _InvalidateScans();
        }

        #endregion // Dependency Properties

        private bool mVisualIsDirty;
        /// <summary>
        /// The diameter of the circle at the last redraw, used as the reference for the scale in
        /// ArrangeOverride; it is 0 before the first redraw.
        /// </summary>
        private double mDiameter;
        private const double mSmallMargin = 1;
        private const double mLargeMargin = 3;
        private double _mMargin;
        private bool _mBackgroundCreated;

    }

}
