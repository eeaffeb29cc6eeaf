using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode
{
    /// <summary>
    ///     Represents the header summary for <see cref="SensitivityStepSettings" /> and
    ///     implements <see cref="BaseMaxlineStepSummary" />
    /// </summary>
    internal class SensitivityStepSettingsSummary : BaseMaxlineStepSummary
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private string _shortSummary;

        /// <summary>
        ///     Initializes an instance of SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode.SensitivityStepSettingsSummary
        /// </summary>
        /// <param name="maxlineSettingsPaneViewModel"></param>
        public SensitivityStepSettingsSummary(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            // Filling the summary here means MaxlineSummary has text before ShortSummary is first
            // called.
            UpdateSummary();
        }

        /// <summary>
        ///     Get the dynamic sensitivity settings string
        /// </summary>
        public sealed override void UpdateSummary()
        {
            _shortSummary = GetSensitivitySettingsString();
        }

        /// <summary>
        ///     Gets the Sensitivity settings string.
        /// </summary>
        /// <returns></returns>
        private string GetSensitivitySettingsString()
        {
            
            var iParameterSummary =
                ((IDisplayableSetting)_maxlineSettingsPaneViewModel.Settings.SensitivitySettings)?.ParameterSummary;
            // With no sensitivity settings or no parameter summary, the short summary is null
            // instead of an empty string.
            if (iParameterSummary == null)
            {
                return null;
            }

            return Utilities.AppendParameters(iParameterSummary);
        }

        /// <summary>
        ///     Gets the Short Summary.
        /// </summary>
        /// <returns></returns>
        public override string ShortSummary()
        {
            // Rebuilt on every call so the summary follows edits made in the settings panel since
            // construction.
            UpdateSummary();
            return _shortSummary;
        }

        /// <summary>
        ///     Gets the PMT And Optics
        /// </summary>
        /// <returns></returns>
        public override string Header => "PMT & Optics";
    }
}
