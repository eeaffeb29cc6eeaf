namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Defines the analysis assays that can be run.
  /// </summary>
  public enum Assay
  {
    /// <summary>
    /// Assay measuring cell counts in a culture.
    /// </summary>
    CellCount = 0,
    
    /// <summary>
    /// Assay measuring cell population growth in a culture.
    /// </summary>
    CellProliferation,

    /// <summary>
    /// Assay measuring the expression of antigenic markers on cells.
    /// </summary>
    MarkerExpression,

    /// <summary>
    /// User-defined assay; its summaries take every object, with no area filter.
    /// </summary>
    Custom,

    /// <summary>
    /// Multi-channel DNA assay with the same settings on each channel.
    /// </summary>
    MultiDnaSame
  }
}
