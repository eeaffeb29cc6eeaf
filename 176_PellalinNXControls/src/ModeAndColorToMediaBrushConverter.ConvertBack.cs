namespace Pellalin.NX.Controls
{
    using System;
    using System.Globalization;

    /// <summary>
    /// The converter works one way only: a brush is never split back into a mode and a colour.
    /// </summary>
    public partial class ModeAndColorToMediaBrushConverter
    {
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
