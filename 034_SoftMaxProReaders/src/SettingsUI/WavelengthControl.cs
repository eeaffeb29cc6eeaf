/*
 * Turns a WPF text box into a wavelength entry field with a two-color swatch inside its right
 * edge, a units caption to its right and an optional label to its left. The value arrives as typed
 * text or as the DataContext; both paths parse it, ask WavelengthToColorConverter for two colors,
 * store them in the brush fields and redraw the swatch. The captions and swatch are DrawingVisual
 * children exposed through the VisualChildrenCount and GetVisualChild overrides, and are first
 * drawn on Loaded, once the control has a size.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsUI
{
    public class WavelengthControl : TextBox, IDisposable
    {
        /// <summary>
        /// Label and UnitsLabel default to null and LabelGap to 0; the constructor gives LabelGap
        /// and UnitsLabel their working values.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(nameof(Label),
            typeof(string), typeof(WavelengthControl));

        public static readonly DependencyProperty UnitsLabelProperty = DependencyProperty.Register(nameof(UnitsLabel),
            typeof(string), typeof(WavelengthControl));

        public static readonly DependencyProperty LabelGapProperty = DependencyProperty.Register(nameof(LabelGap),
            typeof(int), typeof(WavelengthControl));

        public static readonly DependencyProperty IsUnitVisibleProperty = DependencyProperty.Register(
            nameof(IsUnitVisible), typeof(bool), typeof(WavelengthControl), new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty IsSwatchVisibleProperty = DependencyProperty.Register(
            nameof(IsSwatchVisible), typeof(bool), typeof(WavelengthControl), new FrameworkPropertyMetadata(true));

        private DrawingVisual mVisualSwatchLeft;
        private DrawingVisual mVisualSwatchRight;
        private DrawingVisual mVisualUnits;
        private DrawingVisual mVisualLabel;

        /// <summary>
        /// Filled by SetColorForWavelength, or set transparent for a non-numeric DataContext, and
        /// then read by SetSwatchVisual.
        /// </summary>
        private SolidColorBrush mSwatchBrushLeft;
        private SolidColorBrush mSwatchBrushRight;

        private bool disposed;

        public WavelengthControl()
        {
            HorizontalContentAlignment = HorizontalAlignment.Left;
            MaxLength = 5;
            VerticalContentAlignment = VerticalAlignment.Center;
            // In the designer no handler is attached, so text there never triggers parsing or a
            // color lookup.
            if (!DesignerProperties.GetIsInDesignMode(this)) TextChanged += OnTextChanged;
            
            // LabelGap is the spacing unit for all drawing: captions sit 2 × LabelGap outside the
            // box and the swatch is inset by LabelGap.
            LabelGap = 4;
            UnitsLabel = SoftMaxPro.ReadersCommon.Properties.Resources.NmString;
            Loaded += TextBox_Loaded;
            DataContextChanged += WavelengthControl_DataContextChanged;
        }

        /// <summary>
        /// Treats the DataContext itself as the wavelength: 488 becomes Text "488" written with the
        /// invariant culture, plus a matching swatch. A value that doesn't parse gives a
        /// transparent swatch, and null changes nothing.
        /// </summary>
        private void WavelengthControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;
            if (double.TryParse(e.NewValue.ToString(), out var wavelength))
            {
                Text = wavelength.ToString(CultureInfo.InvariantCulture);
                SetColorForWavelength(wavelength);
            }
            else
            {
                mSwatchBrushLeft = new SolidColorBrush(Colors.Transparent);
                mSwatchBrushRight = new SolidColorBrush(Colors.Transparent);
                SetSwatchVisual();
            }
        }

        /// <summary>
        /// Draws at a negative x so the label lands left of the box: a 40-wide label with LabelGap
        /// 4 starts at x = -48, a third of the viewport height down.
        /// </summary>
        private void SetLabelVisual()
        {
            if (Label == null) return;

            mVisualLabel = new DrawingVisual();
            using (var drawingContext = mVisualLabel.RenderOpen())
            {
                var text = new FormattedText(Label, CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight, new Typeface(FontFamily.ToString()), FontSize, Brushes.Black);

                drawingContext.DrawText(text,
                    new Point(-text.Width - LabelGap * 2, ViewportHeight / 3));
            }

            AddVisualChild(mVisualLabel);
            AddLogicalChild(mVisualLabel);
        }

        /// <summary>
        /// Skipped while ActualWidth is still zero, because the text is placed at ActualWidth + 2 ×
        /// LabelGap, past the right edge.
        /// </summary>
        private void SetUnitsVisual()
        {
            if (ActualWidth == 0) return;
            if (!IsUnitVisible) return;

            mVisualUnits = new DrawingVisual();
            using (var drawingContext = mVisualUnits.RenderOpen())
            {
                var text = new FormattedText(UnitsLabel, CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight, new Typeface(FontFamily.ToString()), FontSize, Brushes.Black);

                drawingContext.DrawText(text, new Point(ActualWidth + LabelGap * 2, ViewportHeight / 3));
            }

            AddVisualChild(mVisualUnits);
            AddLogicalChild(mVisualUnits);
        }

        /// <summary>
        /// Old swatches are removed before the zero-height check, so a call at zero height still
        /// clears the previous pair. With ActualWidth 60, ActualHeight 24 and LabelGap 4, the
        /// swatch is 16 high, the left half spans x 40 to 48 and the right half 48 to 56, from y 4
        /// to 20.
        /// </summary>
        private void SetSwatchVisual()
        {
            if (!IsSwatchVisible) return;
            RemoveVisualAndLogicalChild(mVisualSwatchLeft);
            RemoveVisualAndLogicalChild(mVisualSwatchRight);

            if (ActualHeight == 0) return;

            var xPosition = ActualWidth - GetSwatchHeight() - LabelGap;
            mVisualSwatchLeft = new DrawingVisual();
            DrawSwatch(mVisualSwatchLeft, mSwatchBrushLeft, xPosition);

            var halfWidthOfSquare = GetSwatchHeight() / 2;
            var xPositionRight = xPosition + halfWidthOfSquare;
            mVisualSwatchRight = new DrawingVisual();
            DrawSwatch(mVisualSwatchRight, mSwatchBrushRight, xPositionRight);

            AddVisualAndLogicalChild(mVisualSwatchLeft);
            AddVisualAndLogicalChild(mVisualSwatchRight);
        }

        private double GetSwatchHeight()
        {
            return ActualHeight - 2 * LabelGap;
        }

        private void AddVisualAndLogicalChild(DrawingVisual visualSwatch)
        {
            AddVisualChild(visualSwatch);
            AddLogicalChild(visualSwatch);
        }

        private void RemoveVisualAndLogicalChild(DrawingVisual visualSwatch)
        {
            if (visualSwatch == null) return;
            RemoveLogicalChild(visualSwatch);
            RemoveVisualChild(visualSwatch);
        }

        /// <summary>
        /// Each half is height/2 wide, so the two halves together form a square; the outline uses
        /// the fill brush so no separate border color shows.
        /// </summary>
        private void DrawSwatch(DrawingVisual visualSwatch, SolidColorBrush brush, double xPosition)
        {
            using (var drawingContext = visualSwatch.RenderOpen())
            {
                var height = GetSwatchHeight();
                var yPosition = LabelGap;
                var rect = new Rect(xPosition, yPosition, height / 2, height);
                drawingContext.DrawRectangle(brush, new Pen(brush, 1), rect);
            }
        }

        /// <summary>
        /// Always claims four extra children, one per drawn visual, whether or not each one has
        /// been created yet.
        /// </summary>
        protected override int VisualChildrenCount => base.VisualChildrenCount + 4;

        /// <summary>
        /// Indices past the base children map in order to the left swatch, the right swatch, the
        /// units and then the label; any higher index also returns the label.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (index < base.VisualChildrenCount) return base.GetVisualChild(index);
            if (index == base.VisualChildrenCount) return mVisualSwatchLeft;
            if (index == base.VisualChildrenCount + 1) return mVisualSwatchRight;
            if (index == base.VisualChildrenCount + 2) return mVisualUnits;
            return mVisualLabel;
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            SetSwatchVisual();
            SetUnitsVisual();
            SetLabelVisual();
        }

        #region CustomTextBoxControlDependencyProperties

        public bool IsSwatchVisible
        {
            get { return (bool) GetValue(IsSwatchVisibleProperty); }
            set { SetValue(IsSwatchVisibleProperty, value); }
        }


        public bool IsUnitVisible
        {
            get { return (bool) GetValue(IsUnitVisibleProperty); }
            set { SetValue(IsUnitVisibleProperty, value); }
        }


        public string Label
        {
            get { return (string) GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public int LabelGap
        {
            get { return (int) GetValue(LabelGapProperty); }
            set { SetValue(LabelGapProperty, value); }
        }

        public string UnitsLabel
        {
            get { return (string) GetValue(UnitsLabelProperty); }
            set { SetValue(UnitsLabelProperty, value); }
        }

        #endregion

        /// <summary>
        /// Skips while binding validation reports an error. The text is upper-cased and every F
        /// removed before parsing with the current culture, so "f485" parses as 485; text that
        /// doesn't parse leaves the swatch unchanged.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (Validation.GetHasError(this)) return;
            if (double.TryParse(Text.ToUpper(CultureInfo.CurrentCulture).Replace("F", ""),
                NumberStyles.Float, CultureInfo.CurrentCulture, out var wavelength))
                SetColorForWavelength(wavelength);
        }

        /// <summary>
        /// The converter's first color fills the left half and its second color the right half.
        /// </summary>
        private void SetColorForWavelength(double wavelength)
        {
            var twoColors = WavelengthToColorConverter.GetTwoColorsForWavelength(wavelength);
            mSwatchBrushLeft = new SolidColorBrush(twoColors[0]);
            mSwatchBrushRight = new SolidColorBrush(twoColors[1]);
            SetSwatchVisual();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Handlers are detached only on the first call with disposing true; the flag is set either
        /// way.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
                if (disposing)
                    UnsubscribeEvents();
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            TextChanged -= OnTextChanged;
            Loaded -= TextBox_Loaded;
        }
    }
}
