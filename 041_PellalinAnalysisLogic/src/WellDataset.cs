using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using BelleRo.ExperimentManager;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Transforms;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  ///   Implements the <see cref="BelleRo.ExperimentManager.Dataset" /> class and adds
  ///   site information to the dataset.
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
  public class WellDataset : Dataset
  {
    /// <summary>
    ///   Creates a new well dataset with default channel info and no stage steps.
    /// </summary>
    /// <param name="dataDirectory">The directory path in which to save the dataset.</param>
    /// <param name="thumbnailDirectory">The thumbnail directory in which to save a preview snippet of the dataset.</param>
    /// <param name="datasetName">Name of the dataset.</param>
    /// <param name="infoFileName">Name of the metadata file.</param>
    /// <param name="xSiteCount">Number of X sites.</param>
    /// <param name="ySiteCount">Number of Y sites.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException">xSiteCount or ySiteCount is not positive.</exception>
    /// <exception cref="ArgumentException"><paramref name="dataDirectory" />, <paramref name="thumbnailDirectory" />,
    ///   datasetName or <paramref name="infoFileName" /> is null or empty.</exception>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    public static WellDataset Create(string dataDirectory, string thumbnailDirectory, string datasetName, string infoFileName, int xSiteCount, int ySiteCount)
    {
      if (string.IsNullOrEmpty(dataDirectory))
      {
        throw new ArgumentException(UserStrings.Error_ArgumentNullOrEmpty, "dataDirectory");
      }

      if (string.IsNullOrEmpty(thumbnailDirectory))
      {
        throw new ArgumentException(UserStrings.Error_ArgumentNullOrEmpty, "thumbnailDirectory");
      }

      if (string.IsNullOrEmpty(datasetName))
      {
        throw new ArgumentException(UserStrings.Error_ArgumentNullOrEmpty, "datasetName");
      }

      if (string.IsNullOrEmpty(infoFileName))
      {
        throw new ArgumentException(UserStrings.Error_ArgumentNullOrEmpty, "infoFileName");
      }

      if (xSiteCount <= 0)
      {
        throw new ArgumentOutOfRangeException("xSiteCount", UserStrings.Error_SiteNumberOutOfRange);
      }

      if (ySiteCount <= 0)
      {
        throw new ArgumentOutOfRangeException("ySiteCount", UserStrings.Error_SiteNumberOutOfRange);
      }

      // The base factory builds the instance by type, so the cast only yields null if that factory
      // returns something other than a WellDataset; in that case the null is passed through
      // without site dimensions.
      var result = Create(typeof(WellDataset), dataDirectory, thumbnailDirectory, datasetName, infoFileName) as WellDataset;

      if (result != null)
      {
        // Site dimensions are set after the base Create returns, so anything the base factory does
        // during construction sees the default 1 x 1 grid.
        result.SetSiteDimensions(xSiteCount, ySiteCount);
      }

      return result;
    }
    
    /// <summary>
    /// Same checks as the other overloads, plus stage steps may be zero; infoFileName is not taken
    /// here, and the stage step count is passed to the base independently of xSiteCount *
    /// ySiteCount.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    public static WellDataset Create(
        string dataDirectory, 
        string thumbnailDirectory, 
        string datasetName, 
        IList<Channel> channelInfo, 
        int numberOfZSteps, 
        int numberOfStageSteps, 
        int xSiteCount, 
        int ySiteCount)
    {
      if (string.IsNullOrEmpty(dataDirectory))
      {
        throw new ArgumentException(UserStrings.Error_ArgumentNullOrEmpty, "dataDirectory");
      }

      if (string.IsNullOrEmpty(thumbnailDirectory))
      {
        throw new ArgumentException(UserStrings.Error_ArgumentNullOrEmpty, "thumbnailDirectory");
      }

      if (string.IsNullOrEmpty(datasetName))
      {
        throw new ArgumentException(UserStrings.Error_ArgumentNullOrEmpty, "datasetName");
      }

      if (channelInfo == null)
      {
        throw new ArgumentNullException("channelInfo");
      }

      if (xSiteCount <= 0)
      {
        throw new ArgumentOutOfRangeException("xSiteCount", UserStrings.Error_SiteNumberOutOfRange);
      }

      if (ySiteCount <= 0)
      {
        throw new ArgumentOutOfRangeException("ySiteCount", UserStrings.Error_SiteNumberOutOfRange);
      }

      // Zero Z steps is accepted; only negative counts are rejected.
      if (numberOfZSteps < 0)
      {
        throw new ArgumentOutOfRangeException("numberOfZSteps", UserStrings.Error_ZStepNumberOutOfRange);
      }

      if (numberOfStageSteps < 0)
      {
        throw new ArgumentOutOfRangeException("numberOfStageSteps", UserStrings.Error_StageStepNumberOutOfRange);
      }

      var result = Create(typeof(WellDataset), dataDirectory, thumbnailDirectory, datasetName, channelInfo, numberOfZSteps, numberOfStageSteps) as WellDataset;

      if (result != null)
      {
        result.SetSiteDimensions(xSiteCount, ySiteCount);
      }

      return result;
    }

    /// <summary>
    ///   Creates a new well dataset with the given channel info and no stage steps.
    /// </summary>
    /// <param name="dataDirectory">The directory path in which to save the dataset.</param>
    /// <param name="thumbnailDirectory">The directory in which to save a preview snippet of the dataset.</param>
    /// <param name="datasetName">Name of the dataset.</param>
    /// <param name="channelInfo">The channel info.</param>
    /// <param name="numberOfZSteps">The number of Z steps.</param>
    /// <param name="xSiteCount">Number of X sites.</param>
    /// <param name="ySiteCount">Number of Y sites.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException">xSiteCount or ySiteCount is not positive.</exception>
    /// <exception cref="ArgumentException"><paramref name="dataDirectory" />, <paramref name="thumbnailDirectory" />,
    ///   or <paramref name="datasetName" />  is null or empty.
    /// </exception>
    /// <exception cref="ArgumentNullException">channelInfo is null.</exception>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
    public static WellDataset Create(
        string dataDirectory,
        string thumbnailDirectory,
        string datasetName,
        IList<Channel> channelInfo,
        int numberOfZSteps,
        int xSiteCount,
        int ySiteCount)
    {
      if (string.IsNullOrEmpty(dataDirectory))
      {
        throw new ArgumentException(UserStrings.Error_ArgumentNullOrEmpty, "dataDirectory");
      }

      if (string.IsNullOrEmpty(thumbnailDirectory))
      {
        throw new ArgumentException(UserStrings.Error_ArgumentNullOrEmpty, "thumbnailDirectory");
      }

      if (string.IsNullOrEmpty(datasetName))
      {
        throw new ArgumentException(UserStrings.Error_ArgumentNullOrEmpty, "datasetName");
      }

      if (channelInfo == null)
      {
        throw new ArgumentNullException("channelInfo");
      }

      if (xSiteCount <= 0)
      {
        throw new ArgumentOutOfRangeException("xSiteCount", UserStrings.Error_SiteNumberOutOfRange);
      }

      if (ySiteCount <= 0)
      {
        throw new ArgumentOutOfRangeException("ySiteCount", UserStrings.Error_SiteNumberOutOfRange);
      }

      if (numberOfZSteps < 0)
      {
        throw new ArgumentOutOfRangeException("numberOfZSteps", UserStrings.Error_ZStepNumberOutOfRange);
      }

      var result = Create(typeof(WellDataset), dataDirectory, thumbnailDirectory, datasetName, channelInfo, numberOfZSteps) as WellDataset;

      if (result != null)
      {
        result.SetSiteDimensions(xSiteCount, ySiteCount);
      }

      return result;
    }

    /// <summary>
    ///   Gets the "X" site count (the number of sites per row).
    /// </summary>
    /// <value>The number of sites in the x direction.</value>
    public int XSiteCount
    {
      get
      {
        return _xSiteCount;
      }

      private set
      {
        _xSiteCount = value;
      }
    }

    /// <summary>
    ///   Gets the "Y" site count (the number of sites per column).
    /// </summary>
    /// <value>The number of sites in the y direction.</value>
    public int YSiteCount
    {
      get
      {
        return _ySiteCount;
      }

      private set
      {
        _ySiteCount = value;
      }
    }

    /// <summary>
    ///   Sets the X and Y site counts.  Should only be called when generating a dataset
    ///   in-memory for delivery to the client.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <exception cref="InvalidDataException">Either <paramref name="x" /> or <paramref name="y" /> are invalid.</exception>
    internal void SetSiteDimensions(int x, int y)
    {
      // Repeats the factory checks because this is internal and can be reached without them; it
      // throws InvalidDataException rather than ArgumentOutOfRangeException.
      if ((x <= 0) || (y <= 0))
      {
        throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, UserStrings.Error_InvalidData, x, y));
      }

      XSiteCount = x;
      YSiteCount = y;
    }

    protected override void InitializeSpecific()
    {
      // File names derive from Name, so a dataset named "A01" is written as "A01.dataset" with
      // database "A01.db".
      FileName = Name + ".dataset";
      InfoFile.DatabaseFileName = Name + ".db";
    }

    /// <summary>
    ///   Adds site image(s) to a well dataset on disk.
    /// </summary>
    /// <param name="x">The site X location.</param>
    /// <param name="y">The site Y location.</param>
    /// <param name="channelFileNames">The list of files to link into the dataset.
    /// </param>
    /// <exception cref="ArgumentNullException">channelFileNames == null</exception>
    /// <exception cref="ArgumentOutOfRangeException">The site or channel count is out of range.</exception>
    public void AddSite(int x, int y, Dictionary<int, string> channelFileNames)
    {
      if ((x < 0) || (x >= XSiteCount))
      {
        throw new ArgumentOutOfRangeException("x", UserStrings.Error_SiteCoordinatesOutOfRange);
      }

      if ((y < 0) || (y >= YSiteCount))
      {
        throw new ArgumentOutOfRangeException("y", UserStrings.Error_SiteCoordinatesOutOfRange);
      }

      if (channelFileNames == null)
      {
        throw new ArgumentNullException("channelFileNames");
      }

      // Channels are read by key 0..Count-1 below, so the dictionary must hold contiguous keys
      // from zero; a missing key throws KeyNotFoundException, which is not caught here.
      if ((channelFileNames.Count == 0) || (channelFileNames.Count > NumberOfChannelSteps))
      {
        throw new ArgumentOutOfRangeException("channelFileNames", UserStrings.Error_ChannelOutOfRange);
      }

      // A "site" is really a Dataset stage step.
      var stageStep = StageFromSite(x, y);

      // Only ExperimentManagerFailureException is wrapped; InvalidDataException from an empty path
      // escapes unwrapped, after the open stage step has been ended without raising the dataset
      // changed event.
      var stageStepOpen = false;
      try
      {
        StartAddStageStep(stageStep);
        stageStepOpen = true;

        for (var channelNumber = 0; channelNumber < channelFileNames.Count; channelNumber++)
        {
          // Fail if there's no file to point to 
          // (i.e. this site is missing this channel image).
          var channelFilePath = channelFileNames[channelNumber];
          // Empty or null entries mean the site is missing that channel image, so the whole site
          // is rejected.
          if (string.IsNullOrEmpty(channelFilePath))
          {
            throw new InvalidDataException(UserStrings.Error_ImagePath);
          }

          // Time point and Z index are always 0 for site images; only channel and stage vary.
          var planeLocation = new PlaneLocation(0, 0, channelNumber, stageStep);
          ((DatasetInfoFile)InfoFile).LinkLocation(planeLocation.ToTuple(), channelFilePath);
        }

        stageStepOpen = false;
        EndAddStageStep(true);
      }
      catch (ExperimentManagerFailureException e)
      {
        ExceptionReporter.Reporter.HandleException(e);
        throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_AddSiteImage, e);
      }
      finally
      {
        if (stageStepOpen)
        {
          EndAddStageStep(false);
        }
      }
    }

    /// <summary>
    ///   Gets the plane location of a specific single image in the dataset, based on its site location and channel step.
    /// </summary>
    /// <param name="x">The site X axis.</param>
    /// <param name="y">The site Y axis.</param>
    /// <param name="channel">The channel step number.</param>
    /// <returns>
    ///   The <see cref="PlaneLocation" /> of the specified image in the Dataset.
    /// </returns>
    public SinglePlaneLocation GetSitePlaneLocation(int x, int y, int channel)
    {
      // Checked first so an empty channel list reports no images rather than a channel range
      // error.
      if (NumberOfChannelSteps == 0)
      {
        throw new InvalidOperationException(UserStrings.Error_NoImagesExistInWell);
      }

      if ((x >= XSiteCount) || (x < 0))
      {
        throw new ArgumentOutOfRangeException("x", UserStrings.Error_SiteCoordinatesOutOfRange);
      }

      if ((y >= YSiteCount) || (y < 0))
      {
        throw new ArgumentOutOfRangeException("y", UserStrings.Error_SiteCoordinatesOutOfRange);
      }

      if ((channel >= NumberOfChannelSteps) || (channel < 0))
      {
        throw new ArgumentOutOfRangeException("channel", UserStrings.Error_ChannelOutOfRange);
      }

      var stageStep = StageFromSite(x, y);

      var planeLocation = new SinglePlaneLocation(
          zStep: 0, 
          timeStep: 0, 
          channelStep: channel, 
          stageStep: stageStep);
      return planeLocation;
    }

    #region StageFromSite
    /// <summary>
    /// Calculates the Dataset stageStep value given the site (x,y);
    /// </summary>
    /// <param name="x">[D&lt;0&gt; Col&lt;1&gt; X].</param>
    /// <param name="y">[D&lt;0&gt; Row&lt;1&gt; Y].</param>
    public int StageFromSite(int x, int y)
    {
      return (y * XSiteCount) + x;
    }
    #endregion

    #region Data Members
    /// <summary>
    /// Defaults to a 1 x 1 grid until SetSiteDimensions runs.
    /// </summary>
    private int _xSiteCount = 1;
    private int _ySiteCount = 1;
    #endregion
  }
}
