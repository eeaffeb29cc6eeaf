/*
 * A plan element that stands for a read mode. It exposes the mode value, the Maxline steps that go
 * with it and an icon URI.
 */
using System;
using System.Collections.Generic;
using AcquisitionPlanLib;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode
{
    public interface IReadModeElement : IAcquisitionPlanElement
    {
        ReaderInterface.ReadMode GetReadMode();

        IEnumerable<BaseMaxlineStep> GetChildSteps();

        Uri BitmapIconUri { get; }
    }
}
