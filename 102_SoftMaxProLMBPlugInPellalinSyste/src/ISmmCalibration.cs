using System;
using System.Collections.Generic;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
  /// <summary> Interface class for accessing SMM Calibration data. </summary>
  public interface ISmmCalibration
  {
    /// <summary>
    /// Method to get the actual, calibrated LED for an excitation wavelength
    /// </summary>
    /// <param name="exWavelength">Excitation wavelength associated with the LED to be retrieved</param>
    /// <returns>an SmmExcitationLED object</returns>
    ISmmExcitationLED GetExcitationLED(ISmmWavelength exWavelength);

    /// <summary>
    /// Method to get the actual, calibrated emission filter for an emission wavelength
    /// </summary>
    /// <param name="emWavelength">emission wavelength associated with the LED to be retrieved</param>
    /// <returns>an SmmEmissionFilter object</returns>
    ISmmEmissionFilter GetEmissionFilter(ISmmWavelength emWavelength);

    /// <summary>
    /// Gets a collection of all calibrated emission filter arranged in their wheel position.
    /// </summary>
    /// <returns></returns>
    IEnumerable<ISmmEmissionFilter> GetAllEmissionFilters();

    /// <summary>
    /// Method to get the collection of all emission wavelengths associated with a filter position
    /// </summary>
    /// <param name="emissionFilter"></param>
    /// <returns></returns>
    IEnumerable<ISmmWavelength> GetEmissionWavelengths(ISmmEmissionFilter emissionFilter);

    /// <summary>
    /// Gets the focus offset associated with the emission wavelength filter.
    /// </summary>
    /// <param name="emWavelength">The filter.</param>
    /// <returns>The offset, in um, between this emission wavelength and the focus position associated with the excitation channel.</returns>
    /// <exception cref="ArgumentOutOfRangeException">Emission wavelength is not valid</exception>
    double GetFocusOffsetUM(ISmmWavelength emWavelength);

    /// <summary>
    /// Gets the focus temperature offset in C associated with the emission wavelength filter.
    /// </summary>
    /// <param name="emWavelength">The filter.</param>
    /// <returns>The offset, in C, between this emission wavelength and the focus position associated with the excitation channel.</returns>
    /// <exception cref="ArgumentOutOfRangeException">Emission wavelength is not valid</exception>
    double GetFocusOffsetTemperatureC(ISmmWavelength emWavelength);

    /// <summary>
    /// Gets the A1 X Plate Offset/Well 1 X Offset (in UM)
    /// </summary>
    double A1XOffsetUM { get; }

    /// <summary>
    /// Gets the A1 Y Plate Offset/Well 1 Y Offset (in UM)
    /// </summary>
    double A1YOffsetUM { get; }

    /// <summary>
    /// Gets the Focus Offset microMeters for well bottom thickness.
    /// </summary>
    double FocusOffsetWellBottomThicknessUM { get; }

    /// <summary>
    /// Gets Maximum exposure time in millisecond for TopLeft image.
    /// </summary>
    int MaximumTLExposureMS { get; }
  }
}
