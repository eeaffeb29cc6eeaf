/*
 * Provides the settings control and summary for a speed-read step, using the same lookup as the
 * path-check settings. The navigation entry whose display name equals the speed-read settings name
 * supplies the control type in its Tag. That type is created with the view model as its argument.
 * The summary object is built once in the constructor.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    class SpeedReadStepSettings : BaseMaxlineStepSettings
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private UserControl _userControl;
        private readonly SpeedReadStepSettingsSummary _speedReadStepSettingsSummary;

        public SpeedReadStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = settingsPaneViewModel;
            _speedReadStepSettingsSummary = new SpeedReadStepSettingsSummary(_maxlineSettingsPaneViewModel);
            InitializeSettingsControl();
        }

        private void InitializeSettingsControl()
        {
            var speedReadSettingsDisplayName = _maxlineSettingsPaneViewModel.Settings.SpeedReadSettings.DisplayName;
            // More than one matching entry makes SingleOrDefault throw. Zero matches yields null.
            var navigationObject = _maxlineSettingsPaneViewModel.NavigationObjectList.SingleOrDefault(
                navObj => navObj.DisplayName.Equals(speedReadSettingsDisplayName));
            // If nothing matches, no control is created and the previous reference is kept.
            if (navigationObject != null)
            {
                // The Tag must be a Type with a constructor that accepts the settings editor view
                // model.
                _userControl = (UserControl)Activator.CreateInstance(navigationObject.Tag, new object[] { _maxlineSettingsPaneViewModel });
            }
        }

        public override Control GetSettingsControl()
        {
            // Each call creates a fresh control bound to the current view model.
            InitializeSettingsControl();
            return _userControl;
        }

        public override BaseMaxlineStepSummary MaxlineSummary
        {
            get
            {
                return _speedReadStepSettingsSummary;
            }
        }
    }
}
