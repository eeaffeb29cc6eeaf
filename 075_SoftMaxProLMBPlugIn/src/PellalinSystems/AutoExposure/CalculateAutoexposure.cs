/*
 * Declares a parameterless, void callback type for autoexposure calculation.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure
{
    internal delegate void CalculateAutoexposure();
}
