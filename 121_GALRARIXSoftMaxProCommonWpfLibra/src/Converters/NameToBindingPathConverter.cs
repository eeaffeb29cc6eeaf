using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters
{
    /// <summary>
    /// Turns a field name into the indexer path of the record's value. A comma would split the
    /// indexer and a caret is the path's escape character, so they are written as "@" and "''",
    /// which the record indexer turns back.
    /// </summary>
    public class NameToBindingPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string key = ((string)value).Replace("^", "''").Replace(",", "@");
            return new PropertyPath("[" + key + "]");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
