/*
 * Contract for a step control that reports whether a given navigation entry is in error.
 */
namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public interface INavigationStepUserControl
    {
        bool IsNavigationObjectInError(NavigationObject navigationObject);
    }
}
