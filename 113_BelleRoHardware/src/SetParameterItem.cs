/*
 * Writes a value to a device parameter and announces EndSetParameter, with no payload or callback,
 * once the write returns.
 */
using System.Runtime.Remoting.Lifetime;
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;

namespace BelleRo.Hardware
{
    /// <typeparam name="T">The type of the parameter's value object.</typeparam>
    internal class SetParameterItem<T> : DeviceQueueItem
    {
        private readonly IDeviceParameter _parameter;
        /// <summary>
        /// Stored as T but handed to SetValueAsObject as an object.
        /// </summary>
        private readonly T _value;

        public SetParameterItem(int operationID, IDeviceParameter deviceParameter, T value) : base(operationID)
        {
            _parameter = deviceParameter;
            _value = value;
        }

        public override void Execute()
        {
            s_log.LogAtLevel(LogLevel.Debug, "Timing: Executing SetParameterItem");
            _parameter.SetValueAsObject(_value);

            // inform the DeviceQueueManager that we're finished here
            if (RaiseDeviceQueueEvent != null)
            {
                // Not raised if SetValueAsObject throws, and skipped when no event sink is
                // assigned.
                RaiseDeviceQueueEvent(DeviceQueueMessage.EndSetParameter, ID, null, null);
            }
        }
    }
}
