namespace GALRARIX.ImagingDeviceInterface
{
  public delegate void CommunicationMotionStatus(object sender, CommunicationMotionStatusArgs e);
  public delegate void CommunicationActionStatus(object sender, CommunicationActionStatusArgs e);
  public delegate void CommunicationError(object sender, CommunicationErrorEventArgs e);

  public interface IImageProcessingServer
  {
    /// <summary>
    /// entryPoint is the engine that serves requests arriving on hostName and portNumber.
    /// </summary>
    bool StartAutomationServer(string hostName, int portNumber, IRemoteImageEngine entryPoint);
    void Shutdown();

    /// <summary>
    /// Handler for device disconnection
    /// </summary>
    int Disconnect();

    /// <summary>
    /// Event for device error
    /// </summary>
    event CommunicationError DeviceErrorEvent;

    /// <summary>
    /// Notification of a scanning or moving in progress
    /// </summary>
    event CommunicationMotionStatus MotionStatusEvent;

    /// <summary>
    /// Notification of a camera image acquisition in progress
    /// </summary>
    event CommunicationActionStatus ActionStatusEvent;
  }
}
