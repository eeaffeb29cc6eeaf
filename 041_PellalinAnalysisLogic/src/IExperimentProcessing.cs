using System;
using GALRARIX.ImageAcquisitionInterface;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Defines an interface for processing the experiment based on incoming image tags.
  /// </summary>
  public interface IExperimentProcessing : IDisposable
  {
    /// <summary>
    /// An event raised when the plate analysis has concluded.
    /// </summary>
    event EventHandler ExperimentComplete;
    
    /// <summary>
    /// Event is raised when the error occured.
    /// </summary>
    event EventHandler<ErrorEventArgs> ErrorEvent;

    /// <summary>
    /// Saves the image stored in the tag to file and queues it up to be processed by a 
    /// processing thread.
    /// </summary>
    /// <param name="imageArgs">The image information.</param>
    void SaveImageAndQueueProcessing(ImageReadyEventArgs imageArgs);

    /// <summary>
    /// Starts image processing on the experiment.
    /// </summary>
    /// <returns>true on success.</returns>
    bool StartProcessing();

    /// <summary>
    /// Determines whether image processing is running.
    /// </summary>
    /// <returns>true if image processing is running.</returns>
    bool IsRunning();

    /// <summary>
    /// Sends a stop acquisition command to the imaging device.
    /// </summary>
    void StopExperiment();
  }
}
