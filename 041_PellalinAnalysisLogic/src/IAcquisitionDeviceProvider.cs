using System.Diagnostics.CodeAnalysis;
using GALRARIX.ImageAcquisitionInterface;
using GALRARIX.ImagingDeviceInterface;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// An interface that that instantiates image acquisition interfaces full of image analysis data.
  /// </summary>
  public interface IAcquisitionDeviceProvider
  {
    /// <summary>
    /// Gets an instantiated image acquisition interface for live measurements.
    /// </summary>
    /// <returns>An initialized acquisition device.</returns>
    [SuppressMessage("Microsoft.Design", "CA1024:ChangeMethodToProperty")]
    IImageAcquisitionInterface GetAcquisitionDevice();

    /// <summary>
    /// Gets an instantiated image acquisition interface for experiment analysis.
    /// </summary>
    /// <param name="imageTagProcessor">IImageTagProcessor object.</param>
    /// <param name="experimentInfo">Experiment info state object.</param>
    /// <returns>An initialized acquisition device.</returns>
    [SuppressMessage("Microsoft.Design", "CA1024:ChangeMethodToProperty")]
    IImageAcquisitionInterface GetExistingExperimentAcquisitionDevice(IImageTagProcessor imageTagProcessor, ExperimentInfo experimentInfo);
  }
}
