/*
 * Builds a typed device parameter for one camera parameter id. It first checks availability unless
 * asked to skip that, then asks CameraDeviceParameterInfo for the parameter's type. It makes a
 * value limit for that type and picks the parameter wrapper whose generic type matches. The result
 * is null when the parameter is unavailable or its type matches no case.
 */
using System;
using BelleRo.DeviceWrapper;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Hardware
{
    public static class CameraDeviceParameterUtilities
    {
        #region Public

        /// <summary>
        /// Creates the camera parameter based on the given id.
        /// </summary>
        /// <param name="camera">The camera the parameter is associated with.</param>
        /// <param name="idCameraParameter">The parameter id.</param>
        /// <param name="ignoreAvailability">if set to <c>true</c> [ignore availability].</param>
        /// <returns>The corresponding device parameter or null if not available.</returns>
        public static IDeviceParameter CreateCameraParameter(ICameraDevice camera, CameraParameter idCameraParameter,
                                                             bool ignoreAvailability)
        {
            // When ignoreAvailability is true, a parameter the camera reports as Unavailable is
            // still wrapped and returned.
            if (!ignoreAvailability)
            {
                if (camera.GetParameterAvailability(idCameraParameter) == ParameterAvailability.Unavailable)
                {
                    return null;
                }
            }

            ParameterType type = CameraDeviceParameterInfo.GetCameraParameterType(camera, idCameraParameter);
            // The limit is built before the switch and comes back null for string, logical and
            // other types, so those parameters are created with no limit.
            IParameterLimit limit = _CreateCameraParameterLimit(camera, idCameraParameter, type);

            IDeviceParameter cameraParam = null;
            // The internal-use flag is computed once and passed to every case except OtherType.
            bool isDeveloperOnly = CameraDeviceParameterInfo.IsCameraParameterForInternalUseOnly(idCameraParameter);
            switch (type)
            {
                case ParameterType.DoubleType:
                    cameraParam = new CameraDeviceParameter<double>(camera, idCameraParameter, limit, isDeveloperOnly);
                    break;
                case ParameterType.IntegralType:
                    cameraParam = new CameraDeviceParameter<int>(camera, idCameraParameter, limit, isDeveloperOnly);
                    break;
                case ParameterType.EnumerationType:
                    cameraParam = new CameraDeviceEnumParameter(camera, idCameraParameter, limit, isDeveloperOnly);
                    break;
                case ParameterType.StringType:
                    cameraParam = new CameraDeviceParameter<string>(camera, idCameraParameter, limit, isDeveloperOnly);
                    break;
                case ParameterType.LogicalType:
                    cameraParam = new CameraDeviceParameter<bool>(camera, idCameraParameter, limit, isDeveloperOnly);
                    break;
                case ParameterType.OtherType:
                    //At this time, we don't support writing a pointer
                    cameraParam = new CameraDeviceParameter<DeviceIntPtr>(camera, idCameraParameter, limit, true);
                    break;
                // Any type value not listed leaves cameraParam null, so the caller sees the same
                // null as for an unavailable parameter.
                default:
                    break;
            }

            return cameraParam;
        }

        #endregion

        #region Private

        private static IParameterLimit _CreateCameraParameterLimit(ICameraDevice camera, CameraParameter cameraParameterId, ParameterType parameterType)
        {
            switch (parameterType)
            {
                // Integral and double share one limit, which converts the value to double,
                // validates it against the device's current value and converts it back to the
                // caller's type.
                case ParameterType.IntegralType:
                case ParameterType.DoubleType:
                    return new CameraDeviceParameterLimit(camera, cameraParameterId);
                case ParameterType.EnumerationType:
                    return new CameraDeviceParameterEnumerationLimit(camera, cameraParameterId);
                default:
                    return null;
            }
        }

        #endregion
    }
}
