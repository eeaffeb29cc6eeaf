using System;
using BelleRo.DeviceWrapper;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using static BelleRo.Utilities.ExceptionReporter;

namespace BelleRo.Hardware
{
    /// <summary>
    /// A camera facade parameter.
    /// </summary>
    /// <typeparam name="T"> Type of device parameter. </typeparam>
    public class CameraDeviceFacadeParameter<T> : DeviceParameterBase<T>, ICameraParameter
        where T : IComparable
    {
        #region Fields

        private readonly ICameraDevice _camera;
        private readonly Action<T> _deviceSetValue;
        private readonly Func<T> _deviceGetValue;
        
        private readonly Func<bool> _isParameterAvailable;
        private readonly Func<bool> _isParameterModifiable;
        private readonly Func<bool> _isParameterVisible;

        #endregion Fields

        /// <summary>
        /// Initializes an instance of <see cref="CameraDeviceFacadeParameter{T}"/>.
        /// </summary>
        /// <param name="camera">Camera the parameter belongs to.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="displayName">Parameter display name.</param>
        /// <param name="description">Parameter description.</param>
        /// <param name="isParameterAvailable">
        /// Method that determines whether the parameter is available.
        /// </param>
        /// <param name="isParameterModifiable">
        /// Method that determines whether the parameter is modifiable.
        /// </param>
        /// <param name="isParameterVisible">
        /// Method that determines whether the parameter is visible.
        /// </param>
        /// <param name="deviceSetValue">
        /// Method to set value on device.
        /// </param>
        /// <param name="deviceGetValue">
        /// Method to get value from device.
        /// </param>
        public CameraDeviceFacadeParameter(
            ICameraDevice camera,
            string name,
            string displayName,
            string description,
            Func<bool> isParameterAvailable,
            Func<bool> isParameterModifiable,
            Func<bool> isParameterVisible,
            Action<T> deviceSetValue,
            Func<T> deviceGetValue)
        : base(name, displayName, description, DeviceParameterPollingMode.NeverPoll) // no limiter for now
        {
            // The device closures must all be supplied, since every getter and setter calls them
            // with no null check of its own.
            if (camera == null)
            {
                throw new ArgumentNullException("camera");
            }

            if (isParameterAvailable == null)
            {
                throw new ArgumentNullException("isParameterAvailable");
            }

            if (isParameterModifiable == null)
            {
                throw new ArgumentNullException("isParameterModifiable");
            }

            if (isParameterVisible == null)
            {
                throw new ArgumentNullException("isParameterVisible");
            }

            if (deviceSetValue == null)
            {
                throw new ArgumentNullException("deviceSetValue");
            }

            if (deviceGetValue == null)
            {
                throw new ArgumentNullException("deviceGetValue");
            }

            _camera = camera;
            _isParameterAvailable = isParameterAvailable;
            _isParameterModifiable = isParameterModifiable;
            _isParameterVisible = isParameterVisible;
            _deviceSetValue = deviceSetValue;
            _deviceGetValue = deviceGetValue;
        }

        #region DeviceParameterBase<T> Method Implementations

        /// <summary>
        /// Return is facade parameter is 'modifyable'.  The value of such a parameter
        /// may controled by other parameters.
        /// </summary>
        /// <returns>
        /// True when general camera parameters change the value of the facade.
        /// </returns>
        public override bool GetIsModifiable()
        {
            // Each call runs the closure again, so the result follows the current camera state
            // rather than a cached one.
            return _isParameterModifiable();
        }

        /// <summary>
        /// Returns if the facade parameter is visible on this device.
        /// </summary>
        /// <returns>True when the facade parameter is visible on this device.</returns>
        public override bool GetIsVisible()
        {
            return _isParameterVisible();
        }

        /// <summary>
        /// Return if the facade parameter is available on this device.
        /// </summary>
        /// <returns>True if the facade parameter is available.</returns>
        public override bool GetIsAvailable()
        {
            return _isParameterAvailable();
        }
        
        /// <summary>Sets facade parameter value using a closure method to set the value on the device.</summary>
        public override void SetValue(T value)
        {
            // Values go straight to the device with no limiter, because facade parameters are
            // built without one.
            _deviceSetValue(value);
        }

        /// <summary>Gets the facade parameter value using a closure method to get the value from the device.</summary>
        public override T GetValue()
        {
            return _deviceGetValue();
        }
        #endregion DeviceParameterBase<T> Method Implementations

        #region IDeviceParameter Method Implementations

        /// <summary>
        /// Gets or sets the facade parameter with a value cast.
        /// </summary>
        public override object Value
        {
            get
            {
                return this.GetValueAsObject();
            }

            set
            {
                try
                {
                    // The conversion rules are in SetValueAsObject; format and argument errors
                    // from them are turned into HardwareFailureException below.
                    this.SetValueAsObject(value);
                }
                catch (FormatException fe)
                {
                    // The original error is reported before being wrapped, so its details reach
                    // the exception reporter.
                    Reporter.HandleException(fe, ExceptionStatus.Error);
                    var msg = new System.Text.StringBuilder();
                    msg.Append("Attempted to set parameter, ");
                    msg.Append(this.Name);
                    msg.Append(", Type ");
                    msg.Append(typeof(T).ToString());
                    msg.Append(" to incompatible type ");
                    // A null value would throw NullReferenceException here, but SetValueAsObject
                    // fails on null first with its own NullReferenceException, which no catch here
                    // handles.
                    msg.Append(value.GetType().ToString());
                    throw new HardwareFailureException(msg.ToString());
                }
                catch (ArgumentException ae)
                {
                    // This also catches ArgumentNullException and any ArgumentException raised by
                    // the device closure, not only type mismatches.
                    Reporter.HandleException(ae, ExceptionStatus.Error);
                    var msg = new System.Text.StringBuilder();
                    msg.Append("Attempted to set parameter, ");
                    msg.Append(this.Name);
                    msg.Append(", Type ");
                    msg.Append(typeof(T).ToString());
                    msg.Append(" to incompatible type ");
                    msg.Append(value.GetType().ToString());
                    throw new HardwareFailureException(msg.ToString());
                }
            }
        }
        #endregion IDeviceParameter Method Implementations

        #region ICameraParameter Method Implementations

        /// <summary>
        /// Gets camera that this parameter belongs to.
        /// </summary>
        public ICameraDevice Camera
        {
            get { return _camera; }
        }

        /// <inheritdoc />        
        public bool IsStreamingUsage
        {
            get
            {
                // Facade parameters never count as streaming parameters.
                return false;
            }
        }

        #endregion ICameraParameter Method Implementations
    }
}
