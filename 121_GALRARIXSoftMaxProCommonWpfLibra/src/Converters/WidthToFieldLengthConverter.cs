/*
 * Turns a double column width into an Infragistics FieldLength and back. NaN means the width is
 * derived from the field's header text, measured with a shared GDI+ graphics object and a 12-point
 * Calibri font.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using System.Drawing;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;
using GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters
{
    [ValueConversion(typeof(Double), typeof(FieldLength))]
    public class WidthToFieldLengthConverter : IValueConverter
    {
        private const double defaultMinimumCellWidth = 25d;
        /// <summary>
        /// A 1x1 bitmap supplies a graphics object used only to measure text, and every call shares
        /// it.
        /// </summary>
        private static Graphics CustomGraphics = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
        private static Font mFontName = new Font("Calibri", 12, System.Drawing.GraphicsUnit.Point);

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (double.IsNaN((double)value))
            {
                // In the NaN case the converter parameter must be a FieldVM.
                FieldVM fieldVM = (FieldVM)parameter;
                return new FieldLength(GetAutoSizeWidth(fieldVM.HeaderLabel));
            }
            else
            {
                return new FieldLength((double)value);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((FieldLength)value).Value;
        }

        public static double GetAutoSizeWidth(string headerlabel)
        {
            SizeF size = CustomGraphics.MeasureString(headerlabel, mFontName);
            double width = defaultMinimumCellWidth;
            // Widths from 15 to 90 get 10 of padding, wider text is capped at 100 and narrower
            // text gets 25; for example 40 gives 50, 95 gives 100 and 10 gives 25.
            if (size.Width >= 15 && size.Width <= 90)
                width = size.Width + 10;
            else if (size.Width > 90)
                width = 100;
            else
                width = defaultMinimumCellWidth;
            return width;
        }

    }
}
