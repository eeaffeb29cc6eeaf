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

        // The names the display code uses for the same modes.
        Off = Disabled,
        Custom = ByColorMap,
        Red = ByColorRed,
        Green = ByColorGreen,
        Blue = ByColorBlue,

        // The names 082 (BelleRo.NX.DataVisualizationControls) uses.
        Wavelength = ByWavelength,
        PseudocolorMode = ByColor,
        CustomMode = ByColorMap,
        White = Grayscale,
        RedMode = ByColorRed,
        GreenMode = ByColorGreen,
        BlueMode = ByColorBlue,

        // The names 133 (Pellalin.NX.ViewModels) uses.
        None = Disabled,
        Monochrome = Grayscale,
        BaseOnWavelength = ByWavelength,
        PaletteWavelength = Grayscale + 1,

        // The names 176 (Pellalin.NX.Controls) uses.
        WavelengthToColor = ByWavelength,
        GrayScale = Grayscale,
        RedScale = ByColorRed,
        GreenScale = ByColorGreen,
        BlueScale = ByColorBlue,
        RandomNotImplemented = Grayscale + 2,
    }
}
