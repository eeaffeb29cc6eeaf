namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
  /// <summary>
  /// Interface with SMM shading data - file locations for different channels.
  /// </summary>
  public interface ISmmShadingCorrection
  {
    /// <summary>
    /// Gets the file path to the commissioning shading correction data.
    /// </summary>
    /// <param name="exWavelengthNM">Excitation wavelength in nanometers</param>
    /// <returns>Path to the commissioning shading correction data file</returns>
    string GetShadingCorrectionFilePath(double exWavelengthNM);

    /// <summary>
    /// Gets the file path to the commissioning Dark image data.
    /// This file is used to calibrate away the CCD readout noise.
    /// For each frame we capture the mean zero-illumination readout to 
    /// avoid FPN/thermal artifacts due to EM gain changes.
    /// </summary>
    /// <returns>Dark image</returns>
    string DarkImageFilePath { get; }
  }
}
