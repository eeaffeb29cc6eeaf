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
        None = Unavailable,
        NotApplicable = Unavailable,
        NotAvailable = Unavailable,
        Read = ReadOnly,
        Write = WriteOnly,
        Writable = ReadWrite,
        Deprecated = 4,
        UnsupportedByDriver = 5,
    }
}
