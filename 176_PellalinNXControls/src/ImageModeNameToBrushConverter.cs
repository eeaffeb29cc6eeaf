namespace Pellalin.NX.Controls
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;
    using Pellalin.NX.ViewModels;

    /// <summary>
    /// Class for the converter for conversion from image mode to LinearGradientBrush property.
    /// </summary>
    public partial class ImageModeNameToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Converts the image mode name into a gradient brush.
        /// </summary>
        /// <param name="value">The image mode name.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>The brush for the image mode.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives a plain black brush, not a gradient.
            if (value == null)
            {
                return Brushes.Black;
            }

            byte r = 0;
            byte g = 0;
            byte b = 0;
            // Non-string values become null here and take the empty branch.
            var modeName = value as string;
            if (string.IsNullOrEmpty(modeName))
            {
                // An empty name gives a black-to-black gradient, since r, g and b are still 0.
                return new LinearGradientBrush(Colors.Black, Color.FromRgb(r, g, b), 0);
            }

            // What palette is it?
            var palette = (ImagePalette)Enum.Parse(typeof(ImagePalette), modeName);

            // Palettes without a case keep 0,0,0 and render black-to-black.
            switch (palette)
            {
                case ImagePalette.Monochrome:
                    // Gray is mid-level 127 on every channel.
                    r = 127;
                    g = 127;
                    b = 127;
                    break;

                case ImagePalette.White:
                    r = 255;
                    g = 255;
                    b = 255;
                    break;

                case ImagePalette.Red:
                    r = 255;
                    g = 0;
                    b = 0;
                    break;

                case ImagePalette.Green:
                    r = 0;
                    g = 255;
                    b = 0;
                    break;

                case ImagePalette.Blue:
                    r = 0;
                    g = 0;
                    b = 255;
                    break;
            }

            // An angle of 0 runs the gradient horizontally, from black to the palette colour.
            return new LinearGradientBrush(Colors.Black, Color.FromRgb(r, g, b), 0);
        }
    }
}
