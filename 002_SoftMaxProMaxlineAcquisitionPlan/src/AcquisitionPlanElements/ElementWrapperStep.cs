/*
 * Step that only wraps an element: it has no settings and its insert always succeeds. Utilities
 * uses it to offer read type choices as selectable items.
 */
using AcquisitionPlanLib;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements
{
    internal class ElementWrapperStep : BaseMaxlineStep
    {
        internal ElementWrapperStep(IAcquisitionPlanElement element) : base(element)
        {
        }

        public override IStepSettings GetSettings()
        {
            return null;
        }

        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            return true;
        }
    }
}
