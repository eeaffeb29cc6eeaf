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
        // The names 133 (Pellalin.NX.ViewModels) uses.
        PaletteWavelength = Grayscale + 1,
        // The names 176 (Pellalin.NX.Controls) uses.
        RandomNotImplemented = Grayscale + 2,
    }
}
