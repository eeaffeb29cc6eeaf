/*
 * Draws a square grid of colored cells, one per well point, from a WellPointsVM. Assigning
 * WellPointsVM binds this control's WellPoints property to the view model's WellPoints, and each
 * new value passes through the coerce callback, which invalidates the visual so OnRender runs
 * again. OnRender reads the points and Density straight from WellPointsVM, sizes Density cells per
 * side with optional gaps, and fills each cell in its point's color. SetSplitterLineFlag turns the
 * gaps on or off, and the size handler keeps the control square.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using Point = System.Windows.Point;
// using Res = GALRARIX.PlateControl.Properties.Resources; -- unused alias of resources this part does not have


namespace GALRARIX.PlateControl
{
    /// <summary>
    /// Interaction logic for WellPointsControl.xaml
    /// </summary>
    public partial class WellPointsControl : UserControl
    {
        #region -------------Private Variables------------

        /// <summary>
        /// Whether OnRender leaves a gap between cells; it starts on and changes only through
        /// SetSplitterLineFlag.
        /// </summary>
        bool mPointSplitterVisible = true;

        #endregion

        #region -------------Dependency Properties------------

        /// <summary>
        /// The change callback rebinds WellPoints to the new view model each time this is set, null
        /// included.
        /// </summary>
        public static readonly DependencyProperty WellPointsVMProperty = DependencyProperty.Register("WellPointsVM",
                                                                               typeof (WellPointsVM),
                                                                               typeof (WellPointsControl),
                                                                               new FrameworkPropertyMetadata(null,
                                                                                                             OnViewControllerPropertyChanged));

        /// <summary>
        /// It has a coerce callback but no change callback, so coercion is where a new point list
        /// triggers a repaint.
        /// </summary>
        public static readonly DependencyProperty WellPointsProperty = DependencyProperty.Register("WellPoints",
                                                                               typeof(List<WellPoint>),
                                                                               typeof(WellPointsControl),
                                                                               new FrameworkPropertyMetadata(null, null, OnWellPointsPropertyCoerceValue));

        public WellPointsVM WellPointsVM
        {
            get { return GetValue(WellPointsVMProperty) as WellPointsVM; }
            set { SetValue(WellPointsVMProperty,value); }
        }

        /// <summary>
        /// If the WellPointsVM is assigned then create binding of 'WellPoints' property to this
        /// control's WellPoints DepenedecyProperty.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnViewControllerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //Setup two-w ay bindings.
            Binding binding = new Binding("WellPoints");
            binding.Source = e.NewValue;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            (d as WellPointsControl).SetBinding(WellPointsProperty, binding);
        }

        public List<WellPoint> WellPoints
        {
            get { return GetValue(WellPointsProperty) as List<WellPoint>; }
            set 
            {
                SetValue(WellPointsProperty, value);
            }
        }
         
        /// <summary>
        /// This being the coerce value handler, the well points are accessible. Call the invalidate visual to 
        /// re-draw the points in the control.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="baseValue"></param>
        /// <returns></returns>
        private static object OnWellPointsPropertyCoerceValue(DependencyObject d, object baseValue)
        {
            (d as WellPointsControl).InvalidateVisual();
            // The value is returned unchanged; coercion is used only for its side effect of
            // scheduling a redraw.
            return baseValue;
        }

        #endregion

        #region -------------Public Functions-------------

        /// <summary>
        /// Constructor // WellPointsControl() //
        /// </summary>
        public WellPointsControl()
        {
            InitializeComponent();
        }

        internal void SetSplitterLineFlag(bool showSplitterLines)
        {
            mPointSplitterVisible = showSplitterLines;
            InvalidateVisual();
        }

        #endregion

        #region -------------Event Hanlders-------------
        /// <summary>
        /// This function is used to draw the individual points, each in its own color.
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Returning here also skips the base rendering, so nothing is drawn.
            if (WellPointsVM == null) 
                return;

            // All four edges keep a 4-unit inset, and each gap between cells is 2 units when
            // splitters are shown.
            double newPointMargin = 4;
            double splitterthickness = 2;
            double leftMargin = newPointMargin;
            double rightMargin = ActualWidth - newPointMargin;
            double topMargin = newPointMargin;
            double bottomMargin = ActualHeight - newPointMargin;
            double containerHeight = 0;
            double containerWidth = 0;

            if (mPointSplitterVisible)
            {
                // Density cells share the inset span minus Density - 1 gaps. Example: ActualWidth
                // 100 gives a span of 92, and with Density 4 each cell is (92 - 3 * 2) / 4 = 21.5.
                containerWidth = ((rightMargin) - (leftMargin) - (WellPointsVM.Density - 1) * (splitterthickness)) / WellPointsVM.Density;
                // When the gaps alone exceed the span, cells fall back to an even split with no
                // gaps. Example: a span of 4 with Density 4 gives (4 - 6) / 4 = -0.5, so each cell
                // becomes 1 and splitterthickness drops to 0.
                if (containerWidth < 0)
                {
                    containerWidth = System.Math.Max((rightMargin - leftMargin) / WellPointsVM.Density, containerWidth);
                    splitterthickness = 0;
                }
            }
            else
            {
                containerWidth = ((rightMargin) - (leftMargin)) / WellPointsVM.Density;
            }

            if(mPointSplitterVisible)
            {
                // This runs after the width step, so if that step set splitterthickness to 0, the
                // height and the cell positions below also use no gaps.
                containerHeight = ((bottomMargin) - (topMargin) - (WellPointsVM.Density - 1) * (splitterthickness)) / WellPointsVM.Density;
                if(containerHeight < 0)
                {
                    containerHeight = System.Math.Max((bottomMargin - topMargin) / WellPointsVM.Density, containerHeight);
                    splitterthickness = 0;
                }
            }
            else
            {
                containerHeight = ((bottomMargin) - (topMargin))/WellPointsVM.Density;
            }

            base.OnRender(drawingContext);


            // Points come from the view model here, not from the WellPoints dependency property,
            // which only triggers the redraw.
            for (int i = 0; i < WellPointsVM.WellPoints.Count(); i++)
            {
                WellPoint eachWellpoint = WellPointsVM.WellPoints.ElementAt(i);
                // Freezing the brush lets WPF skip change tracking while drawing it.
                Brush brush = BrushCache.GetSolidColorBrush(eachWellpoint.Color);
                if(brush.CanFreeze)
                    brush.Freeze();
                Pen pen = new Pen(brush, 1);
                if(pen.Brush.CanFreeze)
                    pen.Brush.Freeze();

                // X and Y are cell indexes counted from the top-left. Example: X = 2 with
                // 21.5-wide cells and 2-unit gaps gives col = 4 + 43 + 4 = 51.
                double col = leftMargin + (eachWellpoint.X * containerWidth) + (mPointSplitterVisible ? splitterthickness : 0) * eachWellpoint.X;
                double row = topMargin + (eachWellpoint.Y * containerHeight) + (mPointSplitterVisible ? splitterthickness : 0) * eachWellpoint.Y;

                Rect rect = new Rect(col, row, containerWidth, containerHeight);
                // Zero corner radii give a plain rectangle, filled and outlined 1 unit wide with
                // the same brush.
                drawingContext.DrawRoundedRectangle(pen.Brush, pen, rect, 0, 0);

            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Both sides take the smaller new dimension, so 120 by 80 becomes 80 by 80.
            if (e.NewSize.Height > e.NewSize.Width)
            {
                Height = Width = e.NewSize.Width;
            }
            else
            {
                Height = Width = e.NewSize.Height;
            }
        }
        #endregion
    }
}
