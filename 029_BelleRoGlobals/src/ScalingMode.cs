namespace BelleRo.Globals
{
    /// <summary>
    /// Same as ScalingMode plus BinaryMask; the first three members share numeric values.
    /// </summary>
    public enum ScalingFunction
    {
        ByCamera,
        ByPercent,
        Fixed,
        BinaryMask,

        // The names the display code uses for the same functions.
        CameraBitDepth = ByCamera,
        PercentRange = ByPercent,
        FixedRange = Fixed,
        MaskedToImage = BinaryMask,
        Mask = BinaryMask,
    }

    public enum ScalingMode
    {
        ByCamera,
        ByPercent,
        Fixed,

        // The names the display code uses for the same modes.
        BitDepth = ByCamera,
        Percent = ByPercent,

        // The names 082 (BelleRo.NX.DataVisualizationControls) uses.
        AutomaticBasedOnDataOfInterest = ByCamera,
        ManualBasedOnPercent = ByPercent,
        ManualBasedOnEntireRange = Fixed,

        // The name 133 (Pellalin.NX.ViewModels) uses for a range set from pixel values.
        PixelBasedRange = Fixed,
    }
}
