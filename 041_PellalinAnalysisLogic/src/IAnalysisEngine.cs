using System;
using System.Diagnostics.CodeAnalysis;
using System.Data;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  ///   Defines the interface used to update the user interface and handle analysis interactions (e.g. triggers,
  ///   errors, events, well status updates).
  /// </summary>
  public interface IAnalysisEngine
  {
    /// <summary>
    ///   Starts the analysis process for the given dataset and image processing pipeline.
    /// </summary>
    /// <param name="dataset">The dataset to work on.</param>
    /// <param name="expectedSites">The expected sites.</param>
    /// <param name="handleWellAnalysisCompleted">Callback to call once a well has been fully analyzed.</param>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    void StartWellAnalysis(WellDataset dataset, int expectedSites, Action<DataTable, int> handleWellAnalysisCompleted);

    /// <summary>
    ///   Queues the site plates loaded into a dataset to be processed by the image processing threads.
    /// </summary>
    /// <param name="dataset">The dataset.</param>
    /// <param name="siteX">The site X axis.</param>
    /// <param name="siteY">The site Y axis.</param>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    void QueueSiteProcessing(WellDataset dataset, int siteX, int siteY);

    /// <summary>
    /// Notifies when an error occurs in image processing.
    /// </summary>
    event EventHandler<ErrorEventArgs> ErrorEvent;
  }
}
