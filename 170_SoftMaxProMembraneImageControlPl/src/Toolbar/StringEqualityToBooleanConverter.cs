using System;
using System.Windows.Data;
using System.Globalization;

namespace SoftMaxPro.MembraneImageControlPlugIn.Toolbar
{
    // helper class used to convert the equality of a value and a parameter to a Boolean value
    public class StringEqualityToBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        // returns true when the value equals the given parameter, otherwise false
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }

        // returns the parameter if the boolean value is true, otherwise it leaves the source as it is
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unchecking writes nothing back, so the option just chosen keeps the bound source.
            if (value.Equals(true)) return parameter; else return Binding.DoNothing;
        }

        #endregion
    }
}
