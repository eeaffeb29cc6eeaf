namespace Pellalin.Analysis.Logic.AnalysisSettings
{
  /// <summary>
  /// An interface that indicates if an IMeasurementAttribute has been selected or not.
  /// </summary>
  public interface IMeasurementAttributeProperty : IMeasurementAttribute
  {
    /// <summary>
    /// Gets a value indicating whether this instance has been selected.
    /// </summary>
    bool IsSelected { get; }
  }
}
