/*
 * Reads a device parameter's current value and hands it to a caller-supplied action; no queue
 * event is raised.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;

namespace BelleRo.Hardware
{
    internal class GetParameterItem : DeviceQueueItem
    {
        private readonly IDeviceParameter _parameter;
        private readonly Action<object> _action;

        public GetParameterItem(int operationID, IDeviceParameter deviceParameter, Action<object> action) : base(operationID)
        {
            // Both arguments are required; null for either throws ArgumentNullException here
            // instead of failing later in Execute.
            if (deviceParameter == null)
            {
                throw new ArgumentNullException("deviceParameter");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            _parameter = deviceParameter;
            _action = action;
        }

        public override void Execute()
        {
            s_log.LogAtLevel(LogLevel.Debug, "Timing: Executing GetParameterItem");

            // pass this on to the Delegate function to work 
            object param = _parameter.GetValueAsObject();
            // An exception from the action propagates out of Execute.
            _action(param);
        }
    }
}
