/*
 * Contract for a read mode element. Read type elements call GetReadMode to decide which child
 * steps to build.
 */
using System.Collections.Generic;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode
{
    public interface IReadModeElement
    {
        SoftMaxPro.ReaderInterface.ReadMode GetReadMode();

        IEnumerable<BaseMaxlineStep> GetChildSteps(IReadModeElement readModeElement);

        AcquisitionPlanLib.IStepSettings GetReadTypeStepSettings();
    }
}
