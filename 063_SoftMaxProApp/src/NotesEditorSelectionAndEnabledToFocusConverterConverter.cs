using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SoftMaxProApp
{
    /// <summary>
    /// The notes editor of a section takes the focus when the section is selected, expanded and
    /// the only selected section.
    /// </summary>
    public class NotesEditorSelectionAndEnabledToFocusConverterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.All(value => value is bool && (bool)value);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
