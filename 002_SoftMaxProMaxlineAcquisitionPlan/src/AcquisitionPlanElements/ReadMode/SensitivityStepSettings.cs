/*
 * Finds the settings control for the PMT & Optics step at runtime. It takes the display name of
 * the current sensitivity settings, finds the navigation object with the same name, and creates
 * the control type stored in its Tag. The control is rebuilt on every GetSettingsControl call, and
 * the summary reads the same view model.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode
{
    /// <summary>
    ///     Represents the user control logic for the <see cref="SensitivityStep" />. And
    ///     implements <see cref="BaseMaxlineStepSettings" />
    /// </summary>
    internal class SensitivityStepSettings : BaseMaxlineStepSettings
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private readonly SensitivityStepSettingsSummary _sensitivitySettingsSummary;
        private UserControl _userControl;

        /// <summary>
        ///     Initializes an instance of SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode.SensitivityStepSettings
        /// </summary>
        /// <param name="settingsPaneViewModel"></param>
        public SensitivityStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = settingsPaneViewModel;
            _sensitivitySettingsSummary = new SensitivityStepSettingsSummary(_maxlineSettingsPaneViewModel);
            InitializeSettingsControl();
        }

        /// <summary>
        ///     Initialize the PmtSettingsUI
        /// </summary>
        private void InitializeSettingsControl()
        {
            // The ?. operator gives null when SensitivitySettings is null. A non-null value that
            // does not implement IDisplayableSetting makes the cast throw.
            var sensitivitySettingsDisplayName =
                ((IDisplayableSetting)_maxlineSettingsPaneViewModel.Settings.SensitivitySettings)?.DisplayName;
            // SingleOrDefault throws if two navigation objects share the name. A null display name
            // never matches a non-null DisplayName.
            var navigationObject =
                _maxlineSettingsPaneViewModel.NavigationObjectList.SingleOrDefault(
                    navObj => navObj.DisplayName.Equals(sensitivitySettingsDisplayName));
            // When no name matches, _userControl keeps its earlier value, which is null on the
            // first attempt.
            if (navigationObject != null)
            {
                // The Tag must hold a Type with a constructor that takes the view model, and the
                // created object must be a UserControl.
                _userControl =
                    (UserControl)Activator.CreateInstance(navigationObject.Tag, _maxlineSettingsPaneViewModel);
            }
        }

        /// <summary>
        ///     Gets the Pmt settings control
        /// </summary>
        /// <returns></returns>
        public override Control GetSettingsControl()
        {
            // The lookup runs again here, so a change of sensitivity settings yields the matching
            // control.
            InitializeSettingsControl();
            return _userControl;
        }

        /// <summary>
        ///     Gets the Sensitivity step summary
        /// </summary>
        public override BaseMaxlineStepSummary MaxlineSummary => _sensitivitySettingsSummary;
    }
}
