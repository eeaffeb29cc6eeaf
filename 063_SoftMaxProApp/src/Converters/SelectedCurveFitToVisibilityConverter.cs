/*
 * Maps a curve-fit selection to a WPF Visibility for one-way bindings. The fit models BestCustom,
 * Empirical, LowerCustom and UpperCustom show the bound element, whether they arrive as a bare
 * FitModel or wrapped in a combo item. The converter parameter then adds text-based rules for
 * parameter rows. Anything not matched falls through to Collapsed, and ConvertBack throws, so
 * two-way bindings cannot use this converter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DocumentModelWrapper;

namespace SoftMaxProApp.Converters
{
    public class SelectedCurveFitToVisibilityConverter : IValueConverter
    {
         public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be non-null, because GetType is called on it first; the exact-type
            // comparison means a subclass of the combo item would not enter this branch.
            if (value.GetType() == typeof(SoftMaxPro.ViewController.CurveFitOptionComboItem))
            {
                SoftMaxPro.ViewController.CurveFitOptionComboItem cfOption = (SoftMaxPro.ViewController.CurveFitOptionComboItem)value;

                if (cfOption.Option == DocumentModelWrapper.FitModel.BestCustom ||
                     cfOption.Option == DocumentModelWrapper.FitModel.Empirical ||
                    cfOption.Option == DocumentModelWrapper.FitModel.LowerCustom ||
                    cfOption.Option == DocumentModelWrapper.FitModel.UpperCustom)
                {
                    return Visibility.Visible;
                }
            }
            
            // The same four-model test for a bare FitModel, so FitModel.Empirical yields Visible
            // here before the parameter is ever read.
            if (value.GetType() == typeof(DocumentModelWrapper.FitModel))
            {
                if ((DocumentModelWrapper.FitModel)value == DocumentModelWrapper.FitModel.BestCustom ||
                    (DocumentModelWrapper.FitModel)value == DocumentModelWrapper.FitModel.Empirical ||
                    (DocumentModelWrapper.FitModel)value == DocumentModelWrapper.FitModel.LowerCustom ||
                    (DocumentModelWrapper.FitModel)value == DocumentModelWrapper.FitModel.UpperCustom)
                {
                    return Visibility.Visible;
                }
            }

            if (parameter != null)
            {
                if (parameter.ToString() == "IndependentParameterHeader")
                {
                    if ((DocumentModelWrapper.FitModel)value == DocumentModelWrapper.FitModel.BestCustom ||
                     (DocumentModelWrapper.FitModel)value == DocumentModelWrapper.FitModel.Empirical ||
                    (DocumentModelWrapper.FitModel)value == DocumentModelWrapper.FitModel.LowerCustom ||
                    (DocumentModelWrapper.FitModel)value == DocumentModelWrapper.FitModel.UpperCustom)
                    {
                        return Visibility.Visible;
                    }
                }
                else if (parameter.ToString() == "IndependentParameter")
                {
                    // Any value whose ToString is not exactly "N/A" shows the element: "1.25"
                    // gives Visible, while "N/A" falls through to Collapsed.
                    if(value.ToString() != "N/A")
                    {
                        return Visibility.Visible;
                    }
                }
                else if (parameter.ToString() == "GlobalParameter")
                {
                    // GlobalParameter applies the same "N/A" text test as IndependentParameter.
                    if (value.ToString() != "N/A")
                    {
                        return Visibility.Visible;
                    }
                }
            }
            // Reached for unmatched values, for a null parameter, and for any other parameter
            // text.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
