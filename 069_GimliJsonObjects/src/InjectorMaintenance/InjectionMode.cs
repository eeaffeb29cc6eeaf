/*
 * Injector maintenance operations: fluid handling runs, settings and timestamp load/save, volume
 * counter reset, and calibration steps; None is the default.
 */
namespace Gimli.JsonObjects.InjectorMaintenance
{
    public enum InjectionMode
    {
        None,
        Prime,
        Rinse,
        RevPrime,
        Wash,
        LoadSettings,
        SaveSettings,
        LoadTimestamp,
        SaveTimestamp,
        ResetVolumeCounter,
        CalibWash,
        CalibDispensePlate,
        SetCalibFactor
    }
}
