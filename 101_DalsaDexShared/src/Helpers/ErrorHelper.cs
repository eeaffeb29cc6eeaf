/*
 * Appends validation results to an ErrorInfo. When errorInfo is null it first creates one with the
 * localized ValidationFailed message, and when Validation is null it creates an empty list;
 * otherwise Validation must already be a List, or the cast throws InvalidCastException.
 */
using System.Collections.Generic;
using System.Globalization;
using DalsaDex.Common.Messages.Errors;
using DalsaDex.Resources.UI;

namespace DalsaDex.Shared.Helpers
{
    public static class ErrorHelper
    {
        public static ErrorInfo AddValidationResult(ErrorInfo errorInfo, List<DalsadexValidationResult> validationResult,
            CultureInfo culture)
        {
            if (errorInfo == null)
                errorInfo = new ErrorInfo
                {
                    Message = UserMessagesEx.GetString("ValidationFailed", culture)
                };
            if (errorInfo.Validation == null)
                errorInfo.Validation = new List<DalsadexValidationResult>();
            ((List<DalsadexValidationResult>)errorInfo.Validation).AddRange(validationResult);
            return errorInfo;
        }
    }
}
