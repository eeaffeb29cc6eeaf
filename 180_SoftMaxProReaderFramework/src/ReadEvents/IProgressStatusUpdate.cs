/*
 * Read data object that exposes a progress status string to handlers.
 */
namespace SoftMaxPro.ReaderFramework.ReadEvents
{
  public interface IProgressStatusUpdate : IReadDataObject
  {
    string Status { get; }
  }
}
