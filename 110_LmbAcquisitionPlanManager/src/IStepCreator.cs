/*
 * Builds acquisition plan steps from paradigm settings, optionally view-only and with extra
 * creation arguments. It can also build a placeholder step from a read mode, read type and
 * cartridge.
 */
using SoftMaxPro.ParadigmPlugIn;
using AcquisitionPlanLib;

namespace LmbAcquisitionPlanManager
{
    public interface IStepCreator
    {
        IAcquisitionPlanStep CreateStep(IParadigmSettings paradigmSettings, bool viewOnly, AcquisitionPlanStepCreateArgs properties = null);

        IAcquisitionPlanStep CreateDummyStep(string readModeName, Apex.Extensibility.Interfaces.MeasureTech readMode, string readType, SoftMaxPro.ParadigmPlugIn.CartridgeTypeObject cartridge);
    }
}
