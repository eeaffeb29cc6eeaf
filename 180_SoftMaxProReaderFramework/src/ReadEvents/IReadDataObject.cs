namespace SoftMaxPro.ReaderFramework.ReadEvents
{
  /// <summary>
  /// Marks a data object that a read hands to DataReady listeners inside a ReadDataEventArgs.
  /// </summary>
  public interface IReadDataObject
  {
  }
}
