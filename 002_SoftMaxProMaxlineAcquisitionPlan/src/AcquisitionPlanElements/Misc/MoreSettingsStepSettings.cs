using System.Windows.Controls;
using SoftMaxPro.MaxlineAcquisitionPlanManager.View;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    /// <summary>
    ///     Represents the user control logic to the <see cref="MoreSettingsStep" />. And
    ///     implements <see cref="BaseMaxlineStepSettings" />
    /// </summary>
    internal class MoreSettingsStepSettings : BaseMaxlineStepSettings
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private readonly MoreSettingsStepSummary _moreSettingsStepSummary;

        /// <summary>
        ///     Initializes an instance of <see cref="MoreSettingsStepSettings" />
        /// </summary>
        /// <param name="settingsPaneViewModel"></param>
        public MoreSettingsStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = settingsPaneViewModel;
            _moreSettingsStepSummary = new MoreSettingsStepSummary(_maxlineSettingsPaneViewModel);
            // The returned control is discarded here; GetSettingsControl builds a fresh one each
            // time.
            InitializeSettingsControl();
        }

        /// <summary>
        ///     Gets the Settings control for the step
        /// </summary>
        /// <returns></returns>
        public override Control GetSettingsControl()
        {
            // Each call returns a new control bound to the same view model.
            return InitializeSettingsControl();
        }

        /// <summary>
        ///     Initializes the ApeMoreSettingsUI for the<see cref="MoreSettingsStepSettings" />
        /// </summary>
        /// <returns></returns>
        private ApeMoreSettingsUI InitializeSettingsControl()
        {
            return new ApeMoreSettingsUI(_maxlineSettingsPaneViewModel);
        }

        /// <summary>
        ///     Gets the MoreSettings Summary
        /// </summary>
        public override BaseMaxlineStepSummary MaxlineSummary => _moreSettingsStepSummary;
    }
}
