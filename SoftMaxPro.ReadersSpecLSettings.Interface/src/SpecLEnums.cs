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
        SpectralScan = DualRead,
        Spectral = SpectralScan,
        DualWavelengthEndpoint = DualRead,
        EndpointDual = DualRead,
        Automix = 7,
        // Names the SpecL model (137) uses.
        Spectrum = SpectralScan,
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
        Fluorescence = FL,
        Monochromatic = Luminescence,
        Monochromator = Luminescence,
        Cuvette = 4,
        Dual_Wavelength = FL,
        DualLuminescence = Dual_Wavelength,
        MaxSignal = 3,
        // Names the SpecL model (137) uses.
        Lum = Luminescence,
        NormalRLU = Absorbance,
        DualRLU = Dual_Wavelength,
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
        Halved = High,
        Quartered = Highest,
        // Names the SpecL model (137) uses.
        Small,
        Large
    }
}
