/*
 * Receives validation errors from the workflow designer and exposes them as an observable list for
 * binding, replacing the previous set on each report.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Activities.Presentation.Validation;

namespace GALRARIX.Workflow.Presentation.Utilities
{
    public class ValidationErrorService : IValidationErrorService
    {
        public ValidationErrorService()
        {
            ErrorList = new ObservableCollection<ValidationErrorInfo>();
        }

        public ObservableCollection<ValidationErrorInfo> ErrorList { get; private set; }

        public void ShowValidationErrors(IList<ValidationErrorInfo> errors)
        {
            // Each report replaces the list, so an empty report clears it. Bound views see a reset
            // followed by one add per error.
            ErrorList.Clear();
            foreach (ValidationErrorInfo item in errors)
            {
                ErrorList.Add(item);
            }
        }
    }
}
