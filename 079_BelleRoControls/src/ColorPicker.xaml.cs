/*
 * Wraps an inner picker named _cXamColorPicker behind two dependency properties. SelectedColor
 * holds a System.Drawing.Color that defaults to black. Changing CurrentColorSet runs a callback
 * that switches the inner picker's current palette.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Editors;
using System.Drawing;

namespace BelleRo.Controls
{
	public partial class ColorPicker : UserControl
	{
		/// <summary>
		/// The member names are compared as text with CurrentColorSet, so renaming a member changes
		/// which string selects a palette.
		/// </summary>
		private enum ColorSet
		{
			Default,
			SolidColorLuts
		}

		public ColorPicker()
		{
			InitializeComponent();
		}

		public Color SelectedColor
		{
			get { return (Color) GetValue(SelectedColorProperty); }
			set { SetValue(SelectedColorProperty, value); }
		}

		private static void _HandleColorSetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var cp = d as ColorPicker;
			if (cp == null) return;

			if (!(e.NewValue is string)) return;

			var newValue = (string) e.NewValue;
			// "SolidColorLuts" reads ColorPalettes[1]; every other string, including "Default" or
			// a misspelling, falls back to ColorPalettes[0].
			cp._cXamColorPicker.CurrentPalette = (newValue == ColorSet.SolidColorLuts.ToString()) ? cp._cXamColorPicker.ColorPalettes[1] : cp._cXamColorPicker.ColorPalettes[0];
		}

		public string CurrentColorSet
		{
			get { return (string)GetValue(CurrentColorSetProperty); }
			set { SetValue(CurrentColorSetProperty, value); }
		}

		public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker),
				new FrameworkPropertyMetadata(Color.Black, FrameworkPropertyMetadataOptions.None));

		/// <summary>
		/// The callback runs only when the value changes, so the initial "Default" alone never sets
		/// a palette.
		/// </summary>
		public static readonly DependencyProperty CurrentColorSetProperty = DependencyProperty.Register("CurrentColorSet", typeof(string), typeof(ColorPicker),
				new FrameworkPropertyMetadata(ColorSet.Default.ToString(), FrameworkPropertyMetadataOptions.None, _HandleColorSetChanged));
	}
}
