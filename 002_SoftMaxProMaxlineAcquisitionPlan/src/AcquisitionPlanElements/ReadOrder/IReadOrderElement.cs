/*
 * A plan element that exposes a settings-model read order.
 */
using AcquisitionPlanLib;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    internal interface IReadOrderElement : IAcquisitionPlanElement
    {
        SoftMaxPro.Readers.SettingsModel.ReadOrder GetReadOrder();
    }
}
