/*
 * Provides a text box for entering a wavelength. It draws a label to its left, a units label to
 * its right and two colour swatches inside its right edge, as extra visual children. Once the
 * control loads, all three are drawn. Each parsed change to the text or the data context recolours
 * the swatches through WavelengthToColorConverter and redraws them.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GALRARIX.Utilities;

namespace SoftMaxPro.ReadersEmaxPlusGui
{
	public class WavelengthControl : TextBox, IDisposable
	{
		bool mDisposed;

		/// <summary>
		/// Left and right swatch fills, taken from the two colours the converter returns for the
		/// current wavelength.
		/// </summary>
		SolidColorBrush mSwatchBrushLeft;
		SolidColorBrush mSwatchBrushRight;
		DrawingVisual mVisualLabel;
		DrawingVisual mVisualSwatchLeft;
		DrawingVisual mVisualSwatchRight;

		DrawingVisual mVisualUnits;

		/// <summary>
		/// Repeated calls are harmless because mDisposed guards the unsubscribing.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		public static readonly DependencyProperty LabelProperty =
			DependencyProperty.Register("Label", typeof (string), typeof (WavelengthControl));

		public static readonly DependencyProperty UnitsLabelProperty =
			DependencyProperty.Register("UnitsLabel", typeof (string), typeof (WavelengthControl));

		public static readonly DependencyProperty LabelGapProperty =
			DependencyProperty.Register("LabelGap", typeof (int), typeof (WavelengthControl));

		public static readonly DependencyProperty IsUnitVisibleProperty =
			DependencyProperty.Register("IsUnitVisible", typeof (bool), typeof (WavelengthControl), new FrameworkPropertyMetadata(true));

		public static readonly DependencyProperty IsSwatchVisibleProperty =
			DependencyProperty.Register("IsSwatchVisible", typeof (bool), typeof (WavelengthControl), new FrameworkPropertyMetadata(true));

		void Dispose( bool disposing )
		{
			if (!mDisposed)
			{
				if (disposing)
				{
					UnsubscribeEvents();
				}
			}

			mDisposed = true;
		}

		void UnsubscribeEvents()
		{
			TextChanged -= OnTextChanged;

			Loaded -= TextBoxLoaded;
		}

		public WavelengthControl()
		{
			HorizontalContentAlignment = HorizontalAlignment.Left;
			// Entries are capped at five characters.
			MaxLength = 5;
			VerticalContentAlignment = VerticalAlignment.Center;
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				// Text is parsed only at run time; in the designer, typing never recolours the
				// swatches.
				TextChanged += OnTextChanged;
			}
			LabelGap = 4;
			UnitsLabel = Properties.Resources.NmString;

			Loaded += TextBoxLoaded;
            DataContextChanged += WavelengthControlDataContextChanged;

        }

	    /// <summary>
	    /// Four slots are added after the text box's own children, in the order GetVisualChild
	    /// serves them: left swatch, right swatch, units, label.
	    /// </summary>
	    protected override int VisualChildrenCount
	    {
	        get { return base.VisualChildrenCount + 4; }
	    }

        public bool IsSwatchVisible
		{
			get { return (bool)GetValue( IsSwatchVisibleProperty ); }
			set { SetValue( IsSwatchVisibleProperty, value ); }
		}

		public bool IsUnitVisible
		{
			get { return (bool)GetValue( IsUnitVisibleProperty ); }
			set { SetValue( IsUnitVisibleProperty, value ); }
		}

		public string Label
		{
			get { return (string)GetValue( LabelProperty ); }
			set { SetValue( LabelProperty, value ); }
		}

		public int LabelGap
		{
			get { return (int)GetValue( LabelGapProperty ); }
			set { SetValue( LabelGapProperty, value ); }
		}

		public string UnitsLabel
		{
			get { return (string)GetValue( UnitsLabelProperty ); }
			set { SetValue( UnitsLabelProperty, value ); }
		}

        /// <summary>
        /// When the data context is a number, it becomes the text in invariant form and sets the
        /// colours; any other non-null context turns both swatches transparent, and a null context
        /// leaves everything unchanged.
        /// </summary>
        void WavelengthControlDataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            if(e.NewValue != null)
            {
                if(double.TryParse(e.NewValue.ToString(), out double wavelength))
                {
                    this.Text = wavelength.ToString(CultureInfo.InvariantCulture);
                    SetColorForWavelength( wavelength );
                    return;
                }

                mSwatchBrushLeft = new SolidColorBrush(Colors.Transparent);
                mSwatchBrushRight = new SolidColorBrush(Colors.Transparent);
                SetSwatchVisual();
            }
        }

        /// <summary>
        /// The label sits outside the box on the left: its x is minus its width minus 2×LabelGap,
        /// so with a gap of 4 it ends 8 units before the edge.
        /// </summary>
        void SetLabelVisual()
		{
			if( Label == null )
			{
				return;
			}
			mVisualLabel = new DrawingVisual();

			using( var drawingContext = mVisualLabel.RenderOpen() )
			{
				var formattedText = new FormattedText( Label, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
					new Typeface( FontFamily.ToString() ), FontSize, Brushes.Black );

				drawingContext.DrawText( formattedText,
					new Point( -formattedText.Width - ( LabelGap * 2 ), ViewportHeight / 3 ) );
			}
			AddVisualChild( mVisualLabel );
			AddLogicalChild( mVisualLabel );
		}
		
		void SetUnitsVisual()
		{
			// Before layout, ActualHeight is zero and there is nothing to place the units against,
			// so nothing is drawn.
			if (float.Epsilon >= Math.Abs(ActualHeight)) { return; }

			if (!IsUnitVisible) { return; }

			mVisualUnits = new DrawingVisual();

			using (var drawingContext = mVisualUnits.RenderOpen())
			{
				var formattedText = new FormattedText(UnitsLabel, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
					new Typeface(FontFamily.ToString()), FontSize, Brushes.Black);				

				// The units start 2×LabelGap past the right edge, for example at x 108 when
				// ActualWidth is 100 and the gap is 4.
				drawingContext.DrawText(formattedText,
					new Point(ActualWidth + (LabelGap * 2), ViewportHeight / 3));
			}
			AddVisualChild(mVisualUnits);
			AddLogicalChild(mVisualUnits);
		}

		void SetSwatchVisual()
		{
			if (!IsSwatchVisible)
				return;
			
			// The old swatches are removed first so repeated redraws do not pile up children; at
			// zero height the control is left with no swatches.
			RemoveVisualAndLogicalChild(mVisualSwatchLeft);
			RemoveVisualAndLogicalChild(mVisualSwatchRight);

			if ( float.Epsilon >= Math.Abs( ActualHeight ) ) { return; }
			
			// Example: with ActualWidth 100, ActualHeight 24 and gap 4, the swatch height is 16
			// and each swatch is 8 wide. The left swatch starts at 80 and the right one at 88, so
			// they end at 96, one gap inside the edge.
			var rightCorner = ActualWidth - GetSwatchHeight() - LabelGap;
			
			mVisualSwatchLeft = new DrawingVisual();
			DrawSwatch(mVisualSwatchLeft, mSwatchBrushLeft, rightCorner);

			var rightCornerRightSwatch = rightCorner + (GetSwatchHeight() / 2d);
			
			mVisualSwatchRight = new DrawingVisual();
			DrawSwatch(mVisualSwatchRight, mSwatchBrushRight, rightCornerRightSwatch);

			AddVisualAndLogicalChild(mVisualSwatchLeft);
			AddVisualAndLogicalChild(mVisualSwatchRight);
		}

		double GetSwatchHeight()
		{
			// The swatch height leaves one LabelGap of margin above and one below.
			return ActualHeight - (2 * LabelGap);
		}

		void AddVisualAndLogicalChild( DrawingVisual visualSwatch )
		{
			AddVisualChild( visualSwatch );
			AddLogicalChild( visualSwatch );
		}

		void RemoveVisualAndLogicalChild( DrawingVisual visualSwatch )
		{
			if( visualSwatch == null )
			{
				return;
			}

			RemoveLogicalChild( visualSwatch );
			RemoveVisualChild( visualSwatch );
		}

		void DrawSwatch( DrawingVisual visualSwatch, SolidColorBrush brush, double xPosition )
		{
			using( var drawingContext = visualSwatch.RenderOpen() )
			{
				var halfSwatchHeight = GetSwatchHeight() / 2;
				var swatchWidth = halfSwatchHeight;
				var swatchTopLeftYPosition = LabelGap;
				// Each swatch is half as wide as it is tall and starts LabelGap from the top.
				var swatchRect = new Rect( xPosition, swatchTopLeftYPosition, swatchWidth, GetSwatchHeight () );


				drawingContext.DrawRectangle( brush, new Pen( brush, 1 ), swatchRect );
			}
		}

		/// <summary>
		/// Indexes beyond the base children map to the extra visuals in a fixed order, and every
		/// index past units returns the label.
		/// </summary>
		protected override Visual GetVisualChild( int index )
		{
			if( index < base.VisualChildrenCount )
			{
				return base.GetVisualChild( index );
			}

		    if (index == base.VisualChildrenCount)
		        return mVisualSwatchLeft;
		    if (index == base.VisualChildrenCount + 1)
		        return mVisualSwatchRight;
		    if (index == base.VisualChildrenCount + 2)
		        return mVisualUnits;
		    return mVisualLabel;
		}

		/// <summary>
		/// The drawing waits for Loaded because every position depends on ActualWidth and
		/// ActualHeight, which are only known after layout.
		/// </summary>
		void TextBoxLoaded( object sender, RoutedEventArgs e )
		{
			SetSwatchVisual();
			SetUnitsVisual();
			SetLabelVisual();
		}

		void OnTextChanged( object sender, TextChangedEventArgs e )
		{
			// While binding validation reports an error, the swatches keep their last colours.
			if (Validation.GetHasError(this)) { return; }

			// Case is ignored and every F is removed before parsing with the current culture, so
			// "450f" and "450F" both read as 450; text that will not parse leaves the colours
			// unchanged.
			if (double.TryParse(Text.ToUpper(CultureInfo.CurrentCulture).Replace("F", ""), NumberStyles.Float,
				CultureInfo.CurrentCulture,
				out var wavelength))
			{ SetColorForWavelength(wavelength);}
		}

		void SetColorForWavelength(double wavelength)
		{
			// The converter returns two colours: index 0 fills the left swatch and index 1 the
			// right.
			var colors = WavelengthToColorConverter.GetTwoColorsForWavelength( wavelength );

			mSwatchBrushLeft = new SolidColorBrush( colors[ 0 ] );
			mSwatchBrushRight = new SolidColorBrush( colors[ 1 ] );

			SetSwatchVisual();
		}

	}
}
