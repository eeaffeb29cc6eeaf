/*
 * Kinetic settings whose editor control is found through the view model's navigation list. The
 * entry whose DisplayName equals the time-based settings' DisplayName supplies a control type in
 * its Tag. That type is created with the view model as its constructor argument. The control is
 * built in the constructor and rebuilt on each GetSettingsControl call.
 */
using System.Linq;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType
{
    internal class KineticReadTypeStepSettings : BaseMaxlineStepSettings
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private UserControl _userControl;
        private readonly KineticReadTypeStepSummary _kineticReadTypeStepSummary;

        public KineticReadTypeStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = settingsPaneViewModel;
            _kineticReadTypeStepSummary = new KineticReadTypeStepSummary(_maxlineSettingsPaneViewModel);
            InitializeSettingsControl();
        }

        private void InitializeSettingsControl()
        {
            var timeBasedSettingsDisplayName = _maxlineSettingsPaneViewModel.Settings.TimeBasedSettings.DisplayName;
            // SingleOrDefault throws if more than one entry has the same display name, and returns
            // null if none does.
            var navigationObject =
                _maxlineSettingsPaneViewModel.NavigationObjectList.SingleOrDefault(navObj =>
                    navObj.DisplayName.Equals(timeBasedSettingsDisplayName));

            if (navigationObject != null)
            {
                // Activator passes the view model to the control's constructor, so the control
                // type must accept it; the cast throws if the created object is not a UserControl.
                _userControl = (UserControl) System.Activator.CreateInstance(navigationObject.Tag, _maxlineSettingsPaneViewModel);
            }
        }

        public override Control GetSettingsControl()
        {
            // Rebuilding here gives a new control on every request. If no entry matches, the
            // control from the last successful build is returned, or null if there never was one.
            InitializeSettingsControl();
            return _userControl;
        }

        public override BaseMaxlineStepSummary MaxlineSummary => _kineticReadTypeStepSummary;
    }
}
