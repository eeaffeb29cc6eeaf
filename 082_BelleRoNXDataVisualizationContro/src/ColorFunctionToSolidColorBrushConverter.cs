/*
 * Maps a Gray8ToRgb colour setting to a single solid colour brush for WPF binding. The switch
 * works like the gradient converter's, but each mode yields one flat colour and no image brush.
 * Some modes use fixed colours of their own: ByColor gives yellow, Grayscale a light gray, and a
 * zero wavelength a fixed gray. A null value gives black, and a value of another type also ends up
 * black.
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
    public class ColorFunctionToSolidColorBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The null check returns before any channel is computed.
            if (value == null)
            {
                return Brushes.Black;
            }

            byte red = 0;
            byte green = 0;
            byte blue = 0;

            var gray8ToRgb = value as Gray8ToRgb;
            if (gray8ToRgb != null)
            {
                switch ((gray8ToRgb.PlaneColorMode).EnumValue)
                {
                    // ByColor does not read any resource here; it always gives full red plus full
                    // green, which is yellow.
                    case ColorMode.ByColor:
                        red = 255;
                        green = 255;
                        blue = 0;
                        break;

                    case ColorMode.ByWavelength:
                        // A wavelength of exactly 0 skips WavelengthToRgb and uses a fixed mid
                        // gray, so the break inside this if leaves the switch early.
                        if (gray8ToRgb.Wavelength.GetValue().Equals(0))
                        {
                            red = 159;
                            green = 159;
                            blue = 159;
                            break;
                        }

                        double redCoefficient;
                        double greenCoefficient;
                        double blueCoefficient;
                        ColorMap.WavelengthToRgb(gray8ToRgb.Wavelength.GetValue(), out redCoefficient, out greenCoefficient, out blueCoefficient);
                        red = (byte)(redCoefficient * 255);
                        green = (byte)(greenCoefficient * 255);
                        blue = (byte)(blueCoefficient * 255);
                        break;

                    case ColorMode.ByColorMap:
                        // The packed value is split into bytes: 0xFF8000 gives red 255, green 128
                        // and blue 0.
                        red = (byte)((gray8ToRgb.CustomColor.GetValue() & 0xFF0000) >> 0x10);
                        green = (byte)((gray8ToRgb.CustomColor.GetValue() & 0xFF00) >> 0x08);
                        blue = (byte)((gray8ToRgb.CustomColor.GetValue() & 0xFF));
                        break;

                    // Grayscale uses a fixed light gray, not the white end colour of the gradient
                    // converter.
                    case ColorMode.Grayscale:
                        red = 191;
                        green = 191;
                        blue = 191;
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

            // Unknown modes and values that are not a Gray8ToRgb leave all channels at 0 and
            // produce black.
            return new SolidColorBrush(Color.FromRgb(red, green, blue));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
