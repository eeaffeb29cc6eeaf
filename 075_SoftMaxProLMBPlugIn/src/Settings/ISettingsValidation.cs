/*
 * Validates settings, returning the outcome as a string.
 */
namespace SoftMaxPro.LMBPlugIn.Settings
{
    internal interface ISettingsValidation
    {
        string Validate();
    }
}
