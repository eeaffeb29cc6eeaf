namespace Pellalin.NX.Controls
{
    using System;
    using System.Globalization;

    /// <summary>
    /// The converter works one way only: a brush is never turned back into an image mode name.
    /// </summary>
    public partial class ImageModeNameToBrushConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
