using System;
using System.Globalization;
using BelleRo.DeviceWrapper;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Hardware
{
    /// <summary>
    /// Limits a value using the device
    /// </summary>
    public class CameraDeviceParameterLimit : IParameterLimit
    {
        #region Fields

        private readonly ICameraDevice _camera;
        private readonly CameraParameter _idCameraParameter;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraDeviceParameterLimit"/> class.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <param name="idCameraParameter">The parameter id for the camera.</param>
        public CameraDeviceParameterLimit(ICameraDevice camera, CameraParameter idCameraParameter)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("camera");
            }
            _camera = camera;
            _idCameraParameter = idCameraParameter;
        }

        #endregion

        #region Public

        #region IParameterLimit

        /// <summary>
        /// Limits the value to one that is valid.
        /// </summary>
        /// <param name="testValue">The new value for the parameter</param>
        /// <returns>The validated value</returns>
        public object LimitValue(object testValue)
        {
            try
            {
                // Converts with the invariant culture, so a string input such as "1.5" parses the
                // same on every machine locale.
                var newValue = Convert.ToDouble(testValue, CultureInfo.InvariantCulture);
                double currentValue;
                // The device validates relative to its current value, so the current value is read
                // before every check rather than cached.
                _camera.GetParameter(_idCameraParameter, out currentValue);
                newValue = _camera.ValidateParameter(_idCameraParameter, currentValue, newValue);
                // Converts the clamped double back to the caller's runtime type, so an int input
                // yields an int; for an int the value is rounded, e.g. 3.6 becomes 4.
                return Convert.ChangeType(newValue, testValue.GetType(), CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.RecoveredFromError);
                // Only a failed cast is wrapped; a null testValue reaches GetType and fails
                // without passing through this handler.
                throw new ArgumentException("Expected type that could be cast to a double", "testValue", ex);
            }
        }

        /// <summary>
        /// Determines if the give value is valid in the current context.
        /// </summary>
        /// <param name="testValue">The value to test</param>
        /// <returns><c>true</c> if the test value is supported, <c>false</c> otherwise.</returns>
        public bool IsValid(IComparable testValue)
        {
            try
            {
                var newValue = Convert.ToDouble(testValue, CultureInfo.InvariantCulture);
                double currentValue;
                _camera.GetParameter(_idCameraParameter, out currentValue);
                // A value is valid only when the device returns it unchanged; any clamping or
                // snapping makes it invalid. This compares doubles exactly.
                return _camera.ValidateParameter(_idCameraParameter, currentValue, newValue) == newValue;
            }
            catch (InvalidCastException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.RecoveredFromError);
                throw new ArgumentException("Expected type that could be cast to a double", "testValue", ex);
            }
        }

        #endregion

        #endregion
    }
}
