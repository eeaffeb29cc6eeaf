/*
 * Objective parameter codes; ObjectiveRefractionIndex is implicitly 0x3000138A, one past the
 * aperture code.
 */
namespace BelleRo.DeviceWrapper
{
    public enum DevicePositionParameterId
    {
        None = 0,

        // ObjectiveParameters.
        ObjectiveNumericalAperture = 0x30001389,
        ObjectiveRefractionIndex
    }
}
