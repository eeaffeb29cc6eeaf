namespace Pellalin.NX.Controls
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;
    using BelleRo.Globals;
    using BelleRo.Utilities.Image;
    using Pellalin.NX.ViewModels;

    /// <summary>
    /// Class for the converter for conversion from image mode or color and dye wavelength to
    /// a brush.
    /// </summary>
    public partial class ModeAndColorToMediaBrushConverter : IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter

        /// <summary>
        /// Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values
        /// from source bindings to the binding target.
        /// </summary>
        /// <param name="values">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding" /> produces.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty or null values array falls back to black.
            if (values == null || values.Length < 1)
            {
                return Brushes.Black;
            }

            ColorMode colorMode;
            // The first value may be a mode name, an ImagePalette or a ColorMode; any other type
            // gives black.
            if (values[0] is string)
            {
                // Unknown names become GrayScale rather than throwing.
                colorMode = _StringToColorMode(values[0] as string);
            }
            else if (values[0] is ImagePalette)
            {
                colorMode = ((ImagePalette)values[0]).ToColorMode();
            }
            else if (values[0] is ColorMode)
            {
                colorMode = (ColorMode)values[0];
            }
            else
            {
                return Brushes.Black;
            }

            // A missing or non-double wavelength counts as 0, which selects gray for
            // WavelengthToColor.
            var wavelength = values.Length > 1 && values[1] is double ? (double)values[1] : 0;
            // The gradient is used unless a third value is exactly false; a missing or non-bool
            // value keeps the gradient.
            var useGradient = !(values.Length > 2 && values[2] is bool && !(bool)values[2]);

            return _ConvertToMediaBrush(colorMode, wavelength, useGradient);
        }

        /// <summary>
        /// Converts the specified image mode name into the <see cref="ColorMode"/>
        /// value or <see cref="ColorMode.Grayscale"/> if the image mode name doesn't match
        /// any <see cref="ColorMode"/> value or a corresponding <see cref="ImagePalette"/> value.
        /// </summary>
        /// <param name="text">Name of the color mode.</param>
        /// <returns>
        /// The corresponding color mode value or <see cref="ColorMode.Grayscale"/>.
        /// </returns>
        private ColorMode _StringToColorMode(string text)
        {
            var result = ColorMode.Grayscale;
            ColorMode parsedColorMode;
            // ColorMode names are tried before ImagePalette names, so a name valid in both
            // resolves as a ColorMode.
            if (Enum.TryParse(text, out parsedColorMode))
            {
                result = parsedColorMode;
            }
            else
            {
                ImagePalette parsedPalette;
                if (Enum.TryParse(text, out parsedPalette))
                {
                    result = parsedPalette.ToColorMode();
                }
            }

            return result;
        }
        #region Conversion Methods

        /// <summary>
        /// Performs the conversion to <see cref="Brush"/>.
        /// </summary>
        /// <param name="colorMode">The color mode.</param>
        /// <param name="wavelength">The wavelength.</param>
        /// <param name="useGradient">if set to <c>true</c> the method returns a <see cref="LinearGradientBrush"/>;
        /// otherwise it returns a <see cref="SolidColorBrush"/>. </param>
        /// <returns>The media brush.</returns>
        private static Brush _ConvertToMediaBrush(
            ColorMode colorMode, double wavelength, bool useGradient)
        {
            byte r = 0;
            byte g = 0;
            byte b = 0;

            switch (colorMode)
            {
                case ColorMode.ByWavelength:
                    // if wavelength is 0, use gray to visualize superposition
                    if (wavelength.Equals(0))
                    {
                        r = 127;
                        g = 127;
                        b = 127;
                    }
                    else
                    {
                        double red;
                        double green;
                        double blue;
                        ColorMap.WavelengthToRgb(wavelength, out red, out green, out blue);
                        // The channels are scaled to 0-255; for example 0.5 becomes 127 after
                        // truncation.
                        r = (byte)(red * 255.0);
                        g = (byte)(green * 255.0);
                        b = (byte)(blue * 255.0);
                    }

                    break;

                case ColorMode.Grayscale:
                case ColorMode.Disabled:
                // These modes share the mid-gray used for grayscale.
                case ColorMode.RandomNotImplemented:
                    r = 127;
                    g = 127;
                    b = 127;
                    break;

                case ColorMode.ByColorRed:
                    r = 255;
                    g = 0;
                    b = 0;
                    break;

                case ColorMode.ByColorGreen:
                    r = 0;
                    g = 255;
                    b = 0;
                    break;

                case ColorMode.ByColorBlue:
                    r = 0;
                    g = 0;
                    b = 255;
                    break;
            }

            // Modes without a case keep 0,0,0 and give black.
            var color = Color.FromRgb(r, g, b);

            // Returns a horizontal black-to-colour gradient, or a solid brush when the gradient is
            // off.
            return useGradient ? new LinearGradientBrush(Colors.Black, color, 0) : new SolidColorBrush(color);
        }

        #endregion // Conversion Methods

        #endregion //  Implementation of IMultiValueConverter

    }
}
