namespace SoftMaxPro.ReaderFramework.ReadEvents
{
  /// <summary>
  /// This interface defines the read data object for image files.
  /// </summary>
  public interface IReadImageDataPath : IReadDataObject
  {
    /// <summary>
    /// Path to an image file produced during a read.
    /// </summary>
    string DataPath { get; }
  }
}
