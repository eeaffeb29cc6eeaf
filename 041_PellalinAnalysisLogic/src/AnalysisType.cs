namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Defines the analysis mode the instrument can run.
  /// </summary>
  public enum AnalysisType
  {
    /// <summary>
    /// No analysis type is selected.
    /// </summary>
    None,
    /// <summary>
    /// The legacy analysis type.
    /// </summary>
    Legacy,
    /// <summary>
    /// The non-splitting analysis type.
    /// </summary>
    NonSplitting,
    /// <summary>
    /// The per object analysis type.
    /// </summary>
    PerObject,
    /// <summary>
    /// The analysis type the setup wizard starts with when channels exist.
    /// </summary>
    FindBrightestPixel,
  }
}
