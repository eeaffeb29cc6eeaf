using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode
{
    /// <summary>
    ///     Represents the header details for the <see cref="ReadStepSettings" /> used by the <see cref="ReadStep" />
    /// </summary>
    /// <remarks> 
    ///     Implements <see cref="BaseMaxlineStepSummary" />
    /// </remarks>
    internal class ReadStepSummary : BaseMaxlineStepSummary
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingPaneViewModel;

        /// <summary>
        ///     Initializes an instance of <see cref="ReadStepSummary" />
        /// </summary>
        /// <param name="settingsPaneViewModel"></param>
        public ReadStepSummary(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _maxlineSettingPaneViewModel = settingsPaneViewModel;
        }

        /// <summary>
        ///     Gets the Short Summary.
        /// </summary>
        /// <returns></returns>
        public override string ShortSummary()
        {
            // The header carries the read mode, so the short summary is always empty; the update
            // is still run first.
            UpdateSummary();
            return string.Empty;
        }

        /// <summary>
        ///     Gets the Read Mode name
        /// </summary>
        /// <returns></returns>
        public override string Header => _maxlineSettingPaneViewModel.Settings.ReadMode.ToString();
    }
}
