/*
 * WellScan summary whose short text is the time-based settings' parameter summary, flattened by
 * AppendParameters. The text is recomputed at construction, on UpdateSummary, and on every
 * ShortSummary call.
 */
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType
{
    internal class WellScanReadTypeStepSummary : BaseMaxlineStepSummary
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private string _shortSummary;

        public WellScanReadTypeStepSummary(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            UpdateSummary();
        }

        /// <summary>
        /// Sealed, so the constructor's call to it cannot reach an override in a further subclass.
        /// </summary>
        public sealed override void UpdateSummary()
        {
            _shortSummary = GetTimepointSummaryString();
        }

        private string GetTimepointSummaryString()
        {
            return _maxlineSettingsPaneViewModel.Settings.TimeBasedSettings.ParameterSummary.AppendParameters();
        }

        public override string ShortSummary()
        {
            UpdateSummary();
            return _shortSummary;
        }

        public override string Header => "WellScan";
    }
}
