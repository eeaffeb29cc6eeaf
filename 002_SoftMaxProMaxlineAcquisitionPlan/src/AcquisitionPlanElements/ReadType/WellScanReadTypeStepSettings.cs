/*
 * WellScan settings. Unlike the kinetic settings, the constructor builds only the summary; the
 * editor control is first built when GetSettingsControl is called. The control is found by
 * matching a navigation entry's DisplayName to the time-based settings' DisplayName, then created
 * from the entry's Tag type with the view model as its argument.
 */
using System.Linq;
using System.Windows.Controls;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType
{
    internal class WellScanReadTypeStepSettings : BaseMaxlineStepSettings
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private UserControl _userControl;
        private readonly WellScanReadTypeStepSummary _wellScanStepSummary;

        public WellScanReadTypeStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = settingsPaneViewModel;
            _wellScanStepSummary = new WellScanReadTypeStepSummary(_maxlineSettingsPaneViewModel);
        }

        private void InitializeSettingsControl()
        {
            var wellScanSettingsDisplayName = _maxlineSettingsPaneViewModel.Settings.TimeBasedSettings.DisplayName;
            var navigationObject =
                _maxlineSettingsPaneViewModel.NavigationObjectList.SingleOrDefault(navObj =>
                    navObj.DisplayName.Equals(wellScanSettingsDisplayName));

            if (navigationObject != null)
            {
                // The Tag type must take the view model in its constructor, and the cast throws if
                // the result is not a UserControl.
                _userControl = (UserControl) System.Activator.CreateInstance(navigationObject.Tag, _maxlineSettingsPaneViewModel);
            }
        }

        public override Control GetSettingsControl()
        {
            // A new control is built on each call. Without a match, the previous control is
            // returned, or null if no match has been found yet.
            InitializeSettingsControl();
            return _userControl;
        }

        public override BaseMaxlineStepSummary MaxlineSummary => _wellScanStepSummary;
    }
}
