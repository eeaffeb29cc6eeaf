/*
 * Contract for a read type choice. It reports its read type, builds the child steps that fit a
 * given read mode, and creates step settings bound to the settings editor view model.
 */
using System.Collections.Generic;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType
{
    public interface IReadTypeElement : IAcquisitionPlanElement
    {
        SoftMaxPro.ReaderInterface.ReadType GetReadType();

        /// <summary>
        /// The child steps depend on the read mode; for example, the Endpoint, Kinetic and Spectrum
        /// elements add extra steps only for Absorbance.
        /// </summary>
        IEnumerable<BaseMaxlineStep> GetChildSteps(IReadModeElement readModeElement);
        AcquisitionPlanLib.IStepSettings GetReadTypeStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel);
    }
}
