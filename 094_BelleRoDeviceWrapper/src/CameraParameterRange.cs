namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// How a camera parameter's allowed values are described. The implicit values are 0, 1 and 2.
    /// </summary>
    public enum CameraParameterRange
    {
        IntegralValues,
        RealValues,
        EnumerationValues,

        // The names 113 (BelleRo.Hardware) uses; a parameter that has no range.
        NoRange = 3,
    }
}
