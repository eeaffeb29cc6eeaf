namespace GALRARIX.ImagingDeviceInterface
{
  /// <summary>
  /// A command sent to the imaging device; carried by CommunicationMotionStatusArgs.
  /// </summary>
  public interface IImageCommand
  {
  }
}
