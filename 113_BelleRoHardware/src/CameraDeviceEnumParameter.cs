using System;
using System.Collections;
using System.Collections.Generic;
using BelleRo.Utilities.Parameters;
using BelleRo.DeviceWrapper;
using BelleRo.Globals;

namespace BelleRo.Hardware
{
    /// <summary>
    /// A camera enumeration parameter.
    /// </summary>
    public class CameraDeviceEnumParameter :
        CameraDeviceParameter<int>, IEnumParameter
    {
        /// <summary>
        /// Initializes an instance of <see cref="CameraDeviceEnumParameter"/>.
        /// </summary>
        /// <param name="camera">Parent camera.</param>
        /// <param name="idCameraParameter">ID of camera parameter type.</param>
        /// <param name="limiter">Limiter to use.</param>
        public CameraDeviceEnumParameter(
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
        /// Initializes an instance of <see cref="CameraDeviceEnumParameter"/>.
        /// </summary>
        /// <param name="camera">Parent camera.</param>
        /// <param name="idCameraParameter">ID of camera parameter type.</param>
        /// <param name="limiter">Limiter to use.</param>
        /// <param name="isForInternalUseOnly">
        /// Indicates if property is supposed to be only internal.
        /// </param>
        public CameraDeviceEnumParameter(
            ICameraDevice camera,
            CameraParameter idCameraParameter,
            IParameterLimit limiter,
            bool isForInternalUseOnly)
        : base(
            camera,
            idCameraParameter,
            limiter,
            isForInternalUseOnly)
        {
        }

        #region IEnumParameter Method Implementations
        /// <summary>
        /// Gets an enumerator over the names of the enumeration values.
        /// </summary>
        public IEnumerator<string> ValueNamesEnumerator
        {
            get
            {
                // A new enumerator is built on each call and reads the device live, so it is not a
                // snapshot.
                return new CameraDeviceEnumParameterEnumerator(this);
            }
        }

        /// <summary>
        /// Gets the number of enumeration values.
        /// </summary>
        public int Count
        {
            get
            {
                // This queries the device each time, so the count can change as other parameters
                // change.
                return Camera.GetEnumParameterValueCount(ParameterId);
            }
        }

        /// <summary>
        /// Gets the name of the enumeration value at the given position.
        /// </summary>
        /// <param name="position">Position of the enumeration value.</param>
        /// <returns>Name of the enumeration value.</returns>
        public string this[int position]
        {
            get
            {
                return Camera.GetEnumParameterText(ParameterId, position);
            }
        }

        /// <summary>
        /// Gets the position of the enumeration value with the given name.
        /// </summary>
        /// <param name="lookupName">Name of the enumeration value.</param>
        /// <returns>Position of the enumeration value, or -1 if not found.</returns>
        public int this[string lookupName]
        {
            get
            {
                // Count is queried again on every loop pass, one device call per step.
                for (int index = 0; index < Count; index++)
                {
                    // Names are compared by ordinal match, so letter case must agree exactly.
                    if (Camera.GetEnumParameterText(ParameterId, index) == lookupName)
                    {
                        return index;
                    }
                }

                return -1; // not found
            }
        }

        /// <summary>
        /// Gets the enum names list.
        /// </summary>
        public IList<string> EnumNames
        { 
            get
            {
              List<string> result = new List<string>();

              for (int index = 0; index < Count; index++)
              {
                result.Add(Camera.GetEnumParameterText(ParameterId, index));
              }

              return result;
            }
        }

        /// <summary>
        /// Gets the enum display names list.
        /// </summary>
        public IList<string> EnumDisplayNames
        {
            get
            {
                // The device gives only one text per value, so display names are the same as the
                // names.
                return EnumNames;
            }
        }

        /// <summary>
        /// Gets or sets the index of the current enumeration value.
        /// </summary>
        /// <remarks>Indexes outside the valid range are ignored.</remarks>
        public int Index
        {
            get
            {
                return GetValue();
            }

            set
            {
                // Indexes out of range are ignored without error rather than clamped.
                if (value >= 0 && value < Count)
                {
                    SetValue(value);
                }
            }
        }
        #endregion IEnumParameter Method Implementations
    }

    /// <summary>
    /// An enumerator for a <see cref="CameraDeviceEnumParameter"/>.
    /// </summary>
    public class CameraDeviceEnumParameterEnumerator : IEnumerator<string>
    {
        /// <summary>
        /// Camera parameter enumerated.
        /// </summary>
        private readonly CameraDeviceEnumParameter _cameraParameter;

        /// <summary>
        /// Which position the enumerator is currently at.
        /// </summary>
        private int _position;

        /// <summary>
        /// Initializes an instance of 
        /// <see cref="CameraDeviceEnumParameterEnumerator"/>.
        /// </summary>
        /// <param name="cameraParameter">Camera parameter enumerated.</param>
        internal CameraDeviceEnumParameterEnumerator(
            CameraDeviceEnumParameter cameraParameter)
        {
            _cameraParameter = cameraParameter;
            // Starts before the first element, so MoveNext must be called before Current is read.
            _position = -1; // not initialized to first element
        }

        #region IEnumerator member methods.
        /// <summary>
        /// Increments the iterator forward by one position.
        /// </summary>
        /// <returns>True iterator is at a valid position.</returns>
        public bool MoveNext()
        {
            _position++;

            // The count is read again on each step, so an element list that shrinks
            // mid-enumeration ends it early.
            return _position < _cameraParameter.Camera.GetEnumParameterValueCount(
                _cameraParameter.ParameterId);
        }

        /// <summary>
        /// Resets the iterator to the beginning of the enumerator.
        /// </summary>
        public void Reset()
        {
            _position = -1;
        }

        /// <summary>
        /// Gets the current value of the enumeration.
        /// </summary>
        public string Current
        {
            get
            {
                // No bounds check is made here; reading Current before MoveNext passes -1 to the
                // device.
                return _cameraParameter.Camera.GetEnumParameterText(
                    _cameraParameter.ParameterId, _position);
            }
        }

        /// <summary>
        /// Gets the current value of the enumeration in non-generic way.
        /// </summary>
        object IEnumerator.Current
        {
            get { return Current; }
        }
        #endregion IEnumerator member methods.

        #region IDisposable member methods.
        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <remarks>
        /// No members are disposable in this iterator so this a no-op.
        /// </remarks>
        public void Dispose()
        {
            // Present only to meet IEnumerator's IDisposable contract; nothing is released.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources held by the enumerator; there are none.
        /// </summary>
        /// <param name="isDisposing">Is Disposing true or false.</param>
        protected virtual void Dispose(bool isDisposing)
        {
        }
        #endregion IDisposable member methods.
    }
}
