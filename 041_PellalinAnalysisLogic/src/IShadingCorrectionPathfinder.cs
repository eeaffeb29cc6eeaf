namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Provides the infomation required to locate a file appropriate for the specified wavelength
  /// for performing shading correction.
  /// </summary>
  public interface IShadingCorrectionPathfinder
  {
    /// <summary>
    /// Gets the path to the shading file.
    /// </summary>
    /// <param name="excitationWavelength">The excitation wavelength of the channel being analyzed.</param>
    /// <returns>Path to a shading file.</returns>
    string GetShadingPath(double excitationWavelength);
  }
}
