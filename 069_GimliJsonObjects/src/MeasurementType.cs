/*
 * Measurement kinds: endpoint, kinetic, spectrum scan or area scan; None is the default.
 */
namespace Gimli.JsonObjects
{
    public enum MeasurementType
    {
        None,
        Endpoint,
        Kinetic,
        SpectrumScan,
        AreaScan
    }
}
