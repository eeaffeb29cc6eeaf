/*
 * Base for plate row and column headers. It holds the layout inputs as dependency properties, and
 * on each render asks the derived class for one rectangle ("bucket") per visible cell, then draws
 * a centred label in each. The first bucket is treated as the margin before the first cell and
 * gets no label; the rest are labelled from FirstCellIndex upward through GetLabelCore. Hit
 * testing reuses the buckets from the last render, so it finds nothing until the control has
 * rendered at a nonzero size. Each property change calls a virtual hook with the old and new
 * values and redraws.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace GALRARIX.PlateControl
{
    /// <summary>
    /// This control is intended for use in a DiscreteVirtualizingGrid to provide headers for rows and columns.
    /// </summary>
    public abstract class PlateHeader : FrameworkElement, IPlateControlHitTest
    {
        /// <summary>
        /// Number of cells in this dimension. The derived headers draw the smaller of Length and
        /// VisibleCells.
        /// </summary>
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(int),
            typeof(PlateHeader), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender, OnLengthChanged));

        public static readonly DependencyProperty FirstCellIndexProperty = DependencyProperty.Register("FirstCellIndex", typeof(int),
            typeof(PlateHeader), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender, OnFirstCellIndexChanged));

        /// <summary>
        /// How many cells share the space after the margin. It sets the cell size even when Length
        /// is smaller.
        /// </summary>
        public static readonly DependencyProperty VisibleCellsProperty = DependencyProperty.Register("VisibleCells",
            typeof(int), typeof(PlateHeader), new FrameworkPropertyMetadata(0,
                FrameworkPropertyMetadataOptions.AffectsRender, OnVisibleCellsChanged));

        public static readonly DependencyProperty FirstCellMarginProperty = DependencyProperty.Register("FirstCellMargin",
            typeof(double), typeof(PlateHeader), new FrameworkPropertyMetadata(0.0,
                FrameworkPropertyMetadataOptions.AffectsRender, OnFirstCellMarginChanged));

        public static readonly DependencyProperty HeaderFontSizeProperty = DependencyProperty.Register("HeaderFontSize",
            typeof(double), typeof(PlateHeader), new FrameworkPropertyMetadata(8.35,
                FrameworkPropertyMetadataOptions.AffectsRender, OnHeaderFontSizeChanged));

        /// <summary>
        /// When true, only cells at even absolute indexes get a label, such as 0, 2 and 4.
        /// </summary>
        public static readonly DependencyProperty DisplayAlternateLabelsProperty = DependencyProperty.Register("DisplayAlternateLabels", typeof(bool), 
            typeof(PlateHeader), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, DisplayAlternateLabelsChanged));

        /// <summary>
        /// Set by RecalcBuckets during each render and read by DoHitTestCore. It is null until the
        /// control renders at a nonzero size.
        /// </summary>
        private IEnumerable<Rect> mBuckets;

        public int Length
        {
            get { return (int)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        private static void OnLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PlateHeader ctrl = d as PlateHeader;
            int oldLength = (int)e.OldValue;
            int newLength = ctrl.Length;
            ctrl.OnLengthChanged(oldLength, newLength);
        }

        /// <summary>
        /// Hook for derived headers; like the other change hooks here, it does nothing in this
        /// class.
        /// </summary>
        protected virtual void OnLengthChanged(int oldLength, int newLength) { }

        public int FirstCellIndex
        {
            get { return (int)GetValue(FirstCellIndexProperty); }
            set { SetValue(FirstCellIndexProperty, value); }
        }

        private static void OnFirstCellIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PlateHeader ctrl = d as PlateHeader;
            int oldFirstCellIndex = (int)e.OldValue;
            int newFirstCellIndex = ctrl.FirstCellIndex;
            ctrl.OnFirstCellIndexChanged(oldFirstCellIndex, newFirstCellIndex);
        }

        protected virtual void OnFirstCellIndexChanged(int oldFirstCellIndex, int newFirstCellIndex) { }

        public int VisibleCells
        {
            get { return (int)GetValue(VisibleCellsProperty); }
            set { SetValue(VisibleCellsProperty, value); }
        }

        private static void OnVisibleCellsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PlateHeader ctrl = d as PlateHeader;
            int oldVisibleCells = (int)e.OldValue;
            int newVisibleCells = ctrl.VisibleCells;
            ctrl.OnVisibleCellsChanged(oldVisibleCells, newVisibleCells);
        }

        protected virtual void OnVisibleCellsChanged(int oldVisibleCells, int newVisibleCells) { }

        public double FirstCellMargin
        {
            get { return (double)GetValue(FirstCellMarginProperty); }
            set { SetValue(FirstCellMarginProperty, value); }
        }

        private static void OnFirstCellMarginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PlateHeader ctrl = d as PlateHeader;
            double oldFirstCellMargin = (double)e.OldValue;
            double newFirstCellMargin = ctrl.FirstCellMargin;
            ctrl.OnFirstCellMarginChanged(oldFirstCellMargin, newFirstCellMargin);
        }

        protected virtual void OnFirstCellMarginChanged(double oldFirstCellMargin, double newFirstCellMargin) { }

        public double HeaderFontSize
        {
            get { return (double)GetValue(HeaderFontSizeProperty); }
            set { SetValue(HeaderFontSizeProperty, value); }
        }

        private static void OnHeaderFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PlateHeader ctrl = d as PlateHeader;
            double oldFontSize = (double)e.OldValue;
            double newFontSize = ctrl.HeaderFontSize;
            ctrl.OnHeaderFontSizeChanged(oldFontSize, newFontSize);
        }

        protected virtual void OnHeaderFontSizeChanged(double oldFontSize, double newFontSize) { }

        public bool DisplayAlternateLabels
        {
            get { return (bool)GetValue(DisplayAlternateLabelsProperty); }
            set { SetValue(DisplayAlternateLabelsProperty, value); }
        }

        private static void DisplayAlternateLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PlateHeader ctrl = d as PlateHeader;
            bool oldDisplayAlternateLabels = (bool)e.OldValue;
            bool newDisplayAlternateLabels = ctrl.DisplayAlternateLabels;
            ctrl.DisplayAlternateLabelsChanged(oldDisplayAlternateLabels, newDisplayAlternateLabels);
        }

        protected virtual void DisplayAlternateLabelsChanged(bool oldDisplayAlternateLabels, bool newDisplayAlternateLabels) { }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Buckets are recomputed on every render, so they follow the current size, margin and
            // cell counts.
            RecalcBuckets();
            if (mBuckets != null)
            {
                // Uses the first typeface of the inherited font family.
                Typeface typeface = TextElement.GetFontFamily(this).GetTypefaces().FirstOrDefault();
                double fontSize = HeaderFontSize;
                Brush foreground = TextElement.GetForeground(this);
                Point point = new Point();
                int index = FirstCellIndex;
                // Skip(1) leaves out the margin bucket, so the first labelled bucket shows the
                // label for FirstCellIndex.
                foreach (Rect bucket in mBuckets.Skip(1))
                {
                    FormattedText formattedText = new FormattedText(GetLabelCore(index), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                        typeface, fontSize, foreground);

                    // Centres the text in the bucket. A bucket at X 20 with width 30 and text
                    // width 10 places the text at X 30; the vertical position is centred the same
                    // way.
                    point.X = bucket.X + (bucket.Width - formattedText.Width)/2.0;
                    point.Y = bucket.Y + (bucket.Height - formattedText.Height)/2.0;
                    if (DisplayAlternateLabels)
                    {
                        // The test uses the absolute index. With FirstCellIndex 1, the first
                        // visible cell is unlabelled and the second is labelled.
                        if (index % 2 == 0)
                        {
                            drawingContext.DrawText(formattedText, point);
                        }
                    }
                    else
                    {
                        drawingContext.DrawText(formattedText, point);
                    }
                    // The index advances whether or not the label was drawn, which keeps each
                    // label tied to its cell.
                    index++;
                }
            }
        }

        private void RecalcBuckets()
        {
            // A collapsed or not yet sized control gets no buckets, so nothing is drawn and hit
            // tests return -1.
            if (ActualWidth < double.Epsilon || ActualHeight < double.Epsilon)
            {
                mBuckets = null;
                return;
            }
            mBuckets = RecalculateBucketsCore();
        }

        protected abstract IEnumerable<Rect> RecalculateBucketsCore();

        protected abstract string GetLabelCore(int index);

        /// <summary>
        /// Returns FirstCellIndex plus the position of the first bucket containing the point. The
        /// margin bucket therefore yields FirstCellIndex itself, and each real cell yields one more
        /// than its index; -1 means no bucket matched or no render has happened yet. Rect.Contains
        /// includes edges, so a point on a shared border belongs to the earlier bucket.
        /// </summary>
        protected int DoHitTestCore(Point point)
        {
            if (mBuckets == null)
            {
                return -1;
            }

            int firstIndex = FirstCellIndex;
            foreach (Rect bucket in mBuckets)
            {
                if (bucket.Contains(point))
                {
                    return firstIndex;
                }
                firstIndex++;
            }

            return -1;
        }

        public abstract PlateControlHitTestResult DoHitTest(Point point);
    }
}
