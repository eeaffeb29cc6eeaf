using System;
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
    public class PeripheralDeviceFunction : DeviceParameterBase<int>
    {
        // Function signature to do any setting of the parameter value.
        private readonly Action<DeviceFunctionId> _deviceCallFunction;

        // The ID of the parameter in the device. 
        private readonly DeviceFunctionId _functionId;

        /// <summary>
        /// Initializes a new instance of the <see cref="PeripheralDeviceFunction"/> class.
        /// </summary>
        /// <param name="name">The name of the action.</param>
        /// <param name="displayName">The display name of the action to user.</param>
        /// <param name="description">The description of the action.</param>
        /// <param name="deviceCallFunction">The delegate that will service the function call.</param>
        /// <param name="functionId">The identifier of the function call.</param>
        public PeripheralDeviceFunction(
            string name,
            string displayName,
            string description,
            Action<DeviceFunctionId> deviceCallFunction,
            DeviceFunctionId functionId)
            : base(name, displayName, description, DeviceParameterPollingMode.NeverPoll)
        {
            // Store the action to call
            if (deviceCallFunction == null)
            {
                // Checked at construction so RunFunction never has to test the delegate for null.
                throw new ArgumentNullException("deviceCallFunction");
            }

            _functionId = functionId;
            _deviceCallFunction = deviceCallFunction;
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
        /// Gets a value indicating whether this device parameter is a device function that has no values
        /// and only serves as an activation method to the device.
        /// </summary>
        /// <value>True to indicate this is a function call only. False to indicate it is a parameter.</value>
        public override bool IsFunction
        {
            // Marks this as a command with no value; callers use RunFunction rather than GetValue
            // or SetValue.
            get { return true; }
        }

        /// <summary>
        /// Runs the device function to call some method on the hardware.
        /// </summary>
        public override void RunFunction()
        {
            try
            {
                // Call the delegate function, passing in the parameterId info.
                _deviceCallFunction(_functionId);
            }
            catch (DeviceWrapperFailureException ex)
            {
                // Need to throw a more generic exception for the class above.
                //// But we will throw a standard exception that all code can handle.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Warning);
                // Only DeviceWrapperFailureException is reported and wrapped; any other exception
                // thrown by the delegate passes through unchanged.
                throw new PeripheralDeviceException(
                    "Failed to run function ID: " + _functionId,
                    Name,
                    ex);
            }
        }
    }
}
