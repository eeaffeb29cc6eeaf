using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// This interface is used to indicate that an object is navigation step control.
    /// </summary>
    public interface INavigationStepUserControl
    {
        /// <summary>
        /// True when this step's control has invalid input for the given navigation object.
        /// </summary>
        bool IsNavigationObjectInError(NavigationObject navigationObject);
    }
}
