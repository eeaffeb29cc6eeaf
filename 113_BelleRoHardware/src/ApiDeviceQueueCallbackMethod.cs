/*
 * Declares the callback type that receives device queue events as a single argument object.
 */
namespace BelleRo.Hardware
{
    public delegate void DeviceQueueCallbackMethod(DeviceQueueCallbackArgs args);
}
