/*
 * Produces the "Read Area" summary by formatting the editor's read-area parameter summary with
 * Utilities.AppendParameters. The text is refreshed in the constructor and on every ShortSummary
 * call, so callers always get the current settings.
 */
using GALRARIX.Utilities;
using System.Windows;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    internal class ReadAreaStepSummary : BaseMaxlineStepSummary
    {
        private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        private string _shortSummary;

        public ReadAreaStepSummary(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            _maxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            UpdateSummary();
        }

        /// <summary>
        /// Sealed because the constructor calls it, so no override can run on a half-built
        /// subclass.
        /// </summary>
        public sealed override void UpdateSummary()
        {
            _shortSummary = GeReadAreaSettingsString();
        }

        private string GeReadAreaSettingsString()
        {
            return Utilities.AppendParameters(_maxlineSettingsPaneViewModel.Settings.ReadAreaSettings.ParameterSummary);
        }

        public override string ShortSummary()
        {
            UpdateSummary();
            return _shortSummary;
        }

        public override string Header
        {
            get { return "Read Area"; }
        }
    }
}
