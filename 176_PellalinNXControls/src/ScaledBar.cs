/*
 * A border that draws a bar inside itself whose width is Value's share of MaximumValue. The
 * constructor creates an inner left-aligned border as its child and copies the bar brushes to it;
 * later brush changes reach it through a shared callback. On each arrange pass the inner bar is
 * resized from the two values, which must each be a boxed int or double, otherwise the bar
 * collapses to zero size. Measuring claims all finite space offered.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace Pellalin.NX.Controls
{
    internal class ScaledBar : Border
    {
        /// <summary>
        /// Typed as object so either a boxed int or a boxed double can be bound; any other type, or
        /// null, hides the bar. A change re-runs the arrange pass.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value",
                                        typeof(object),
                                        typeof(ScaledBar),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange));


        /// <summary>
        /// Same type rules as Value; a change re-runs the arrange pass, where the bar width is
        /// recomputed.
        /// </summary>
        public static readonly DependencyProperty MaximumValueProperty =
            DependencyProperty.Register("MaximumValue",
                                        typeof(object),
                                        typeof(ScaledBar),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Copied onto the inner bar only during arrange, and only when both values are numeric.
        /// </summary>
        public static readonly DependencyProperty ValueBarBorderThicknessProperty =
            DependencyProperty.Register("ValueBarBorderThickness",
                                        typeof(Thickness),
                                        typeof(ScaledBar),
                                        new FrameworkPropertyMetadata(new Thickness(), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ValueBarBorderBrushProperty =
            DependencyProperty.Register("ValueBarBorderBrush",
                                        typeof(Brush),
                                        typeof(ScaledBar),
                                        new FrameworkPropertyMetadata(Brushes.Black,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender,
                                                                      _ColorChanged));
        public static readonly DependencyProperty ValueBarFillBrushProperty =
            DependencyProperty.Register("ValueBarFillBrush",
                                        typeof(Brush),
                                        typeof(ScaledBar),
                                        new FrameworkPropertyMetadata(Brushes.Black,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender,
                                                                      _ColorChanged));

        /// <summary>
        /// The inner border sized in ArrangeOverride; being left-aligned, a bar narrower than the
        /// control starts at its left edge.
        /// </summary>
        private readonly Border _valueBar;

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public object MaximumValue
        {
            get { return GetValue(MaximumValueProperty); }
            set { SetValue(MaximumValueProperty, value); }
        }

        public Thickness ValueBarBorderThickness
        {
            get { return (Thickness) GetValue(ValueBarBorderThicknessProperty); }
            set { SetValue(ValueBarBorderThicknessProperty, value); }
        }


        public Brush ValueBarBorderBrush
        {
            get { return (Brush) GetValue(ValueBarBorderBrushProperty); }
            set { SetValue(ValueBarBorderBrushProperty, value); }
        }

        public Brush ValueBarFillBrush
        {
            get { return (Brush) GetValue(ValueBarFillBrushProperty); }
            set { SetValue(ValueBarFillBrushProperty, value); }
        }

        public ScaledBar()
        {
            _valueBar = new Border
            {
                HorizontalAlignment = HorizontalAlignment.Left
            };

            // Seeds the bar with the default brushes, since the change callback does not run for
            // default values.
            _UpdateValueBarColors();

            Child = _valueBar;
        }

        /// <summary>
        /// Shared by both brush properties: any change copies both current brushes onto the inner
        /// bar.
        /// </summary>
        private static void _ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scaledBar = d as ScaledBar;

            if (scaledBar != null)
            {
                scaledBar._UpdateValueBarColors();
            }
        }

        private void _UpdateValueBarColors()
        {
            _valueBar.BorderBrush = ValueBarBorderBrush;
            _valueBar.Background = ValueBarFillBrush;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var result = base.ArrangeOverride(finalSize);

            // A boxed float, long or decimal fails these type checks and hides the bar just like a
            // non-number.
            if (Value is int || Value is double)
            {
                if (MaximumValue is int || MaximumValue is double)
                {
                    double max = Convert.ToDouble(MaximumValue, CultureInfo.InvariantCulture);
                    // The magnitude is used, so a maximum of -50 acts as 50.
                    max = Math.Max(0.0, Math.Abs(max));

                    double val = Convert.ToDouble(Value, CultureInfo.InvariantCulture);
                    // The value's magnitude is clamped to the range 0 to max: with max 50, a value
                    // of -20 gives 20 and 80 gives 50.
                    val = Math.Max(0.0, Math.Min(Math.Abs(val), max));

                    // A zero maximum gives a fraction of zero instead of dividing by zero.
                    double fraction = max.Equals(0.0) ? 0.0 : val/max;

                    // Example: width 200, value 25, max 100 gives fraction 0.25 and width 50; a
                    // zero fraction still gets a 3-pixel minimum before the outer border is
                    // subtracted.
                    double valueBarWidth = Math.Max(3.0, (finalSize.Width*fraction));
                    // The outer border thickness is subtracted so the bar fits inside it; a thick
                    // border clamps the result to zero.
                    _valueBar.Width = Math.Max(0.0, valueBarWidth - BorderThickness.Left - BorderThickness.Right);
                    // The bar fills the height left inside the outer border, never going below
                    // zero.
                    _valueBar.Height = Math.Max(0.0, finalSize.Height - BorderThickness.Top - BorderThickness.Bottom);
                    _valueBar.BorderThickness = ValueBarBorderThickness;
                }
                else
                {
                    // A non-numeric or null maximum leaves no visible bar.
                    _valueBar.Width = 0.0;
                    _valueBar.Height = 0.0;
                }
            }
            else
            {
                // A non-numeric or null value likewise collapses the bar to zero size.
                _valueBar.Width = 0.0;
                _valueBar.Height = 0.0;
            }


            return result;
        }

        /// <summary>
        /// Claims the whole offered size, so the bar fills whatever space the layout gives it;
        /// an unbounded dimension is claimed as zero.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            return new Size(double.IsInfinity(constraint.Width) ? 0.0 : constraint.Width,
                            double.IsInfinity(constraint.Height) ? 0.0 : constraint.Height);
        }
    }
}
