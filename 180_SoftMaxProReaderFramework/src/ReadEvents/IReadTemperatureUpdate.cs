/*
 * Read data object exposing a single temperature reading as a float.
 */
namespace SoftMaxPro.ReaderFramework.ReadEvents
{
  public interface IReadTemperatureUpdate : IReadDataObject
  {
    float Temperature { get; }
  }
}
