namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Provides common interface required to work with the stage positions.
  /// </summary>
  public interface IAnalysisRoiSettings
  {
    /// <summary>
    /// Gets a value indicating whether the analysis Rois (defined by <see cref="IMiniMaxAnalysis.WellRois"/>) 
    /// are supported in the current analysis.
    /// </summary>
    bool AreRoisSupported { get; }

    /// <summary>
    /// Reset well mask to default.
    /// </summary>
    void ResetRoi();

    /// <summary>
    /// Gets a value indicating whether active rois are currently specified and should be used in the assay runs.
    /// </summary>
    bool IsRoiSpecified { get; }
  }
}
