/*
 * Read data object that carries a whole ReadEventArgs instance.
 */
namespace SoftMaxPro.ReaderFramework.ReadEvents
{
  public interface IReadEventData : IReadDataObject
  {
    ReadEventArgs ReadEventArgs { get; }
  }
}
