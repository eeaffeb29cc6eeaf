/*
 * Produces the "Integration Time" summary text from the time-resolved part of the editor's
 * wavelength settings, formatted by Utilities.AppendParameters. The text is computed in the
 * constructor and recomputed on every ShortSummary call, so it follows the current settings.
 */
using GALRARIX.Utilities;
using System.Windows;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode
{
    internal class IntegrationStepSummary : BaseMaxlineStepSummary
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private string _shortSummary;

        public IntegrationStepSummary(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            UpdateSummary();
        }

        /// <summary>
        /// Sealed because the constructor calls it, so no subclass override can run before its own
        /// fields are set.
        /// </summary>
        public sealed override void UpdateSummary()
        {
            _shortSummary = GetIntegrationTimeSummaryString();
        }

        private string GetIntegrationTimeSummaryString()
        {
            var timeResolvedSettings = Utilities.GetTimeResolvedSettings(_maxlineSettingsPaneViewModel.Settings.WavelengthSettings);
            if (timeResolvedSettings != null)
            {
                return Utilities.AppendParameters(timeResolvedSettings.ParameterSummary);
            }
            // Without time-resolved settings the summary is an empty string, not null.
            return string.Empty;
        }

        public override string ShortSummary()
        {
            // Refreshing here means callers never see text cached from an earlier state.
            UpdateSummary();
            return _shortSummary;
        }

        public override string Header
        {
            get { return "Integration Time"; }
        }
    }
}
