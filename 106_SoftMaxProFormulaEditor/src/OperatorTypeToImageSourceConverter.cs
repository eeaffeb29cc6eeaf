/*
 * Maps an operator kind to the relative image path shown for it in a one-way WPF binding. Convert
 * unboxes the bound value as the operator enum and returns the formula or method path when it
 * matches. Every other value falls back to the reference path.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SoftMaxPro.FormulaEditor
{
    [ValueConversion( typeof( DocumentModelWrapper.OperatorType ),
    typeof( ImageSource ) )]
    public class OperatorTypeToImageSourceConverter : IValueConverter
    {
        public object Convert( object value, Type targetType,
            object parameter, CultureInfo culture )
        {
            // Unboxing requires the bound value to be this enum; a null or any other type throws
            // here instead of yielding an image.
            var operatorType = (DocumentModelWrapper.OperatorType)value;

            if ( operatorType == DocumentModelWrapper.OperatorType.FormulaOp )
                return FormulaOpImagePath;
            else
            {
                if ( operatorType == DocumentModelWrapper.OperatorType.MethodOp )
                    return MethodOpImagePath;
                else
                    return ReferenceOpImagePath;
            }
        }

        public object ConvertBack( object value, Type targetType,
                                  object parameter, CultureInfo culture )
        {
            // Converting an image back to a kind is not supported, so bindings using this
            // converter must not write back.
            throw new NotImplementedException();
        }

        private static string FormulaOpImagePath = "Resources/Formula.png";
        private static string MethodOpImagePath = "Resources/Method.png";
        private static string ReferenceOpImagePath = "Resources/Reference.png";
    }
}
