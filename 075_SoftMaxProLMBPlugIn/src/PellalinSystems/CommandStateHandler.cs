/*
 * Callback types for device command notifications, with and without an operation state.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal delegate void DeviceCommandNotification();

    internal delegate void CommandWithStateHandler(IOperationState state);
}
