/*
 * Each protocol's Setup call prepares its read and returns the resulting protocol settings.
 */
namespace SoftMaxPro.MultiModeRead.Protocols
{
  internal interface IProtocol
  {
    IProtocolSettings Setup();
  }
}
