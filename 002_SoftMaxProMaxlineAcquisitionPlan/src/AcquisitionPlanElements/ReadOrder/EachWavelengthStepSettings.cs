/*
 * Provides the editing control and summary for the per-wavelength step. Unlike the integration
 * step, the summary is always created. The control is located by the wavelength settings' own
 * display name in the editor's navigation list and instantiated from the type in that item's Tag,
 * with the view model as the constructor argument. It is reused across requests while its type
 * still matches the Tag.
 */
using System.Linq;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    internal class EachWavelengthStepSettings : BaseMaxlineStepSettings
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private UserControl _userControl;
        private readonly EachWavelengthStepSummary _eachWavelengthStepSummary;

        public EachWavelengthStepSettings(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            // Built before the control lookup, so MaxlineSummary is never null, even when no
            // navigation item matches.
            _eachWavelengthStepSummary = new EachWavelengthStepSummary(_maxlineSettingsPaneViewModel);
            InitializeSettingsControl();
        }

        private void InitializeSettingsControl()
        {
            var wavelengthSettingsDisplayName = _maxlineSettingsPaneViewModel.Settings.WavelengthSettings.DisplayName;
            // Throws if more than one navigation item carries this name; with no match the current
            // control, possibly null, is kept.
            var wavelengthsettingsItem = _maxlineSettingsPaneViewModel.NavigationObjectList.SingleOrDefault(navObj => navObj.DisplayName.Equals(wavelengthSettingsDisplayName));
            if (wavelengthsettingsItem != null)
            {
                // Compares the existing control's runtime type with the Tag so a type change
                // forces a new control.
                if (_userControl == null || _userControl.GetType() != wavelengthsettingsItem.Tag)
                {
                    _userControl = (UserControl)System.Activator.CreateInstance(wavelengthsettingsItem.Tag, _maxlineSettingsPaneViewModel);
                }
            }
        }

        public override System.Windows.Controls.Control GetSettingsControl()
        {
            // The lookup is redone on each request, so the returned control follows the current
            // navigation list.
            InitializeSettingsControl();
            return _userControl;
        }

        public override BaseMaxlineStepSummary MaxlineSummary
        {
            get { return _eachWavelengthStepSummary; }
        }
    }
}
