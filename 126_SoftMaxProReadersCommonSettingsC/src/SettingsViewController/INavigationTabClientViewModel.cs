/*
 * Contract for a tab view model that reacts to a change of navigation selection and re-evaluates
 * its error states.
 */
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public interface INavigationTabClientViewModel
    {
        void HandleNavigationSelectionChanged();        
        void CheckAndUpdateErrorStates();
    }
}
