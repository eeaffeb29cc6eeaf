/*
 * Links a shake plate step, for one ShakeMode, to the shared settings editor view model.
 * EnableShake and RemoveShake set the automix flag that matches the mode, then refresh the
 * settings summary and re-run the timing check. The constructor builds the summary and a shake
 * settings control. GetSettingsControl replaces that control on every call, so IsInError always
 * checks the most recently created control. BeforeRead works on any AutomixSettings, but
 * BetweenRead only takes effect when the settings are KineticAutomixSettings.
 */
using System;
using System.Windows.Controls;
using SoftMaxPro.MaxlineAcquisitionPlanManager.View;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    /// <summary>
    ///     Represents the user control logic to the <see cref="ShakePlateStep" />. And
    ///     implements <see cref="BaseMaxlineStepSettings" />
    /// </summary>
    internal class ShakePlateStepSettings : BaseMaxlineStepSettings
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private UserControl _userControl;
        /// <summary>
        /// This is the same object as _userControl, viewed through ISettingsUserControl. It is null
        /// when the control does not implement that interface, and IsInError then reports no error.
        /// </summary>
        private ISettingsUserControl _settingsUserControl;

        private readonly ShakePlateStepSummary _maxlineShakeStepSummary;
        private readonly ShakeMode _shakeMode;

        /// <summary>
        ///     Initializes an instance of <see cref="ShakePlateStepSettings" />
        /// </summary>
        /// <param name="settingsPaneViewModel"></param>
        /// <param name="shakeMode"></param>
        public ShakePlateStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel, ShakeMode shakeMode)
        {
            _shakeMode = shakeMode;
            _maxlineSettingsPaneViewModel = settingsPaneViewModel;
            // The summary keeps the same mode, so its text follows the same automix flag that this
            // class switches.
            _maxlineShakeStepSummary = new ShakePlateStepSummary(_maxlineSettingsPaneViewModel, shakeMode);
            InitializeSettingsControl();
        }

        /// <summary>
        ///     Initialize the control for the step
        /// </summary>
        private void InitializeSettingsControl()
        {

            // Activator picks the ApeShakeSettingsUI constructor that matches the view model and
            // ShakeMode arguments at runtime. The cast throws if the created object is not a
            // UserControl.
            _userControl = (UserControl)Activator.CreateInstance(typeof(ApeShakeSettingsUI), _maxlineSettingsPaneViewModel, _shakeMode);
            _settingsUserControl = _userControl as ISettingsUserControl;
        }

        /// <summary>
        ///     Disable the shake for the shake mode
        /// </summary>
        public void RemoveShake()
        {
            // A mode with no case here changes no flag, but the refresh and timing check below
            // still run.
            switch (_shakeMode)
            {
                case ShakeMode.BeforeRead:
                    _maxlineSettingsPaneViewModel.Settings.AutomixSettings.BeforeFirstReadSelected = false;
                    break;
                case ShakeMode.BetweenRead:
                    // Between-read shaking exists only on kinetic automix settings. With any other
                    // settings type, this flag is silently left alone.
                    if (_maxlineSettingsPaneViewModel.Settings.AutomixSettings is KineticAutomixSettings kineticAutomixSettings)
                    {
                        kineticAutomixSettings.BetweenReadsSelected = false;
                    }
                    break;
            }

            // The summary refresh and the timing check run after the flag changes, so both see the
            // new shake state.
            _maxlineSettingsPaneViewModel.RefreshSettingsSummary();
            _maxlineSettingsPaneViewModel.CheckTimingIsInError();
        }

        /// <summary>
        ///     Gets the shake settings control
        /// </summary>
        /// <returns></returns>
        public override Control GetSettingsControl()
        {
            // A new control is created on each call, replacing the one that IsInError checks.
            InitializeSettingsControl();
            return _userControl;
        }

        /// <summary>
        ///     Gets the shake step summary
        /// </summary>
        public override BaseMaxlineStepSummary MaxlineSummary => _maxlineShakeStepSummary;

        /// <summary>
        ///     Gets the shake is in error status
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool IsInError(out string errorMessage)
        {
            errorMessage = string.Empty;
            // If no ISettingsUserControl exists, the && short-circuit skips the call. The result
            // is then false, with the empty message set above.
            return _settingsUserControl != null &&  _settingsUserControl.IsUserControlInErrorState(out errorMessage);
        }

        /// <summary>
        ///     Apply the the shake mode
        /// </summary>
        public void EnableShake()
        {
            // This mirrors RemoveShake but sets the same flags to true.
            switch (_shakeMode)
            {
                case ShakeMode.BeforeRead:
                    _maxlineSettingsPaneViewModel.Settings.AutomixSettings.BeforeFirstReadSelected = true;
                    break;
                case ShakeMode.BetweenRead:
                    if (_maxlineSettingsPaneViewModel.Settings.AutomixSettings is KineticAutomixSettings kineticAutomixSettings)
                    {
                        kineticAutomixSettings.BetweenReadsSelected = true;
                    }
                    break;
            }

            _maxlineSettingsPaneViewModel.RefreshSettingsSummary();
            _maxlineSettingsPaneViewModel.CheckTimingIsInError();
        }
    }
}
