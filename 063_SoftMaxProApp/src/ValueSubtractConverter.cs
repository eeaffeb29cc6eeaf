/*
 * Binding converter that subtracts the converter parameter from the bound value and clamps at
 * zero: 100 minus 30 gives 70, and 20 minus 30 gives 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SoftMaxProApp
{
    public class ValueSubtractConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Both numbers are parsed from text in the current culture, not the binding's
                // culture. A null value returns 0, and a missing parameter counts as 0.
                double currentValue = Double.Parse(value.ToString(), CultureInfo.CurrentCulture);

                if (parameter == null)
                {
                    parameter = 0 ;
                }

                double subValue = Double.Parse(parameter.ToString(), CultureInfo.CurrentCulture);

                return Math.Max(currentValue - subValue, 0);
            }

            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
