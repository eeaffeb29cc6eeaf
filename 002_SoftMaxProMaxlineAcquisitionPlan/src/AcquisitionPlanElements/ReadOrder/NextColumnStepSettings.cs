/*
 * Holds the settings for the step that closes a column iteration. It has no editing control and
 * only wraps a summary built once from the editor view model at construction.
 */
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    internal class NextColumnStepSettings : BaseMaxlineStepSettings
    {
        public override BaseMaxlineStepSummary MaxlineSummary
        {
            get { return _nextColumnStepSummary; }
        }

        private readonly NextColumnStepSummary _nextColumnStepSummary;

        public NextColumnStepSettings(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            _nextColumnStepSummary = new NextColumnStepSummary(maxlineSettingsPaneViewModel);
        }

        public override System.Windows.Controls.Control GetSettingsControl()
        {
            // This step has no pane to edit, so callers receive null.
            return null;
        }
    }
}
