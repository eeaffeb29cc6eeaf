/*
 * Draws a preview of one well, round or square, and the points to be read inside it, scaled so
 * that WellSize units span 90% of the control's height. OnRender derives the well geometry and a
 * pixel spacing from WellSize and PointSpacing, draws the well through DrawWell, then picks a
 * point layout from ScanPattern: a grid from the ScanPoints indices for Fill, or NrOfPoints points
 * along a centre line. Property setters and resizes call InvalidateVisual so the picture is
 * redrawn.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SoftMaxPro.Readers.SettingsModel;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for WellScanSelectionControl.xaml
    /// </summary>
    public partial class WellScanSelectionControl : UserControl
    {
        #region Dependency Properties
        public static readonly DependencyProperty WellSizeProperty =
            DependencyProperty.Register("WellSize", typeof(double), typeof(WellScanSelectionControl),
            new FrameworkPropertyMetadata(6.5, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The metadata supplies a default collection, so ScanPoints is not null unless null is
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty ScanPointsProperty =
            DependencyProperty.Register("ScanPoints", typeof(Collection<WellScanPoint>),
                                        typeof(WellScanSelectionControl),
            new FrameworkPropertyMetadata(new Collection<WellScanPoint>(), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty RectangleShapeProperty =
        DependencyProperty.Register("RectangleShape", typeof(bool), typeof(WellScanSelectionControl),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ScanPatternProperty =
        DependencyProperty.Register("ScanPattern", typeof(WellScanPattern), typeof(WellScanSelectionControl),
        new FrameworkPropertyMetadata(WellScanPattern.Fill, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        public Brush ScanPointBrush { get; set; }
        public Brush WellEdgeBrush { get; set; }
        /// <summary>
        /// Fraction of the control's height given to the well, leaving a 5% margin above and below
        /// it.
        /// </summary>
        private const double WellDrawAreaInPerc = 0.9;
        /// <summary>
        /// Lower bound, in pixels, on a scan point's radius so points stay visible when the well is
        /// drawn small.
        /// </summary>
        private const double MinScanPointsRadius = 1.5;
        /// <summary>
        /// Spacing in well-size units and the point count for line patterns; both are plain fields,
        /// so only their property setters trigger a redraw.
        /// </summary>
        private double _pointSpacing = 1;
        private int _nrOfPoints = 5;

        public WellScanSelectionControl()
        {
            ScanPointBrush = Brushes.PowderBlue;
            WellEdgeBrush = Brushes.Black;
            InitializeComponent();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            var wellCenter = new Point(RenderSize.Width / 2, RenderSize.Height / 2);
            var wellHeight = RenderSize.Height * WellDrawAreaInPerc;
            var wellWidth = RenderSize.Width * WellDrawAreaInPerc;
            // The radius and pixel scale both come from the height, so in a control wider than
            // tall the well stays sized by its height.
            var wellRadius = wellHeight / 2;
            // A size below 0.1 would make the pixel scale huge or divide by zero, so it is reset
            // to the 6.5 default, which also stores 6.5 back in the property.
            if (WellSize < 0.1 ) WellSize = 6.5;    // Default well size
            var wellPixSize = wellHeight / WellSize;

            DrawWell(drawingContext, wellCenter, wellHeight, wellWidth, wellRadius);

            // For a 100x100 control, WellSize 6.5, PointSpacing 1 and 5 points: one unit is 90/6.5
            // ≈ 13.85 pixels, the first point sits at 50 - 2 * 13.85 ≈ 22.3, and the point radius
            // is max(13.85/8, 1.5) ≈ 1.73.
            var pixelSpacing = wellPixSize * _pointSpacing;
            // Half the span centres the row; with 4 points the offset is 1.5 spacings, giving
            // points at -1.5, -0.5, 0.5 and 1.5 spacings from the centre.
            var halfNrOfPointsHeight = (_nrOfPoints - 1)/2.0;
            var xStartPos = wellCenter.X - halfNrOfPointsHeight * pixelSpacing;
            var yStartPos = wellCenter.Y - halfNrOfPointsHeight * pixelSpacing;
            var pointRadius = Math.Max(wellPixSize / 8, MinScanPointsRadius);
            // Caps the point radius at a quarter of the well's diameter.
            pointRadius = pointRadius > wellRadius / 2 ? wellRadius / 2 : pointRadius;  // Limit radius
            switch (ScanPattern)
            {
                case WellScanPattern.HorizontalLine:
                    DrawWellPointsHorizontalLine(drawingContext, pointRadius, pixelSpacing, xStartPos, wellCenter.Y);
                    break;
                case WellScanPattern.VerticalLine:
                    DrawWellPointsVerticalLine(drawingContext, pointRadius, pixelSpacing, wellCenter.X, yStartPos);
                    break;
                default:        // Fill
                    DrawWellPointsFill(drawingContext, pointRadius, pixelSpacing, xStartPos, yStartPos);
                    break;
            }
        }

        private void DrawWell(DrawingContext drawingContext, Point wellCenter, double wellHeight, double wellWidth,
                              double radius)
        {
            // the lines used to show the middle of the well
            drawingContext.DrawLine(new Pen(Brushes.LightGray, 1), new Point(wellCenter.X - radius, wellCenter.Y),
                                    new Point(wellCenter.X + radius, wellCenter.Y));

            drawingContext.DrawLine(new Pen(Brushes.LightGray, 1), new Point(wellCenter.X, wellCenter.Y - radius),
                                    new Point(wellCenter.X, wellCenter.Y + radius));

            // The square uses wellHeight for both sides and starts at centre minus radius, so it
            // covers the same extent as the circle.
            if (RectangleShape)
                drawingContext.DrawRectangle(null, new Pen(WellEdgeBrush, 5),
                            new Rect(wellCenter.X - radius, wellCenter.Y - radius, wellHeight, wellHeight));
            else
                drawingContext.DrawEllipse(null, new Pen(WellEdgeBrush, 5), wellCenter, radius, radius); // well size
        }

        /// <summary>
        /// Places each scan point XIndex and YIndex spacings from the top-left start, so indices 0
        /// to NrOfPoints - 1 form a grid centred on the well.
        /// </summary>
        private void DrawWellPointsFill(DrawingContext drawingContext, double radius, double pixelSpacing,
                                                double xStartPos, double yStartPos)
        {
            // Draws no points when ScanPoints has been set to null.
            if (ScanPoints == null) return;
            foreach (var curScanPoint in ScanPoints)
            {
                drawingContext.DrawEllipse(ScanPointBrush, null, new Point(xStartPos + curScanPoint.XIndex*pixelSpacing,
                                                                           yStartPos + curScanPoint.YIndex*pixelSpacing),
                                           radius, radius);
            }
        }

        private void DrawWellPointsVerticalLine(DrawingContext drawingContext, double radius, double pixelSpacing,
                                                double xStartPos, double yStartPos)
        {
            // Line patterns ignore ScanPoints and draw NrOfPoints points down the vertical centre
            // line.
            for (var iPoint = 0; iPoint < _nrOfPoints; iPoint++)
                drawingContext.DrawEllipse(ScanPointBrush, null, new Point(xStartPos, yStartPos + iPoint * pixelSpacing),
                                           radius, radius);
        }

        private void DrawWellPointsHorizontalLine(DrawingContext drawingContext, double radius, double pixelSpacing,
                                                  double xStartPos, double yStartPos)
        {
            for (var iPoint = 0; iPoint < _nrOfPoints; iPoint++)
            {
                drawingContext.DrawEllipse(ScanPointBrush, null, new Point(xStartPos + iPoint * pixelSpacing, yStartPos),
                                           radius, radius);
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Drawing depends on RenderSize, so a resize must trigger a new OnRender.
            InvalidateVisual();
        }

        /// <summary>
        /// Bindings and direct SetValue calls bypass these setters, and the AffectsRender metadata
        /// then causes the redraw instead.
        /// </summary>
        public double WellSize
        {
            get
            {
                return (double)GetValue(WellSizeProperty);
            }
            set
            {
                SetValue(WellSizeProperty, value);
                InvalidateVisual();
            }
        }

        public Collection<WellScanPoint> ScanPoints
        {
            get
            {
                return (Collection<WellScanPoint>)GetValue(ScanPointsProperty);
            }
            set
            {
                SetValue(ScanPointsProperty, value);
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Not a dependency property, so it cannot be a binding target; a value below 1 draws no
        /// line points.
        /// </summary>
        public int NrOfPoints
        {
            get
            {
                return _nrOfPoints;
            }
            set
            {
                _nrOfPoints = value;
                InvalidateVisual();
            }
        }

        public double PointSpacing
        {
            get
            {
                return _pointSpacing;
            }
            set
            {
                _pointSpacing = value;
                InvalidateVisual();
            }
        }

        public bool RectangleShape
        {
            get { return (bool)GetValue(RectangleShapeProperty); }
            set
            {
                SetValue(RectangleShapeProperty, value);
                InvalidateVisual();
            }
        }

        public WellScanPattern ScanPattern
        {
            get { return (WellScanPattern)GetValue(ScanPatternProperty); }
            set
            {
                SetValue(ScanPatternProperty, value);
                InvalidateVisual();
            }
        }
    }
}
