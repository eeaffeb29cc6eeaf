/*
 * Immutable pair of a validity flag and a message. ValidResult is one shared instance with a null
 * message.
 */
namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements
{
    public class ValidationResult
    {
        public ValidationResult(bool isValid, string message)
        {
            IsValid = isValid;
            Message = message;
        }

        public bool IsValid { get; }

        public string Message { get; }

        public static ValidationResult ValidResult { get; } = new ValidationResult(true, null);
    }
}
