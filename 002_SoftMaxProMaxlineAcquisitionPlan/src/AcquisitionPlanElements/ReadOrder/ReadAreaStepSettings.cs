/*
 * Provides the editing control and summary for the read-area step. The control is found by
 * matching the read-area settings' display name against the editor's navigation list, then
 * instantiated from that item's Tag type with the view model. It is resized to a fixed size. A new
 * control is built on every request, and the summary is created once at construction.
 */
using System.Linq;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    internal class ReadAreaStepSettings : BaseMaxlineStepSettings
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private UserControl _userControl;
        private readonly ReadAreaStepSummary _readAreaSettingsSummary;

        public ReadAreaStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = settingsPaneViewModel;
            InitializeSettingsControl();
            _readAreaSettingsSummary = new ReadAreaStepSummary(_maxlineSettingsPaneViewModel);
        }

        private void InitializeSettingsControl()
        {
            var readAreaSettingsDisplayName = _maxlineSettingsPaneViewModel.Settings.ReadAreaSettings.DisplayName;
            // Throws if the display name matches more than one item; with no match the previous
            // control is kept.
            var readAreaSettingsItem = _maxlineSettingsPaneViewModel.NavigationObjectList.SingleOrDefault(navObj => navObj.DisplayName.Equals(readAreaSettingsDisplayName));
            if (readAreaSettingsItem != null)
            {
                _userControl = (UserControl)System.Activator.CreateInstance(readAreaSettingsItem.Tag, _maxlineSettingsPaneViewModel);
                // Each new control is given a fixed size of 446 by 343 device-independent units,
                // overriding any size it declares itself.
                _userControl.Width = 446;
                _userControl.Height = 343;
            }
        }

        public override System.Windows.Controls.Control GetSettingsControl()
        {
            InitializeSettingsControl();
            return _userControl;
        }
     
        public override BaseMaxlineStepSummary MaxlineSummary
        {
            get { return _readAreaSettingsSummary; }
        }
    }
}
