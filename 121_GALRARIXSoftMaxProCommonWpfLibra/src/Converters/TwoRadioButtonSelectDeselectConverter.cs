/*
 * Binds two radio buttons to one bool through the parameter "True" or "False": a button is checked
 * when the value equals its parameter, never when the value is null. ConvertBack returns whether
 * the checked state equals the parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters
{
  [ValueConversion(typeof(Nullable<bool>), typeof(bool))]
  public class TwoRadioButtonSelectDeselectConverter: IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter,
        CultureInfo culture)
    {
      bool CurrentButton = bool.Parse(parameter.ToString());
      if (value == null)
        return false;
      return ((bool)value == CurrentButton);
    }

    public object ConvertBack(object value, Type targetType, object parameter,
      CultureInfo culture)
    {
      bool CurrentButton = bool.Parse(parameter.ToString());
      return ((bool)value == CurrentButton);
    }
  }
}
