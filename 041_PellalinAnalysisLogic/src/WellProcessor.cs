using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Security.Permissions;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;
using System.Data;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  ///   Handles information about what data has been collected for a single site/well in a
  ///   <see cref="WellDataset" />, triggers analysis to occur when a site/well is filled, and updates
  ///   the main dataset with the analysis information.
  /// </summary>
  internal class WellProcessor
  {
    private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(WellProcessor));
    private readonly WellDataset _dataset;
    private readonly int _expectedSites;
    private readonly IAnalysisEngine _analysisEngine;
    /// <summary>
    /// Analysis is started once per well, on the first complete site, not per site.
    /// </summary>
    private bool _analysisStarted;

    /// <summary>
    ///   Array of dictionaries per site - the dictionary is indexed by channel step, contains file names
    ///   that arrive for that site.
    /// </summary>
    private readonly Dictionary<int, string>[][] _siteChannelFilenames;

    /// <summary>
    ///   Initializes a new instance of the WellProcessor class.
    /// </summary>
    /// <param name="dataset">The dataset.</param>
    /// <param name="analysisEngine">The analysis engine.</param>
    /// <exception cref="ArgumentNullException">either <paramref name="dataset" /> or <paramref name="analysisEngine" /> are null.</exception>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    public WellProcessor(WellDataset dataset, IAnalysisEngine analysisEngine)
    {
      if (dataset == null)
      {
        throw new ArgumentNullException("dataset");
      }

      if (analysisEngine == null)
      {
        throw new ArgumentNullException("analysisEngine");
      }

      // Initialize the per-site dictionaries of channel file names.
      _siteChannelFilenames = new Dictionary<int, string>[dataset.YSiteCount][];
      for (var row = 0; row < dataset.YSiteCount; row++)
      {
        _siteChannelFilenames[row] = new Dictionary<int, string>[dataset.XSiteCount];
        for (var col = 0; col < dataset.XSiteCount; col++)
        {
          _siteChannelFilenames[row][col] = new Dictionary<int, string>();
        }
      }

      // Calculate the number of sites in a complete well.
      _expectedSites = dataset.XSiteCount * dataset.YSiteCount;

      // Keep a reference to the dataset and analysis engine.
      _dataset = dataset;
      _analysisEngine = analysisEngine;
    }

    /// <summary>
    ///   Adds a plane to the dataset (well) logic object.
    /// </summary>
    /// <param name="siteX">The site X position.</param>
    /// <param name="siteY">The site Y position.</param>
    /// <param name="channelStep">The channel step (i.e. per-channel data).</param>
    /// <param name="fileName">Name of the file with the image for this channel step.</param>
    /// <param name="wellCompleteCallback">
    ///   A method to call with a DataTable containing Cell-level analysis data, if a well is updated
    ///   with data and is now complete (all sites filled, all analysis done).
    /// </param>
    /// <exception cref="ArgumentException">Does not point to a valid data file.</exception>
    /// <exception cref="ArgumentOutOfRangeException">channelStep or siteX/siteY are outside of the valid range.</exception>
    public void AddPlane(int siteX, int siteY, int channelStep, string fileName, Action<DataTable, int> wellCompleteCallback)
    {
      if (string.IsNullOrEmpty(fileName))
      {
        throw new ArgumentException(UserStrings.Error_ArgumentNullOrEmpty, "fileName");
      }

      if ((siteX < 0) || (siteX >= _dataset.XSiteCount))
      {
        throw new ArgumentOutOfRangeException("siteX", UserStrings.Error_SiteCoordinatesOutOfRange);
      }

      if ((siteY < 0) || (siteY >= _dataset.YSiteCount))
      {
        throw new ArgumentOutOfRangeException("siteY", UserStrings.Error_SiteCoordinatesOutOfRange);
      }

      // No lower bound is checked, so a negative channelStep is stored as a key and can make the
      // count match without all channels present.
      if (channelStep >= _dataset.Channels.Count)
      {
        throw new ArgumentOutOfRangeException("channelStep", UserStrings.Error_ChannelOutOfRange);
      }

      // Notes the site image as being filled.
      var channelFilenames = _siteChannelFilenames[siteY][siteX];
      // A repeated channel overwrites the earlier file name without changing Count, so duplicates
      // never trigger processing on their own.
      var siteAlreadyComplete = channelFilenames.Count == _dataset.Channels.Count;
      channelFilenames[channelStep] = fileName;

      // Check to see if the site is finished - if so, proceed with analysis.
      if (!siteAlreadyComplete && channelFilenames.Count == _dataset.Channels.Count)
      {
        _ProcessWellSite(siteX, siteY, wellCompleteCallback, channelFilenames);
      }
    }

    /// <summary>
    ///   Processes the image from a single site(well).
    /// </summary>
    /// <param name="siteX">The site X.</param>
    /// <param name="siteY">The site Y.</param>
    /// <param name="handleWellAnalysisCompleted"></param>
    /// <param name="channelFilenames"></param>
    /// <exception cref="ArgumentNullException">If channelFilenames is null.</exception>
    /// <exception cref="ArgumentOutOfRangeException">channelFilenames or siteX/siteY are out of valid range.</exception>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    private void _ProcessWellSite(
        int siteX,
        int siteY,
        Action<DataTable, int> handleWellAnalysisCompleted,
        Dictionary<int, string> channelFilenames)
    {
      s_log.DebugFormat(CultureInfo.InvariantCulture, "WellProcessor.ProcessWellImage: dataset={0}, siteX={1}, siteY={2}", _dataset.Name, siteX, siteY);

      if (channelFilenames == null)
      {
        throw new ArgumentNullException("channelFilenames");
      }

      if (channelFilenames.Count > _dataset.Channels.Count)
      {
        throw new ArgumentOutOfRangeException("channelFilenames", UserStrings.Error_ChannelOutOfRange);
      }

      if ((siteX < 0) || (siteX >= _dataset.XSiteCount))
      {
        throw new ArgumentOutOfRangeException("siteX", UserStrings.Error_SiteCoordinatesOutOfRange);
      }

      if ((siteY < 0) || (siteY >= _dataset.YSiteCount))
      {
        throw new ArgumentOutOfRangeException("siteY", UserStrings.Error_SiteCoordinatesOutOfRange);
      }

      try
      {
        #region Analysis Engine Started
        if (!_analysisStarted)
        {
          // Flag is set only after StartWellAnalysis succeeds, so a throw there lets the next
          // complete site retry the start.
          _analysisEngine.StartWellAnalysis(_dataset, _expectedSites, handleWellAnalysisCompleted);
          _analysisStarted = true;
        }
        #endregion

        // Add the site files to the dataset.
        _dataset.AddSite(siteX, siteY, channelFilenames);

        #region Metadata
        var dataTable = _dataset.MeasurementManager;

        for (var channelStep = 0; channelStep < channelFilenames.Count; channelStep++)
        {
          dataTable.AddMetadataToDataTable(_dataset.GetSitePlaneLocation(siteX, siteY, channelStep), null);
        }

        dataTable.UpdateDatasetMetadata();
        #endregion

        // Queue the site for analysis.
        _analysisEngine.QueueSiteProcessing(_dataset, siteX, siteY);

        s_log.DebugFormat(CultureInfo.InvariantCulture, "WellProcessor.ProcessWellImage image(s) queued for analysis: dataset={0}, siteX={1}, siteY={2}", _dataset.Name, siteX, siteY);
      }
      catch (PellalinAnalysisAppLogicFailureException ex)
      {
        ExceptionReporter.Reporter.HandleException(ex);
        throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_ProcessWellSite, ex);
      }
      catch (ArgumentOutOfRangeException ex)
      {
        ExceptionReporter.Reporter.HandleException(ex);
        throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_ProcessWellSite, ex);
      }
      catch (InvalidDataException ex)
      {
        ExceptionReporter.Reporter.HandleException(ex);
        throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_ProcessWellSite, ex);
      }
    }
  }
}
