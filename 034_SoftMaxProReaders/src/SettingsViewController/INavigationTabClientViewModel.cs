/*
 * Lets a tab's view model react to navigation changes and refresh its error states.
 */
namespace SoftMaxPro.Readers.SettingsViewController
{
    public interface INavigationTabClientViewModel
    {
        void HandleNavigationSelectionChanged();

        void CheckAndUpdateErrorStates();
    }
}
