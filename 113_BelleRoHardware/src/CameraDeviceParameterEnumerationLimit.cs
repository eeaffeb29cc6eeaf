using System;
using System.Globalization;
using BelleRo.DeviceWrapper;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using static BelleRo.Utilities.ExceptionReporter;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Hardware
{
    /// <summary>
    /// A parameter limit based on an enumerated list.
    /// </summary>
    /// <remarks>Can be used on any integer based parameter that is based on an enumerated list.</remarks> 
    public class CameraDeviceParameterEnumerationLimit : IParameterLimit
    {
        #region Member variables.
        /// <summary>
        /// Parameter's camera.
        /// </summary>
        readonly ICameraDevice _camera;

        /// <summary>
        /// ID of the camera parameter that this limit applies to.
        /// </summary>
        readonly CameraParameter _idCameraParameter;
        #endregion Member variables.

        #region Constructor.
        /// <summary>
        /// Initializes an instance of <see cref="CameraDeviceParameterEnumerationLimit"/>.
        /// </summary>
        /// <param name="camera">Camera parameter belongs to.</param>
        /// <param name="idCameraParameter">ID of camera parameter.</param>
        public CameraDeviceParameterEnumerationLimit(
            ICameraDevice camera, 
            CameraParameter idCameraParameter)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("camera");
            }

            _camera = camera;
            _idCameraParameter = idCameraParameter;
        }
        #endregion Constructor.

        #region IParameterLimit members
        /// <summary>
        /// Limits the passed integer value if it is outside or index range.
        /// </summary>
        /// <param name="testValue">Value to test.</param>
        /// <returns>Valid value between the max and min values.</returns>
        public object LimitValue(object testValue)
        {
            object retVal;
            try
            {
                // The count is read before the conversion, so the device is queried even for input
                // that cannot be converted.
                int count = _camera.GetEnumParameterValueCount(_idCameraParameter);
                int val = Convert.ToInt32(testValue, CultureInfo.InvariantCulture);
                // Values are clamped into [0, count-1]; with a count of 4, -2 becomes 0 and 7
                // becomes 3.
                if (val < 0)
                {
                    val = 0;
                }
                else if (val.CompareTo(count - 1) > 0)
                {
                    // When the count is 0, a positive value becomes -1, which is not a valid
                    // index.
                    val = count - 1;
                }

                // The result keeps the caller's type, so a double 7.0 comes back as 3.0.
                retVal = Convert.ChangeType(val, testValue.GetType(), CultureInfo.InvariantCulture);
            }
            catch (FormatException fe)
            {
                Reporter.HandleException(fe, ExceptionStatus.Error);
                // An OverflowException from a value past int range is not caught and reaches the
                // caller as it is.
                throw new ArgumentException(
                    "Expected type that could be cast to an integer", "testValue", fe);
            }
            catch (InvalidCastException ice)
            {
                Reporter.HandleException(ice, ExceptionStatus.Error);
                throw new ArgumentException(
                    "Expected type that could be cast to an integer", "testValue", ice);
            }

            return retVal;
        }

        /// <summary>
        /// Determines whether the passed value is in range or not.
        /// </summary>
        /// <param name="testValue">Object to test.</param>
        /// <returns>True, if the value is within the range.</returns>
        public bool IsValid(IComparable testValue)
        {
            bool retVal;
            try
            {
                int count = _camera.GetEnumParameterValueCount(_idCameraParameter);
                int val = Convert.ToInt32(testValue, CultureInfo.InvariantCulture);
                // The valid range is 0 through count-1, matching the zero-based indexes the enum
                // parameter exposes.
                retVal = (0.CompareTo(val) <= 0) && (val.CompareTo(count) < 0);
            }
            catch (FormatException fe)
            {
                Reporter.HandleException(fe, ExceptionStatus.Error);
                throw new ArgumentException(
                    "Expected type that could be cast to an integer", "testValue", fe);
            }
            catch (InvalidCastException ice)
            {
                Reporter.HandleException(ice, ExceptionStatus.Error);
                throw new ArgumentException(
                    "Expected type that could be cast to an integer", "testValue", ice);
            }

            return retVal;
        }
        #endregion IParameterLimit members
    }
}
