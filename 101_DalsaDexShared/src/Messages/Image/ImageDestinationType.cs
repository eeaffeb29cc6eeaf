namespace DalsaDex.Shared.Messages.Image
{
  /// <summary>
  /// Chooses which folder tree image files are read from or written to.
  /// </summary>
  public enum ImageDestinationType
  {
    /// <summary>
    /// Build into Acqusition folder structure.
    /// </summary>
    ForAcquisition,

    /// <summary>
    ///  Build into Analysis folder structure
    /// </summary>
    ForAnalysis,
  }
}
