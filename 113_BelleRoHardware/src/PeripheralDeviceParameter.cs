using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BelleRo.DeviceWrapper;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Hardware
{
    /// <summary>
    /// Gets a device parameter from a peripheral device.
    /// </summary>
    /// <typeparam name="T">The data type of the value, such as double or int.</typeparam>
    public class PeripheralDeviceParameter<T> : DeviceParameterBase<T> where T : IComparable
    {
        #region Fields
        // Function signature to do any setting of the parameter value.
        private readonly Action<DeviceParameterId, T> _deviceSetValue;

        // Function signature to do any getting of the parameter value.
        private readonly Func<DeviceParameterId, T> _deviceGetValue;

        // The ID of the parameter in the device. 
        private readonly DeviceParameterId _parameterId;

        // The local copy of the parameter value.  This value is stored locally in case the parameter is waiting
        // for another parameter value to be changed.  This is most common in enumeration parameters that begin to
        // change before the device says things are ready.  i.e. Camera Color Mode = single channel and then you
        // select which channel RED->BLUE.  The color mode is changed first, which sends a parameter changed event.  If
        // the front end checks the Value for color mode it will query the camera adapter and find out that the Color
        // Mode is now selected for single channel.  But the camera wont update the Color Chamber paramter until the 
        // color channel update has been processed.  This parameter allows save of the source value.
        private T _storedValue;

        // When setting the value this function is called to execute the activation step.  This is common in some hardware.
        private DeviceFunctionId _functionId;

        // A generic function to allow this class to call a method that is defined by another parameter to activate
        // the new value.
        private Action<DeviceFunctionId> _deviceCallFunction;

        /// <summary>
        /// Set by SetLinkedParameter; after this parameter's value is written, the linked
        /// parameter's stored value is sent back to the device.
        /// </summary>
        private PeripheralDeviceParameter<T> _linkedParameter;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PeripheralDeviceParameter&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of the parameter.</param>
        /// <param name="displayName">The display name of the parameter.</param>
        /// <param name="description">The description of the parameter.</param>
        /// <param name="deviceSetValue">The override function to handle value setting.</param>
        /// <param name="deviceGetValue">The override function to handle value getting.</param>
        /// <param name="parameterId">The unique ID of the parameter.</param>
        /// <param name="pollingMode"> indicates how often value should be polled</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public PeripheralDeviceParameter(
            string name,
            string displayName,
            string description,
            Action<DeviceParameterId, T> deviceSetValue,
            Func<DeviceParameterId, T> deviceGetValue,
            DeviceParameterId parameterId = 0,
            DeviceParameterPollingMode pollingMode = DeviceParameterPollingMode.NeverPoll)
            : base(name, displayName, description, pollingMode)
        {
            // Save these values
            _deviceSetValue = deviceSetValue;
            _deviceGetValue = deviceGetValue;
            _parameterId = parameterId;
            // Until SetValue succeeds, GetValue without a getter callback returns default(T), for
            // example 0 for int.
            _storedValue = default(T);
        }
        #endregion

        /// <summary>
        /// This method stores a function ID in this class to be used after changing any value.
        /// </summary>
        /// <param name="activationFunctionId">The activation function id.</param>
        /// <param name="deviceCallFunction"> the function to activate the current value.</param>
        public void SetActivationFunction(DeviceFunctionId activationFunctionId, Action<DeviceFunctionId> deviceCallFunction)
        {
            // Activation runs only when both are set and the id is not default(DeviceFunctionId);
            // passing the default id turns activation off.
            _functionId = activationFunctionId;
            _deviceCallFunction = deviceCallFunction;
        }

        /// <summary>
        /// Sets the linked parameter.  This is a parameter that should be updated after notification that this
        /// parameter has changed.
        /// </summary>
        /// <param name="linkedParameter">The parameter that must be updated after this parameter changes value.</param>
        public void SetLinkedParameter(PeripheralDeviceParameter<T> linkedParameter)
        {
            // Passing null removes the link. Links are not checked for cycles, but
            // _SendStoredValue does not follow further links, so a chain goes only one step.
            _linkedParameter = linkedParameter;
        }

        /// <summary>
        /// If a parameter is recursively pulling values from the hardware then this method sends the stored value.  
        /// This avoids re-reading the value from the hardware while that part is busy.
        /// </summary>
        private void _SendStoredValue()
        {
            // Send any saved value
            if (_deviceSetValue != null)
            {
                // Sends the last value that succeeded in SetValue, or default(T) if none has,
                // rather than reading the device again.
                _deviceSetValue(_parameterId, _storedValue);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is modifiable.
        /// </summary>
        /// <returns>True if modifiable, false if read only.</returns>
        public override bool GetIsModifiable()
        {
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether the specified parameter is visible to the user.
        /// </summary>
        /// <returns>True if visible, false if hidden.</returns>
        public override bool GetIsVisible()
        {
            return !IsForInternalUseOnly;
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is available and does not have to overridden if a
        /// parameter is always available on the device and already in the list.  Parameters that are available
        /// conditionally from device states can override without needing to use the device manager (updated)
        /// methods to add or remove them from the Parameter Manager list.
        /// </summary>
        /// <returns>True if the parameter is available. False if it should be removed.</returns>
        public override bool GetIsAvailable()
        {
            return true;
        }

        /// <summary>
        /// Sets the value.  If this parameter has a linked parameter then after setting this parameter, this
        /// method will update the linked parameter with the stored value (set in this instance before this method
        /// is called).
        /// </summary>
        /// <param name="value">The value.</param>
        public override void SetValue(T value)
        {
            try
            {
                // Call the delegate function..passing in the parameterId info.
                if (_deviceSetValue != null)
                {
                    // The device write comes first; if it throws, _storedValue keeps its old value
                    // and neither the linked parameter nor the activation runs.
                    _deviceSetValue(_parameterId, value);
                }

                // Stored only after the device accepts the write, so the stored value always
                // matches the last successful write.
                _storedValue = value;

                // Send any linked value
                if (_linkedParameter != null)
                {
                    // Order matters: the linked parameter is re-sent after this write but before
                    // activation, so the device sees both values when the activation runs.
                    _linkedParameter._SendStoredValue();
                }

                // If we are in activation mode then need to call the activate function on the device.
                if (_deviceCallFunction != null && _functionId != default(DeviceFunctionId))
                {
                    // Activation runs last so the device applies the values already written.
                    _deviceCallFunction(_functionId);
                }
            }
            catch (DeviceWrapperFailureException ex)
            {
                // Need to throw a more generic exception for the class above.
                //// But we will throw a standard exception that all code can handle.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Warning);
                // Only DeviceWrapperFailureException is reported and wrapped; any other exception
                // from the callbacks passes through unchanged.
                throw new PeripheralDeviceException(
                    "Failed to set device parameter ID: " + _parameterId,
                    Name,
                    ex);
            }
        }

        /// <summary>
        /// Retrieves a value from the parameter.
        /// </summary>
        /// <returns>The value.</returns>
        public override T GetValue()
        {
            try
            {
                // Read the value from the device if possible, otherwise return the stored value
                return _deviceGetValue != null ? _deviceGetValue(_parameterId) : _storedValue;
            }
            catch (DeviceWrapperFailureException ex)
            {
                // Need to throw a more generic exception for the class above.
                //// But we will throw a standard exception that all code can handle.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Warning);
                // With no getter callback this path cannot be reached, because the stored value is
                // returned without calling the device.
                throw new PeripheralDeviceException(
                    "Failed to read device parameter ID: " + _parameterId,
                    Name,
                    ex);
            }
        }
    }
}
