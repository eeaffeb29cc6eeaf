/*
 * A plan element for a read type. It supplies its read-type value and step settings built from the
 * editor view model.
 */
using System.Collections.Generic;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType
{
    public interface IReadTypeElement : IAcquisitionPlanElement
    {
        ReaderInterface.ReadType GetReadType();

        /// <summary>
        /// The child steps depend on which read-mode element is paired with this read type.
        /// </summary>
        IEnumerable<BaseMaxlineStep> GetChildSteps(IReadModeElement readModeElement);

        IStepSettings GetReadTypeStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel);
    }
}
