using System;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
  /// <summary>
  /// Factory interface for sharing calibration upgrades across smm and sdk.
  /// The caller can retrieve the data from the current cal, which will contain calibration
  /// info for the current cal version as well as legacy cal objects, which it will store. 
  /// </summary>
  public interface ISmmCalibrationFactory
  {
    /// <summary>
    /// Gets the v05 smm200 factory wavelengths object
    /// </summary>
    /// <returns></returns>
    ISmmWavelengths GetV0SMM200Wavelengths();

    /// <summary>
    /// Factory method to create the simulation calibration files using the latest
    /// version of the calibration upgrade.</summary>
    /// <returns>Creates all new simulation cal files</returns>
    int CreateSimulationCalibrationFiles(ISmmDirectoryFinder smmCalDirFinder = null);

    /// <summary>
    /// Returns the SmmCalibration object within the calibration file, in case callers
    /// need access to properties that are not exposed via the factory.
    /// </summary>
    ISmmCalibration GetMiniMaxCal();

    /// <summary>
    /// Gets (and caches) the wavelength data for the attached configuration.
    /// </summary>
    /// <returns></returns>
    ISmmWavelengths GetWavelengths();

    /// <summary>
    /// Gets (but doesn't cache) the SmmShadingCorrection object for the attached configuration.
    /// </summary>
    /// <returns>Shading Correction Object</returns>
    ISmmShadingCorrection GetShadingCorrection();

    /// <summary>
    /// Clears down this serialized instance of minimax calibration,
    /// resetting to the current version and a fresh file path
    /// Should never throw an exception
    /// </summary>
    void ClearMiniMaxCalibration();
  }
}
