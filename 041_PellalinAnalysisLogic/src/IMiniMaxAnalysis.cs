using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using Pellalin.Transforms;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// An interface that links UI elements to the Mini-Max parameter model.
  /// </summary>
  public interface IMiniMaxAnalysis : IParameterBase, IAnalysisRoiSettings
  {
    #region -- Properties --

    /// <summary>
    /// Gets the name of the currently selected analysis.
    /// </summary>
    ValueParameter<string> Name { get; }

    /// <summary>
    /// Gets the currently selected analysis type.
    /// </summary>
    FixedEnumParameter<AnalysisType> AnalysisType { get; }
    
    /// <summary>
    /// Gets the name of the "Shared Display Settings" preference - this is the preference
    /// used to store the PellalinSolid settings so all analyses use the same PellalinSolid settings.
    /// </summary>
    ValueParameter<string> SharedDisplaySettings { get; }

    /// <summary>
    /// Gets a value indicating whether classification analysis is active if this analysis implements it.
    /// </summary>
    bool IsClassificationEnabled { get; }

    /// <summary>
    /// Gets a collection of MiniMaxAnalysisStep objects for the currently selected analysis.
    /// </summary>
    IList<IMiniMaxAnalysisStep> Steps { get; }

    /// <summary>
    /// Returns the analysis step for the specified type from the active steps.
    /// </summary>
    /// <typeparam name="T">IMiniMaxAnalysisStep interface type being requested.</typeparam>
    /// <returns>IMiniMaxStep if available, else raises an InvalidOperationException</returns>
    T GetStep<T>();

    /// <summary>
    /// Gets a value indicating whether the current analysis supports selecting a wavelength.
    /// </summary>
    bool HasWavelengthSelection { get; }

    /// <summary>
    /// Gets the wavelength currently selected for Find in this analysis.
    /// </summary>
    ValueParameter<double> SelectedWavelengthForFind { get; }

    /// <summary>
    /// Gets the collection of summary measurements that are currently available for the active workflow.
    /// </summary>
    SelectableCollectionParameter<SummaryMeasurementInfo> AvailableSummaryMeasurements { get; }

    /// <summary>
    /// Gets the value representing the segmentation setting source (i.e what process created the segmentation settings being
    /// used by this analysis).
    /// </summary>
    ValueParameter<string> SegmentationSettingSource { get; }

    /// <summary>
    /// Gets a value showing when the segmentation settings were recorded.
    /// </summary>
    ValueParameter<string> SegmentationSettingDateTime { get; }
    #endregion

    #region -- Methods --

    /// <summary>
    /// Update the collection of summary measurements that are currently available for the active workflow.
    /// </summary>
    /// <param name="inputParameters">The input parameters to use to refresh the summary measurements.</param>
    void UpdateAvailableSummaryMeasurements(IAnalysisInputParameters inputParameters);

    /// <summary>
    /// Based on the current selection, create the collection of summary measurements that are selected.
    /// </summary>
    /// <returns>The collection of summary measurements.</returns>
    IEnumerable<ISummaryMeasurement> BuildCollectionOfSummaryMeasurements();

    /// <summary>
    /// Sorts the collection of summary measurements based on a consistent order to display in.
    /// </summary>
    /// <param name="availableSummaryMeasurements">The collection of summary measurements.</param>
    /// <returns>The sorted collection of summary measurements.</returns>
    IEnumerable<SummaryMeasurementInfo> GetSortedSummaryMeasurements(
          IEnumerable<SummaryMeasurementInfo> availableSummaryMeasurements);

    /// <summary>
    /// Returns the current settings of the model as a assembly configuration readable string.
    /// </summary>
    /// <returns>Assembly configuration string.</returns>
    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
    string GetConfigurationString();

    /// <summary>
    /// Loads the specified configuration from the xml element.
    /// </summary>
    /// <param name="xmlElement">The XElement containing configuration items.</param>
    void LoadConfiguration(XElement xmlElement);
    #endregion

    /// <summary>
    /// Collection of site regions of interest. These are synchronized across all channels.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly")]
    CollectionParameter<SiteRoi> WellRois { get; }
  }
}
