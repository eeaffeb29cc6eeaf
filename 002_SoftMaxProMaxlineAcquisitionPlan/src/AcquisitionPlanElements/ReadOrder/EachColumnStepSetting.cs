/*
 * Settings for the "For Each Column" step. Its summary is created once, and it offers no editor
 * control.
 */
using System.Windows.Controls;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    internal class EachColumnStepSetting : BaseMaxlineStepSettings
    {
        private readonly BaseMaxlineStepSummary _eachColumnStepSummary;

        public EachColumnStepSetting()
        {
            _eachColumnStepSummary = new EachColumnStepSummary();
        }

        public override BaseMaxlineStepSummary MaxlineSummary => _eachColumnStepSummary;

        public override Control GetSettingsControl()
        {
            // A null control means this step has nothing to edit.
            return null;
        }
    }
}
