namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
  /// <summary>
  /// Interface class for accessing SMM Calibration excitation LED data
  /// </summary>
  public interface ISmmExcitationLED
  {
    /// <summary>
    /// The excitation channel associated with this LED
    /// </summary>
    ExcitationChannel Channel { get; }

    /// <summary>
    /// The power of the LED associated with this excitation channel. [1..16]
    /// </summary>
    int Power { get; }

    /// <summary>
    /// The center wavelength of the LED associated with this excitation channel, in nanometers.
    /// NOT a measured value.
    /// </summary>
    double CenterWavelengthNM { get; }
  }
}
