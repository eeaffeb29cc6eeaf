using System;
using System.Windows;
using System.Windows.Data;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters
{
    /// <summary>
    /// Converts a HorizontalAlignment enumeration value to a corresponding TextAlignment value.
    /// </summary>
    public class HorizontalAlignmentToTextAlignmentConverter : IValueConverter
    {
        /// <summary>
        /// Converts a HorizontalAlignment value to a TextAlignment value.
        /// </summary>
        /// <param name="value">
        /// The source data being passed to the target.
        /// The value must be of type HorizontalAlignment
        /// </param>
        /// <param name="targetType">
        /// The target type of the value.
        /// The target type must be of TextAlignment
        /// </param>
        /// <param name="parameter">
        /// An optional parameter to be used in the converter logic.
        /// </param>
        /// <param name="culture">
        /// The culture of the conversion.
        /// </param>
        /// <returns>
        /// The value to be passed to the target dependency property.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a HorizontalAlignment becomes null through the as cast and
            // falls into the null case, giving Center.
            switch (value as HorizontalAlignment?)
            {
                case null:
                    return TextAlignment.Center;
                case HorizontalAlignment.Left:
                    return TextAlignment.Left;
                case HorizontalAlignment.Right:
                    return TextAlignment.Right;
                case HorizontalAlignment.Center:
                    return TextAlignment.Center;
                case HorizontalAlignment.Stretch:
                    // Stretch maps to Justify because it is the only text alignment that fills the
                    // full width.
                    return TextAlignment.Justify;
            }
            return TextAlignment.Center; // defualt
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value">
        /// The target data being passed to the source.
        /// The value must be of type TextAlignment.
        /// </param>
        /// <param name="targetType">
        /// The source type of the value.
        /// The target type must be of HorizontalAlignment
        /// </param>
        /// <param name="parameter">
        /// An optional parameter to be used in the converter logic.
        /// </param>
        /// <param name="culture">
        /// The culture of the conversion.
        /// </param>
        /// <returns>
        /// The value to be passed to the source dependency property.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must be OneWay, since any write back to the source throws here.
            throw new NotImplementedException();
        }
    }
}
