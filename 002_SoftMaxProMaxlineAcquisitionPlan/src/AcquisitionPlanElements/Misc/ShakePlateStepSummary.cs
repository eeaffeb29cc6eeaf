using SoftMaxPro.MaxlineAcquisitionPlanManager.View;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    /// <summary>
    ///     Represents the header summary for the <see cref="ShakePlateStep" /> and
    ///     implements <see cref="BaseMaxlineStepSummary" />
    /// </summary>
    internal class ShakePlateStepSummary : BaseMaxlineStepSummary
    {
        private string _shortSummary;
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private readonly ShakeMode _shakeMode;

        /// <summary>
        ///     Initializes an instance of <see cref="ShakePlateStepSummary" />
        /// </summary>
        /// <param name="maxlineSettingsPaneViewModel"></param>
        public ShakePlateStepSummary(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel, ShakeMode shakeMode)
        {
            _shakeMode = shakeMode;
            _maxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            // Filled at construction so the summary has text before the first call.
            UpdateSummary();
        }

        /// <summary>
        ///     Update the automix summary.
        /// </summary>
        public sealed override void UpdateSummary()
        {
            _shortSummary = GetAutomixSummaryString();
        }

        /// <summary>
        ///     Gets the automix string
        /// </summary>
        /// <returns></returns>
        private string GetAutomixSummaryString()
        {
            // For example, a duration of 5 gives "5 secs".
            const string duration = "{0} secs";

            switch (_shakeMode)
            {
                case ShakeMode.BeforeRead:
                    return string.Format(duration, _maxlineSettingsPaneViewModel.Settings.AutomixSettings.BeforeFirstReadDuration);
                case ShakeMode.BetweenRead:
                    // Without kinetic automix settings, between-read shaking has no duration and
                    // the summary is empty.
                    if (_maxlineSettingsPaneViewModel.Settings.AutomixSettings is KineticAutomixSettings kineticAutomixSettings)
                    {
                        return string.Format(duration, kineticAutomixSettings.BetweenReadsDuration);
                    }
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        ///     Gets the short Summary
        /// </summary>
        /// <returns></returns>
        public override string ShortSummary()
        {
            UpdateSummary();
            return _shortSummary;
        }

        /// <summary>
        ///     Gets the Header for shake step.
        /// </summary>
        public override string Header => "Shake Plate";
    }
}
