namespace Pellalin.Analysis.Logic.AnalysisSettings
{
  /// <summary>
  /// An interface for secondary objects to store the associated 
  /// values for a particular IMeasurementAttribute.
  /// </summary>
  public interface IAttributeValue : IMeasurementAttribute
  {
    /// <summary>
    /// Gets the current value of the IMeasurementAttribute.
    /// </summary>
    object Value { get; }
  }
}
