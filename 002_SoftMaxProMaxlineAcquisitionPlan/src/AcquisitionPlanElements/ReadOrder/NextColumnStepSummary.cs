/*
 * Summarises the next-column step as the name of the editor's read order, captured once at
 * construction.
 */
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    internal class NextColumnStepSummary : BaseMaxlineStepSummary
    {
        private readonly string _shortSummary;

        public NextColumnStepSummary(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            _shortSummary = maxlineSettingsPaneViewModel.Settings.MoreSettings.ReadOrder.ToString();
        }

        public override string ShortSummary()
        {
            // The text is readonly and fixed at construction, so calling UpdateSummary does not
            // change it.
            UpdateSummary();
            return _shortSummary;
        }

        public override string Header
        {
            get { return "Next Column"; }
        }
    }
}
