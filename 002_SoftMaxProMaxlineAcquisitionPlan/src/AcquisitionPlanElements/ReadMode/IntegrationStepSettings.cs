/*
 * Supplies the editing control and summary for the integration-time step, both driven by the
 * time-resolved part of the editor's wavelength settings. The summary is created only if
 * time-resolved settings exist at construction, so MaxlineSummary can be null. The control is
 * found by matching the time-resolved settings' display name against the editor's navigation list.
 * The type stored in that item's Tag is then instantiated with the view model as its constructor
 * argument and reused while the type stays the same.
 */
using System.Linq;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode
{
    internal class IntegrationStepSettings : BaseMaxlineStepSettings
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private UserControl _userControl;
        private readonly IntegrationStepSummary _integrationStepSummary;

        public IntegrationStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = settingsPaneViewModel;
            // Checked only once; if time-resolved settings appear later, this instance keeps a
            // null summary.
            if (Utilities.GetTimeResolvedSettings(_maxlineSettingsPaneViewModel.Settings.WavelengthSettings) != null)
            {
                _integrationStepSummary = new IntegrationStepSummary(_maxlineSettingsPaneViewModel);
            }
            InitializeSettingsControl();
        }

        private void InitializeSettingsControl()
        {
            var timeResolvedSettings = Utilities.GetTimeResolvedSettings(_maxlineSettingsPaneViewModel.Settings.WavelengthSettings);
            if (timeResolvedSettings != null)
            {
                var sensitivitySettingsDisplayName = timeResolvedSettings.DisplayName;
                // SingleOrDefault throws if two navigation items share the display name, and
                // leaves the current control untouched when none match.
                var sensitivitySettingsItem = _maxlineSettingsPaneViewModel.NavigationObjectList.SingleOrDefault(navObj => navObj.DisplayName.Equals(sensitivitySettingsDisplayName));
                if (sensitivitySettingsItem != null)
                {
                    // Rebuilds the control only when there is none yet or the navigation item now
                    // names a different type, so repeated requests reuse one instance.
                    if (_userControl == null || _userControl.GetType() != sensitivitySettingsItem.Tag)
                    {
                        _userControl = (UserControl)System.Activator.CreateInstance(sensitivitySettingsItem.Tag, _maxlineSettingsPaneViewModel);
                    }
                }
            }
        }

        public override System.Windows.Controls.Control GetSettingsControl()
        {
            // The lookup is redone on each request so a changed Tag type is picked up. The result
            // can be null if no matching item was ever found.
            InitializeSettingsControl();
            return _userControl;
        }

        public override BaseMaxlineStepSummary MaxlineSummary
        {
            get { return _integrationStepSummary; }
        }
    }
}
