using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    /// <summary>
    ///     Represents the user control logic to the <see cref="CalibrateStep" />. And
    ///     implements <see cref="BaseMaxlineStepSettings" />
    /// </summary>
    internal class CalibrateStepSettings : BaseMaxlineStepSettings
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private readonly CalibrateStepSettingsSummary _calibrateStepSettingsSummary;

        /// <summary>
        ///     Initializes an instance of <see cref="CalibrateStepSettings" />
        /// </summary>
        /// <param name="settingsPaneViewModel"></param>
        public CalibrateStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = settingsPaneViewModel;
            _calibrateStepSettingsSummary = new CalibrateStepSettingsSummary();
        }

        /// <summary>
        ///     Set the calibrate setting to false for the protocol
        /// </summary>
        public void RemoveCalibration()
        {
            // This writes straight to the shared protocol settings; nothing from this object is
            // restored.
            _maxlineSettingsPaneViewModel.Settings.MoreSettings.Calibrate = false;
        }

        /// <summary>
        ///     Get the settings control for calibrate step
        /// </summary>
        /// <returns></returns>
        public override Control GetSettingsControl()
        {
            // Calibration has no options, so no panel is shown.
            return null;
        }

        /// <summary>
        ///     Get the step summary of the step
        /// </summary>
        public override BaseMaxlineStepSummary MaxlineSummary => _calibrateStepSettingsSummary;

        /// <summary>
        ///     Set the calibrate setting to true for the protocol
        /// </summary>
        public void EnableCalibration()
        {
            _maxlineSettingsPaneViewModel.Settings.MoreSettings.Calibrate = true;
        }
    }
}
