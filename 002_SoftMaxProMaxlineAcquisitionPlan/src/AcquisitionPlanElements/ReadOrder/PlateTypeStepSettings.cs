/*
 * Provides the editing control and summary for the plate-type step. The summary is created with
 * the object. The control is found by matching the plate settings' display name against the
 * editor's navigation list and instantiating the type held in that item's Tag, with the view model
 * as the constructor argument.
 */
using System.Linq;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    internal class PlateTypeStepSettings : BaseMaxlineStepSettings
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private UserControl _userControl;
        private readonly PlateTypeStepSummary _plateTypeSettingsSummary;

        public PlateTypeStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = settingsPaneViewModel;
            _plateTypeSettingsSummary = new PlateTypeStepSummary(settingsPaneViewModel);
            InitializeSettingsControl();
        }

        private void InitializeSettingsControl()
        {
            var plateSettingsDisplayName = _maxlineSettingsPaneViewModel.Settings.Plate.DisplayName;
            // SingleOrDefault throws on duplicate display names; with no match the earlier
            // control, possibly null, remains.
            var platesettingsItem = _maxlineSettingsPaneViewModel.NavigationObjectList.SingleOrDefault(navObj => navObj.DisplayName.Equals(plateSettingsDisplayName));
            if (platesettingsItem != null)
            {
                // Unlike the wavelength and integration settings, a new control is created on
                // every lookup, so each GetSettingsControl call returns a fresh instance when a
                // match exists.
                _userControl = (UserControl) System.Activator.CreateInstance(platesettingsItem.Tag, _maxlineSettingsPaneViewModel);
            }
        }

        public override System.Windows.Controls.Control GetSettingsControl()
        {
            InitializeSettingsControl();
            return _userControl;
        }


        public override BaseMaxlineStepSummary MaxlineSummary
        {
            get { return _plateTypeSettingsSummary; }
        }
    }
}
