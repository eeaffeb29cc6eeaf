namespace SoftMaxPro.MultiModeSettings
{
    /// <summary>
    /// Spectrum range of a read, and the fixed wavelength of the side that does not sweep.
    /// </summary>
    public interface ISpectrumWavelengthSettings
    {
        double GetSpectrumStartWavelength();
        double GetSpectrumEndWavelength();
        double GetSpectrumStepWavelength();
        double WavelengthValue();
        bool IsExcitationSweepType();
    }
}
