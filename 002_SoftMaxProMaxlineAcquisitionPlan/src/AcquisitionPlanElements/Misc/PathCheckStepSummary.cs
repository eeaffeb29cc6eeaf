using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    /// <summary>
    /// Represents the header summary of the <see cref="PathCheckStep"/>. And
    /// Implements <see cref="BaseMaxlineStepSummary"/>
    /// </summary>
    internal class PathCheckStepSummary : BaseMaxlineStepSummary
    {
        private string _shortSummary;
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;

        /// <summary>
        /// Initializes an instance of SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc.PathCheckStepSummary
        /// </summary>
        /// <param name="maxlineSettingsPaneViewModel"></param>
        public PathCheckStepSummary(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            // Filled at construction so the summary has text before ShortSummary is first called.
            UpdateSummary();
        }

        /// <summary>
        /// Get the dynamic pathCheck string
        /// </summary>
        public sealed override void UpdateSummary()
        {
            _shortSummary = GetPathCheckSummaryString();
        }

        /// <summary>
        /// Gets the PathCheck string .
        /// </summary>
        /// <returns></returns>
        private string GetPathCheckSummaryString()
        {
            var pathCheckSettings = _maxlineSettingsPaneViewModel.Settings.PathCheckSettings;

            // With PathCheck off, the reference choice is ignored; otherwise true means Water
            // Constant and false means Cuvette Ref.
            return $"PathCheck: {(pathCheckSettings.IsPathCheckSelected ? (pathCheckSettings.IsWaterConstOrCuvetteRef ? "Water Constant" : "Cuvette Ref") : "Off")}";
        }

        /// <summary>
        /// Gets the Short Summary
        /// </summary>
        /// <returns></returns>
        public override string ShortSummary()
        {
            UpdateSummary();
            return _shortSummary;
        }

        /// <summary>
        /// Gets the PathCheck
        /// </summary>
        /// <returns></returns>
        public override string Header => "PathCheck";
    }
}
