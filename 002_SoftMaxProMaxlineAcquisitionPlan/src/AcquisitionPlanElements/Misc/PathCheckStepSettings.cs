/*
 * Provides the settings control and summary for a path-check step. The control is found by
 * matching the view model's path-check settings display name against its navigation list. The type
 * held in the matching entry's Tag is then created with the view model as its only constructor
 * argument. The summary is created once and reused.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    class PathCheckStepSettings : BaseMaxlineStepSettings
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private UserControl _userControl;
        private readonly PathCheckStepSummary _pathCheckStepSummary;

        public PathCheckStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = settingsPaneViewModel;
            _pathCheckStepSummary = new PathCheckStepSummary(_maxlineSettingsPaneViewModel);
            InitializeSettingsControl();
        }

        private void InitializeSettingsControl()
        {
            var pathCheckSettingsDisplayName = _maxlineSettingsPaneViewModel.Settings.PathCheckSettings.DisplayName;
            // SingleOrDefault throws if more than one entry has the same display name. It returns
            // null if none does.
            var navigationObject = _maxlineSettingsPaneViewModel.NavigationObjectList.SingleOrDefault(
                navObj => navObj.DisplayName.Equals(pathCheckSettingsDisplayName));
            // With no match, _userControl keeps its previous value, which is null on first use.
            if (navigationObject != null)
            {
                // Because of the overload chosen, Tag must hold a Type whose constructor takes the
                // view model.
                _userControl = (UserControl)Activator.CreateInstance(navigationObject.Tag, new object[] { _maxlineSettingsPaneViewModel });
            }
        }

        public override Control GetSettingsControl()
        {
            // A new control is built on every call, so callers never get the instance made in the
            // constructor.
            InitializeSettingsControl();
            return _userControl;
        }

        public override BaseMaxlineStepSummary MaxlineSummary
        {
            get
            {
                return _pathCheckStepSummary;
            }
        }
    }
}
