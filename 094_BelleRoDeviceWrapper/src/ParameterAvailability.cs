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
        ReadWrite
    }
}
