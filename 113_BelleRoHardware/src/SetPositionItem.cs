/*
 * Sets a device parameter to a stored value, first calling an optional hook with this item's ID;
 * no completion event is raised.
 */
using System;
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;

namespace BelleRo.Hardware
{
    internal class SetPositionItem : DeviceQueueItem
    {
        private readonly IDeviceParameter _parameter;
        private readonly object _value;
        private readonly Action<int> _beforeSetAction;
        
        public SetPositionItem(int operationID, IDeviceParameter deviceParameter, object value, Action<int> beforeSetAction) : base(operationID)
        {
            _parameter = deviceParameter;
            _value = value;
            _beforeSetAction = beforeSetAction;
        }

        public override void Execute()
        {
            if (_beforeSetAction != null)
            {
                // The hook runs before the write, so it is called while the parameter still holds
                // its previous value.
                _beforeSetAction(ID);
            }

            _parameter.SetValueAsObject(_value);
        }
    }
}
