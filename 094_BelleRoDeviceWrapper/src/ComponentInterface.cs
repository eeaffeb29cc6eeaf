namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// The interfaces a SYLEDOR component can offer besides its general component interface.
    /// </summary>
    internal enum ComponentInterface
    {
        Binary,
        ContinuousBasic,
        ContinuousExtended,
        Discrete,
        Generic,
        AppUIParameterCollection
    }
}
