namespace SoftMaxPro.ReadersSpecLSettings.Interface
{
    /// <summary>
    /// Read types of the SpecL reader settings.
    /// </summary>
    public enum ReadTypeSpecL
    {
        Endpoint,
        Kinetic,
        FastKinetic,
        DualRead,
        Top,
        Bottom
    }

    /// <summary>
    /// Read modes of the SpecL reader settings.
    /// </summary>
    public enum ReadModeSpecL
    {
        Luminescence,
        Absorbance
    }

    /// <summary>
    /// PMT modes offered by the sensitivity settings pane.
    /// </summary>
    public enum PmtModes
    {
        Integrated,
        Optimized,
        TimeResolved,
        ExtraSensitive
    }

    /// <summary>
    /// Aperture sizes offered by the "more settings" pane.
    /// </summary>
    public enum ApertureType
    {
        Standard,
        High,
        Highest
    }
}
