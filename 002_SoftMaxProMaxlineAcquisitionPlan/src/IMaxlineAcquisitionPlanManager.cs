/*
 * Gives plan parts access to the edited reader settings, the toolbox actions on offer and the
 * settings editor view model.
 */
using AcquisitionPlanLib;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager
{
    public interface IMaxlineAcquisitionPlanManager
    {
        ReaderSettingsBase GetEditedSettings();

        IToolBoxItems GetAvailableActions();

        IMaxlineSettingsEditorViewModel GetPaneViewModel();

    }
}
