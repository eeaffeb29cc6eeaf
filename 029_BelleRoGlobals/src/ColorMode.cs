namespace BelleRo.Globals
{
    /// <summary>
    /// Disabled is zero, the default when no mode has been set.
    /// </summary>
    public enum ColorMode
    {
        Disabled,
        ByWavelength,
        ByColorMap,
        ByColor,
        ByColorRed,
        ByColorGreen,
        ByColorBlue,
        Grayscale,
    }
}
