namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Provides access to the required source values for the defined
  /// user level object analysis summaries.  
  /// </summary>
  public interface ISourceValueCallback
  {
    /// <summary>
    /// Gets total image area measured in pixels.
    /// </summary>
    double TotalPixelCount { get; }

    /// <summary>
    /// Gets calibrated pixel area with respect to image pixel size.
    /// </summary>
    double CalibratedPixelArea { get; }

    /// <summary>
    /// The general type of summary statistic to calculate.
    /// </summary>
    /// <param name="sourceColumnName">The name of the relevant source column in the Pellalin.Summary table.</param>
    /// <param name="summaryStatisticType">The general type of summary statistic to calculate.</param>
    /// <param name="classificationName">The name of the relevant classification in the Pellalin.Summary table.</param>
    /// <returns>The summarized value for the appropriate level of detail.</returns>
    object Summarize(string sourceColumnName, SummaryStatisticType summaryStatisticType, string classificationName);
  }
}
