/*
 * Kinetic summary whose short text is the time-based settings' parameter summary, flattened by
 * AppendParameters. The text is recomputed in the constructor, on UpdateSummary, and again on each
 * ShortSummary call, so it follows the current editor state.
 */
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType
{
    internal class KineticReadTypeStepSummary : BaseMaxlineStepSummary
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private string _shortSummary;

        public KineticReadTypeStepSummary(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            UpdateSummary();
        }

        /// <summary>
        /// Sealed, so the call from the constructor cannot reach an override in a further subclass
        /// before that subclass is built.
        /// </summary>
        public sealed override void UpdateSummary()
        {
            _shortSummary = GetTimepointSummaryString();
        }

        private string GetTimepointSummaryString()
        {
            // AppendParameters returns an empty string for a null summary, but a null Settings or
            // TimeBasedSettings would throw here.
            return _maxlineSettingsPaneViewModel.Settings.TimeBasedSettings.ParameterSummary.AppendParameters();
        }

        public override string ShortSummary()
        {
            UpdateSummary();
            return _shortSummary;
        }

        public override string Header => "Kinetic";
    }
}
