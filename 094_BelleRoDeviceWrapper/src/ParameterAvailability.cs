namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// Mirrors CameraParameterAccess. Here the zero value means unavailable.
    /// </summary>
    public enum ParameterAvailability
    {
        Unavailable,
        ReadOnly,
        WriteOnly,
        ReadWrite,

        // The names 113 (BelleRo.Hardware) uses; Deprecated and UnsupportedByDriver are states of their own, the rest aliases.
        Deprecated = 4,
        UnsupportedByDriver = 5,
    }
}
