/*
 * One-way binding converter that picks a tree style: a null or empty string maps to the
 * SimpleTreeStyleUnLoaded application resource, and any other text maps to SimpleTreeStyleLoaded.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SoftMaxPro.ApplicationController;

namespace SoftMaxProApp
{
    public class StringToStyleConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws for a non-string value, so the binding source must be a string or
            // null.
            if (string.IsNullOrEmpty((string)value))
            {
                return ApplicationController.DocumentController.AppResourceHelper.GetAppResource("SimpleTreeStyleUnLoaded");
            }
            return ApplicationController.DocumentController.AppResourceHelper.GetAppResource("SimpleTreeStyleLoaded");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
