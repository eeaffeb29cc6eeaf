/*
 * Adds two hooks to a plan step that take the Maxline settings editor view model and return a bool
 * result.
 */
using AcquisitionPlanLib;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements
{
    public interface IMaxlineAcquisitionPlanStep : IAcquisitionPlanStep
    {
        bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel);

        bool ApplyRemove(IMaxlineSettingsEditorViewModel settingsPaneViewModel);
    }
}
