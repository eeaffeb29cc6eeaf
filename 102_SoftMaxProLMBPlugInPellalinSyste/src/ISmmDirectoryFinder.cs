namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
  /// <summary>
  /// Interface for locating the MiniMax data directories.
  /// </summary>
  public interface ISmmDirectoryFinder
  {
    /// <summary>
    /// Gets the MiniMax directory.
    /// </summary>
    string MiniMaxDirectory { get; }

    /// <summary>
    /// Gets the folder that error files are written to.
    /// </summary>
    string ErrorFileFolder { get; }

    /// <summary>
    /// Gets the directory of the current MiniMax calibration.
    /// </summary>
    string CurrentMiniMaxCalDirectory { get; }
  }
}
