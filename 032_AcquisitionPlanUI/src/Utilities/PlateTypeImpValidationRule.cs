/*
 * A WPF validation rule that passes a plate type only when it is both supported and usable, with a
 * resource message for either outcome. It accepts either a binding expression whose data item is a
 * PlateTypeControlViewModel, in which case that view model's selected plate is checked, or a
 * PlateTypeImp directly.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using AcquisitionPlanLib;
using AcquisitionPlanUI.Properties;
using AcquisitionPlanUI.ViewModels;

namespace AcquisitionPlanUI.Utilities
{
    public class PlateTypeImpValidationRule: ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A binding expression whose data item is not a PlateTypeControlViewModel falls
            // through to the checks below, where it is not a PlateTypeImp and so passes.
            if (value is BindingExpression)
            {
                BindingExpression be = value as BindingExpression;
                if (be.DataItem is PlateTypeControlViewModel) 
                {
                    PlateTypeControlViewModel cvm = be.DataItem as PlateTypeControlViewModel;
                    if (cvm.SelectedPlate.IsSupported && cvm.SelectedPlate.CanBeUsed)
                        return new ValidationResult(true, Resources.CanBeUsed);
                    else
                        return new ValidationResult(false, Resources.CannotBeUsed);
                }
            }

            // Any other value, including null, is reported as valid, though it carries the
            // cannot-be-used message.
            if (!(value is PlateTypeImp))
            {
                return  new ValidationResult(true, Resources.CannotBeUsed);
            }

            if ((value as PlateTypeImp).CanBeUsed && (value as PlateTypeImp).IsSupported)
                return new ValidationResult((value as PlateTypeImp).CanBeUsed, Resources.CanBeUsed);
            else
                return new ValidationResult(false, Resources.CannotBeUsed);
        }
    }
}
