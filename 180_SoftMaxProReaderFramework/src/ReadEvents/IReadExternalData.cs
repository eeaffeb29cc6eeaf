namespace SoftMaxPro.ReaderFramework.ReadEvents
{
  using ReaderInterface;

  /// <summary>
  /// This interface defines the read data object for external data.
  /// </summary>
  public interface IReadExternalData : IReadDataObject
  {
    /// <summary>
    /// Returns the stored external data as set, which may be null.
    /// </summary>
    IExternalData GetExternalData();
    
    /// <summary>
    /// Only the incoming external data object is returned from Read1 engine, 
    /// but we need to tell the SMP application meta data related to that incoming data.
    /// </summary>
    bool IsToAppend { get; }
  }
}
