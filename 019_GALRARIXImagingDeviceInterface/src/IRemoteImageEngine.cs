using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.ImagingDeviceInterface 
{
  /// <summary>
  /// Zero means success and every rejection is negative, so callers can test the sign.
  /// </summary>
  public enum RejectionCode
  {
    [System.Runtime.Serialization.EnumMember]
    Success = 0,
    [System.Runtime.Serialization.EnumMember]
    Unknown = -1,
    [System.Runtime.Serialization.EnumMember]
    InstrumentNotReady = -2,
    [System.Runtime.Serialization.EnumMember]
    InvalidParam = -3,
    [System.Runtime.Serialization.EnumMember]
    ExperimentDoesNotExist = -4
  }

  public interface IRemoteImageEngine
  {
    /// <summary>
    /// Asynchronous Callbacks
    /// </summary>
    event ExperimentDatasetNotificationEvent ExperimentDatasetCreated;
    event ExperimentCompeletedEvent ExperimentDone;
    event RemoteNotificationEvent CommandDone;
    event RemoteErrorNotificationEvent ErrorNotification;
    event ImageResultNotification ImageNotificaton;
  
    /// <summary>
    /// Lets the host push an error into the engine; the engine reports its own errors through
    /// ErrorNotification.
    /// </summary>
    void Error(IComponentError error);

    RejectionCode Initialize();

    RejectionCode StopExperiment();

    /// <summary>
    /// Creates or updates an experiment given the experiment parameters
    /// </summary>
    /// <param name="experimentParameters">Describes the experiment, acquisition and anaysis parameters</param>
    RejectionCode CreateExperiment(CreateExperimentParams experimentParameters, out NewExperimentParams experimentOut);

    RejectionCode ProcessDataset(ProcessDatasetParams processDataset);

    RejectionCode ExperimentExists(NewExperimentParams experimentParameters, out ExperimentExistsParams valueOut);

    /// <summary>
    /// Passed by ref so the caller supplies the object and the engine fills it in.
    /// </summary>
    RejectionCode GetInstrumentStatus(ref ImagingSystemStatus systemStatus);

    RejectionCode GetInstrumentInfo(ref ImagingSystemInfo systemInfo);

    /// <summary>
    /// Acquires and returns the requested images. 
    /// </summary>
    /// <param name="imageParameters">describes the images that need to be acquired with</param>
    RejectionCode RequestImages(RequestImageParams imageParameters);

    /// <summary>
    /// Takes ProcessDatasetParams rather than GetDatasetImagesParams.
    /// </summary>
    RejectionCode RequestDatasetImages(ProcessDatasetParams imageParameters);

    /// <summary>
    /// Tells the engine about a change in the link state; false means the device is gone.
    /// </summary>
    void DeviceConnected(bool connected);
  }
}
