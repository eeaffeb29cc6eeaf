/*
 * Brackets a caller-supplied resolve action with BeginWaitForAll and EndWaitForAll events, so
 * listeners can tell when it starts and ends.
 */
using System;
using BelleRo.StatusOutput;

namespace BelleRo.Hardware
{
    internal class WaitForAllPeripheralsItem : DeviceQueueItem
    {
        private readonly Action _resolveAction;

        public WaitForAllPeripheralsItem(int operationID, Action resolveAction) : base(operationID)
        {
            _resolveAction = resolveAction;
        }

        public override void Execute()
        {
            s_log.LogAtLevel(LogLevel.Debug, "Timing: Executing WaitForAllPeripheralsItem");
            RaiseDeviceQueueEvent(DeviceQueueMessage.BeginWaitForAll, ID, null, null);
            // Not null-checked; if it throws, EndWaitForAll is not raised.
            _resolveAction();
            RaiseDeviceQueueEvent(DeviceQueueMessage.EndWaitForAll, ID, null, null);
        }
    }
}
