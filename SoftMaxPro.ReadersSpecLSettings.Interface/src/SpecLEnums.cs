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
        FastKinetics = FastKinetic,
        SpectralScan,
        Spectral = SpectralScan,
        DualWavelengthEndpoint = DualRead,
        EndpointDual = DualRead,
        Automix,
        // Names the SpecL model (137) uses.
        Spectrum = SpectralScan,
        EndpointInjection,
        Probe,
        AutomixKinetic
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
        Fluorescence = FL,
        Monochromatic = Luminescence,
        Monochromator = Luminescence,
        Cuvette,
        Dual_Wavelength,
        DualLuminescence = Dual_Wavelength,
        MaxSignal,
        // Names the SpecL model (137) uses.
        Lum = Luminescence,
        NormalRLU,
        DualRLU,
        Single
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
        Auto,
        Automatic = Auto,
        Manual,
        User = Manual,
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
        // Names the SpecL settings model (168) uses.
        Normal = Standard,
        Halved,
        Quartered,
        // Names the SpecL model (137) uses.
        Small,
        Large
    }
}
