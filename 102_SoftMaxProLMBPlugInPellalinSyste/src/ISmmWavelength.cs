using System.Collections.Generic;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
  /// <summary>
  /// Interface object for reading SMM wavelength data
  /// </summary>
  public interface ISmmWavelength
  {
    /// <summary>
    /// Gets the name of the wavelength
    /// </summary>
    string ID { get; }

    /// <summary>
    /// Gets the center wavelength IN NANOMETERS.
    /// </summary>
    double CenterWavelengthNM { get; }

    /// <summary>
    /// Gets the passband centered around CenterWavelengthNM in which NOMINAL transmission is at least 50%.
    /// </summary>
    double PassbandNM { get; }
  }

  /// <summary>
  /// Interface object that reads the wavelengths exposed for SMM 5.5
  /// </summary>
  public interface ISmmWavelengths
  {
    /// <summary>
    /// Gets the list of defined excitation wavelengths.
    /// </summary>
    IEnumerable<ISmmWavelength> ExcitationWavelengths { get;  }

    /// <summary>
    /// Gets the list od defined emission wavelengths.
    /// </summary>
    IEnumerable<ISmmWavelength> EmissionWavelengths { get; }

    /// <summary>
    /// Gets the SmmWavelength object associated with our Top Left imaging (uses a white LED)
    /// </summary>
    ISmmWavelength ExcitationWavelengthTL { get; }
  }
}
