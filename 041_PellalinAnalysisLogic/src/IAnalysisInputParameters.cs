using System.Collections.Generic;
using GALRARIX.ImagingDeviceInterface;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// An interface that provides the properties needed to specify a collection of ChannelInfos
  /// to analyze.
  /// </summary>
  public interface IAnalysisInputParameters
  {
    /// <summary>
    /// Gets the list of Channel objects that the pipeline should be run for.
    /// </summary>
    IList<ChannelInfo> Channels { get; }
  }
}
