/*
 * Multi-binding converter that yields true only when the first bound value is true and the second
 * is false. It works one way only, because ConvertBack throws.
 */
using System;
using System.Windows.Data;

namespace SoftMaxPro.Readers.ConfigUI
{
    public class SimulatorCheckAndDefaultRadioConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both values are unboxed as bool, so each binding must supply a boolean.
            object simulate = values[0];
            object defaultChkFlag = values[1];

            if ((bool)simulate && !((bool)defaultChkFlag))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("SimulatorCheckAndDefaultRadioConverter.ConvertBack is not supported");
        }

        #endregion
    }
}
