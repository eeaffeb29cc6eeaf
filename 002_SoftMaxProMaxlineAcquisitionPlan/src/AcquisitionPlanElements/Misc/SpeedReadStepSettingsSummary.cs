/*
 * Builds a one-line speed-read summary from the view model's enabled flag. The summary is
 * recomputed on every ShortSummary call, so it follows later changes to the settings.
 */
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    class SpeedReadStepSettingsSummary : BaseMaxlineStepSummary
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private string _shortSummary;

        internal SpeedReadStepSettingsSummary(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            UpdateSummary();
        }

        /// <summary>
        /// Sealed because the constructor calls it, which keeps derived classes from overriding
        /// that call.
        /// </summary>
        public sealed override void UpdateSummary()
        {
            _shortSummary = GetSpeedReadSummaryString();
        }

        private string GetSpeedReadSummaryString()
        {
            // For example, SpeedReadEnabled true gives "Speed Read: On" and false gives "Speed
            // Read: Off".
            var speedReadString = string.Format("Speed Read: {0}",
                _maxlineSettingsPaneViewModel.Settings.SpeedReadSettings.SpeedReadEnabled ? "On" : "Off");
            return speedReadString;
        }

        public override string ShortSummary()
        {
            // Refreshes first so the cached text is never stale.
            UpdateSummary();
            return _shortSummary;
        }

        public override string Header
        {
            get
            {
                return "Speed Read";
            }
        }
    }
}
