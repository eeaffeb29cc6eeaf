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
        Bottom,
        // Names the SpecL settings model (168) uses.
        Automix = 7,
        // Names the SpecL model (137) uses.
        EndpointInjection = 8,
        Probe = 9,
        AutomixKinetic = 6
    }

    /// <summary>
    /// Read modes of the SpecL reader settings.
    /// </summary>
    public enum ReadModeSpecL
    {
        Luminescence,
        Absorbance,
        // Names the SpecL settings model (168) uses.
        FL,
        Cuvette = 4,
        MaxSignal = 3,
        // Names the SpecL model (137) uses.
        Single = 5
    }

    /// <summary>
    /// PMT modes offered by the sensitivity settings pane.
    /// </summary>
    public enum PmtModes
    {
        Integrated,
        Optimized,
        TimeResolved,
        ExtraSensitive,
        // Names the SpecL settings model (168) uses.
        Automatic,
        Manual,
        Fixed,
        Custom,
        // Names the SpecL model (137) uses.
        Photoncounting,
        Low,
        Autorange,
        Autorangemax,
        Analog
    }

    /// <summary>
    /// Aperture sizes offered by the "more settings" pane.
    /// </summary>
    public enum ApertureType
    {
        Standard,
        High,
        Highest,
        // Names the SpecL model (137) uses.
        Small,
        Large
    }
}
