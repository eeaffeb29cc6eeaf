// Stand-in for the driver SDK's kinds of interface that a SYLEDOR component can offer besides its
// general component interface, as BelleRo.DeviceWrapper asks a component for them.

/// <summary>
/// The interfaces a SYLEDOR component can offer besides its general component interface.
/// </summary>
public enum ComponentInterface
{
    Binary,
    ContinuousBasic,
    ContinuousExtended,
    Discrete,
    Generic,
    AppUIParameterCollection
}
