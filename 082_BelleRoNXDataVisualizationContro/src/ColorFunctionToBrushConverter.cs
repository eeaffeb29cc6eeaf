/*
 * Converts a Gray8ToRgb colour setting into a brush for WPF binding, for example to preview a
 * colour plane. The setting's colour mode selects a red, green and blue target colour. The result
 * is a horizontal gradient from black to that colour, except in ByColor mode, which returns an
 * image brush built from the "PseudocolorImage" application resource. Conversion works in one
 * direction only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using BelleRo.Globals;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Image;

namespace BelleRo.NX.DataVisualizationControls
{
    public class ColorFunctionToBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value gives solid black rather than a gradient.
            if (value == null)
            {
                return Brushes.Black;
            }

            byte red = 0;
            byte green = 0;
            byte blue = 0;

            // A value that is not a Gray8ToRgb keeps all three channels at 0, so the result is a
            // black-to-black gradient.
            var gray8ToRgb = value as Gray8ToRgb;
            if (gray8ToRgb != null)
            {
                switch ((gray8ToRgb.PlaneColorMode).EnumValue)
                {
                    case ColorMode.ByColor:
                        // If the resource is missing or is not an Image, the converter returns
                        // null, so the bound property gets no brush.
                        var pseudocolorImage = Application.Current.TryFindResource("PseudocolorImage") as Image;
                        if (pseudocolorImage == null)
                        {
                            return null;
                        }
                        return new ImageBrush(pseudocolorImage.Source);

                    case ColorMode.ByWavelength:
                        // Each coefficient is scaled to a byte, and the cast truncates, so 0.5
                        // becomes 127.
                        ColorMap.WavelengthToRgb(gray8ToRgb.Wavelength.GetValue(), out var redCoefficient, out var greenCoefficient, out var blueCoefficient);
                        red = (byte)(redCoefficient * 255);
                        green = (byte)(greenCoefficient * 255);
                        blue = (byte)(blueCoefficient * 255);
                        break;

                    case ColorMode.ByColorMap:
                        // The custom colour is read as packed 0xRRGGBB: for 0x336699, red is 0x33,
                        // green is 0x66 and blue is 0x99.
                        red = (byte)((gray8ToRgb.CustomColor.GetValue() & 0xFF0000) >> 0x10);
                        green = (byte)((gray8ToRgb.CustomColor.GetValue() & 0xFF00) >> 0x08);
                        blue = (byte)((gray8ToRgb.CustomColor.GetValue() & 0xFF));
                        break;

                    case ColorMode.Grayscale:
                        red = 255;
                        green = 255;
                        blue = 255;
                        break;

                    case ColorMode.ByColorRed:
                        red = 255;
                        break;

                    case ColorMode.ByColorGreen:
                        green = 255;
                        break;

                    case ColorMode.ByColorBlue:
                        blue = 255;
                        break;

                    default:
                        break;
                }
            }

            // With an angle of 0 the gradient runs left to right, from black at the start to the
            // chosen colour at the end.
            return new LinearGradientBrush(Colors.Black, Color.FromRgb(red, green, blue), 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting a brush back to a setting is not supported.
            throw new NotSupportedException();
        }

        #endregion
    }
}
