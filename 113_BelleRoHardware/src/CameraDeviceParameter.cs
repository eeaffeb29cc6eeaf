using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BelleRo.DeviceWrapper;
using BelleRo.Globals;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Hardware
{
    /// <summary>
    /// A device parameter.
    /// </summary>
    /// <typeparam name="T">Type of device parameter.</typeparam>
    public class CameraDeviceParameter<T> : 
        DeviceParameterBase<T>, ICameraParameter
        where T : IComparable
    {
        /// <summary>
        /// Device camera.
        /// </summary>
        private readonly ICameraDevice _camera;

        /// <summary>
        /// ID of camera parameter.
        /// </summary>
        private readonly CameraParameter _idCameraParameter;

        /// <summary>
        /// List of usages of this parameter.
        /// </summary>
        private readonly List<string> _usages;

        /// <summary>
        /// Initializes an instance of <see cref="CameraDeviceParameter{T}"/>.
        /// </summary>
        /// <param name="camera">Parent camera.</param>
        /// <param name="idCameraParameter">ID of camera parameter type.</param>
        /// <param name="limiter">Limiter to use.</param>
        public CameraDeviceParameter(
            ICameraDevice camera,
            CameraParameter idCameraParameter,
            IParameterLimit limiter)
        : this(
            camera,
            idCameraParameter,
            limiter,
            isForInternalUseOnly: false)
        {
        }

        /// <summary>
        /// Gets a bool to determine if this parameter is used is relevant to streaming.
        /// </summary>
        public bool IsStreamingUsage 
        { 
            get 
            { 
                // A null _usages means the parameter ID had no usages listed.
                return _usages != null && _usages.Contains(CameraUsage.Streaming); 
            } 
        }

        /// <summary>
        /// Initializes an instance of <see cref="CameraDeviceParameter{T}"/>.
        /// </summary>
        /// <param name="camera">Parent camera.</param>
        /// <param name="idCameraParameter">ID of camera parameter type.</param>
        /// <param name="limiter">Limiter to use.</param>
        /// <param name="isForInternalUseOnly">
        /// Indicates if property is supposed to be only internal.
        /// </param>
        public CameraDeviceParameter(
            ICameraDevice camera,
            CameraParameter idCameraParameter,
            IParameterLimit limiter,
            bool isForInternalUseOnly)
        : base(
            CameraDeviceParameterInfo.GetCameraParameterName(idCameraParameter),
            CameraDeviceParameterInfo.GetCameraParameterDisplayName(idCameraParameter),
            CameraDeviceParameterInfo.GetCameraParameterDescription(idCameraParameter),
            DeviceParameterPollingMode.NeverPoll,
            limiter)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("camera");
            }

            IsForInternalUseOnly = isForInternalUseOnly;
            _camera = camera;
            _idCameraParameter = idCameraParameter;
            string[] usages = CameraDeviceParameterInfo.GetCameraParameterUsages(
                idCameraParameter);
            // The list is created only when there is at least one usage, so IsStreamingUsage must
            // check it for null.
            if (usages != null && usages.Length >= 1)
            {
                _usages = new List<string>(usages.Length);
                foreach (string usage in usages)
                {
                    // Null entries are dropped so that Contains compares only real usage names.
                    if (usage != null)
                    {
                        _usages.Add(usage);
                    }
                }
            }
        }

        /// <summary>
        /// Sets value of object to device.
        /// </summary>
        /// <param name="value">Value of type T.</param>
        public override void SetValue(T value)
        {
            // current C++ facade doesn't support DeviceIntPtr type,
            // so we can't be directly consistent with the way the C++
            // facade operates for the VInputSource parameter

            if (typeof(T) == typeof(string))
            {
                // Strings go through the text overload, because the device's numeric path takes
                // only doubles.
                _camera.SetParameter(
                    _idCameraParameter,
                    Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (typeof(T) == typeof(DeviceIntPtr))
            {
                DeviceIntPtr ptrValue = value as DeviceIntPtr;
                // A null pointer wrapper is dropped without any call to the device.
                if (ptrValue != null)
                {
                    _camera.SetParameter(
                        _idCameraParameter, ptrValue.Pointer);
                }
            }
            else
            {
                // find out convert into necessary type
                double currentValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);

                // Enum parameters are zero-based in this layer and one-based on the device, so
                // index 2 here is sent as 3.
                ParameterType type = _camera.GetParameterType(_idCameraParameter);
                if (type == ParameterType.EnumerationType)
                {
                    // Must mirror the decrement in GetValue, or enum values would drift by one on
                    // every round trip.
                    currentValue++;
                }

                _camera.SetParameter(_idCameraParameter, currentValue);
            }
        }

        /// <summary>
        /// Returns value of object.
        /// </summary>
        /// <returns>Value of type T.</returns>
        public override T GetValue()
        {
            // Every numeric type except string and DeviceIntPtr comes from the device as a double
            // and is cast to T.
            object valueCast;
            if (typeof(T) == typeof(string))
            {
                string stringValue;
                _camera.GetParameter(_idCameraParameter, out stringValue);
                valueCast = stringValue;
            }
            else if (typeof(T) == typeof(int))
            {
                double doubleValue;
                _camera.GetParameter(_idCameraParameter, out doubleValue);
                ParameterType type = _camera.GetParameterType(_idCameraParameter);
                if (type == ParameterType.EnumerationType)
                {
                    // Undoes the one-based device index: a device reading of 3 becomes index 2.
                    doubleValue--;
                }

                // The cast truncates toward zero, so a device value of 2.9 becomes 2.
                valueCast = (int)doubleValue;
            }
            else if (typeof(T) == typeof(bool))
            {
                double doubleValue;
                _camera.GetParameter(_idCameraParameter, out doubleValue);
                // Truncation first means a device value of 0.5 reads as false.
                valueCast = ((int)doubleValue != 0) ? true : false;
            }
            else if (typeof(T) == typeof(DeviceIntPtr))
            {
                IntPtr tempPtr = IntPtr.Zero;
                _camera.GetParameter(_idCameraParameter, out tempPtr);
                valueCast = new DeviceIntPtr() { Pointer = tempPtr };
            }
            else
            {
                double doubleValue;
                _camera.GetParameter(_idCameraParameter, out doubleValue);
                ParameterType type = _camera.GetParameterType(_idCameraParameter);
                if (type == ParameterType.EnumerationType)
                {
                    doubleValue--;
                }

                // The boxed double unboxes only when T is double; any other T, such as float,
                // throws InvalidCastException.
                valueCast = doubleValue;
            }

            return (T)valueCast;
        }

        /// <summary>
        /// Gets camera that this parameter belongs to.
        /// </summary>
        public ICameraDevice Camera
        {
            get { return _camera; }
        }
        
        /// <summary>
        /// Gets ID of camera parameter.
        /// </summary>
        internal CameraParameter ParameterId
        {
            get { return _idCameraParameter; }
        }

        #region DeviceParameterBase<T> methods.
        /// <summary>
        /// Determines whether the parameter availability is modifiable.
        /// </summary>
        /// <returns>true if the value is a state value else return false.</returns>
        public override bool GetIsModifiable()
        {
            bool isModifiable;
            ParameterAvailability availabilityType = _camera.GetParameterAvailability(_idCameraParameter);
            if (availabilityType == ParameterAvailability.ReadWrite)
            {
                isModifiable = true;
            }
            else if (availabilityType == ParameterAvailability.WriteOnly)
            {
                // Determine if the Write Only parameter is a state value or an action.
                int parameterID = (int)_idCameraParameter;
                // Bits 14 and 15 of the ID set the kind of value; for example an ID of 49152
                // (0xC000) gives 3.
                int kindOfValueType = ((parameterID >> 14) & 0x0003);
                // Only kind 3 makes a write-only parameter modifiable; other kinds count as not
                // modifiable.
                isModifiable = kindOfValueType == 0x0003;
            }
            else
            {
                isModifiable = false;
            }

            return isModifiable;
        }

        /// <summary>
        /// Determines whether the parameter is visible or not.
        /// </summary>
        /// <returns>true if parameter availability is readandwrite or readonly else return false.</returns>
        public override bool GetIsVisible()
        {
            ParameterAvailability availabilityType = _camera.GetParameterAvailability(_idCameraParameter);
            // Write-only parameters are neither visible nor available, even when GetIsModifiable
            // returns true for them.
            return availabilityType == ParameterAvailability.ReadWrite
                || availabilityType == ParameterAvailability.ReadOnly;
        }

        /// <summary>
        /// Determines whether the parameter is available or not.
        /// </summary>
        /// <returns>
        /// true if Parameter availability is readandwrite or readonly else returns false.
        /// </returns>
        public override bool GetIsAvailable()
        {
            ParameterAvailability availabilityType = 
                _camera.GetParameterAvailability(_idCameraParameter);
            return availabilityType == ParameterAvailability.ReadWrite
                || availabilityType == ParameterAvailability.ReadOnly;
        }
        #endregion
    }
}
