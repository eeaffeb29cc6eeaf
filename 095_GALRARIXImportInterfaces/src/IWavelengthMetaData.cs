using System.Collections.Generic;

namespace GALRARIX.Import.Interfaces
{
  /// <summary>
  /// Provides all information about how wavelengths were selected.
  /// Only applicable if spectral readings were performed. Check <see cref="IReadMetaData.IsSpectralData" />.
  /// </summary>
  public interface IWavelengthMetaData
  {
    /// <summary>
    /// The fixed set of wavelengths used to measure.
    /// </summary>
    /// <returns>The list of wavelengths in nm.</returns>
    IEnumerable<double> GetMeasureWavelengths();
    /// <summary>
    /// The starting value of all wavelengths used to measure spectral data.
    /// </summary>
    /// <returns>The starting wavelength.</returns>
    double GetSpectrumSweepStartWavelength();
    /// <summary>
    /// The ending value of all wavelengths used to measure spectral data.
    /// </summary>
    /// <returns>The ending wavelength.</returns>
    double GetSpectrumSweepEndWavelength();
    /// <summary>
    /// The value used to calculate the next wavelength to measure dynamically.
    /// Each next wavelength is the last wavelength plus steps until the
    /// end wavelength has been reached or passed.
    /// </summary>
    /// <returns>The step value of each next wavelength to measure.</returns>
    double GetSpectrumSweepStepValue();
    /// <summary>
    /// Determines whether or not a sweep was in emission wavelength mode,
    /// i.e. not in excitation mode.
    /// </summary>
    bool IsEmissionSweep();
    /// <summary>
    /// The wavelength that will always be measured and inserted into the wavelength
    /// sequence if - during the dynamic wavelength sweep - neither the spectrum sweep end value nor the
    /// spectrum sweep step value have yet been reached.
    /// </summary>
    /// <returns>A static "favorite" wavelength.</returns>
    double GetSpectrumSweepFixedWavelength();
    /// <summary>
    /// The list of excitation wavelengths that may be used for filtering the emission values.
    /// </summary>
    /// <returns>The list of excitation wavelengths in nm.</returns>
    IEnumerable<double> GetExcitationWavelengths();
    /// <summary>
    /// The list of cut off wavelengths that may be used for filtering the emission rays.
    /// </summary>
    /// <returns>The list of cut off wavelengths in nm.</returns>
    IEnumerable<double> GetCutOffWavelengths();
  }
}
