using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.DeviceWrapper;

namespace BelleRo.Hardware
{
    /// <summary>
    /// Event arguments that provide information about parameters
    /// change events for cameras.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class CameraParameterChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes an instance of <see cref="CameraParameterChangeEventArgs"/>.
        /// </summary>
        /// <param name="cameraName">
        /// Name of camera that raised the camera-parameter value changed event.
        /// </param>
        /// <param name="cameraParameter">
        /// Camera parameter whose value was changed on the camera.
        /// </param>
        /// <param name="parameterValue">
        /// The value that was set on the camera for the specified camera parameter.
        /// </param>
        public CameraParameterChangeEventArgs(
            string cameraName,
            CameraParameter cameraParameter,
            object parameterValue)
        {
            // No argument is checked here, so a null name or value is stored as given and reaches
            // every handler unchanged.
            CameraName = cameraName;
            // Value is kept as a plain object; handlers must cast it to the type the parameter
            // uses, such as int, double, string or bool.
            Value = parameterValue;
            // The parameter ID lets handlers look up dependent parameters through
            // CameraDeviceParameterDependencyInfo before refreshing them.
            CameraParameter = cameraParameter;
        }

        /// <summary>
        /// Name of camera that raised an event.
        /// </summary>
        public string CameraName { get; private set; }

        /// <summary>
        /// The value that was set on the camera for the parameter.
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// Camera parameter whose value was changed on the camera.
        /// </summary>
        public CameraParameter CameraParameter { get; private set; }
    }

    /// <summary>
    /// Event arguments that provide information about parameter
    /// availability change events for cameras.
    /// </summary>
    /// <remarks>
    /// Used to communicate internally in an adapter.
    /// Is not passed directly outside of adapter.
    /// </remarks>
    public class CameraParameterAvailabilityChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes an instance of
        /// <see cref="CameraParameterAvailabilityChangeEventArgs"/>.
        /// </summary>
        /// <param name="cameraName">
        /// Name of camera that raised the camera-parameter availability changed event.
        /// </param>
        /// <param name="cameraParameter">
        /// Camera parameter whose availability was changed on the camera.
        /// </param>
        public CameraParameterAvailabilityChangeEventArgs(
            string cameraName, CameraParameter cameraParameter)
        {
            // Only the camera and the parameter are carried; handlers must query the camera again
            // to learn the new availability.
            CameraName = cameraName;
            // Receivers can feed this ID to GetParametersWithAvailabilityAffectedBy to find
            // further parameters that may need refreshing.
            CameraParameter = cameraParameter;
        }

        /// <summary>
        /// Name of camera that raised an event.
        /// </summary>
        public string CameraName { get; private set; }

        /// <summary>
        /// Camera parameter whose availability was changed on the camera.
        /// </summary>
        public CameraParameter CameraParameter { get; private set; }
    }

    /// <summary>
    /// Event arguments that provide information about parameter
    /// range change events for cameras.
    /// </summary>
    public class CameraParameterRangeChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes an instance of
        /// <see cref="CameraParameterRangeChangeEventArgs"/>.
        /// </summary>
        /// <param name="cameraName">
        /// Name of camera that raised the camera-parameter range changed event.
        /// </param>
        /// <param name="cameraParameter">
        /// Camera parameter whose range was changed on the camera.
        /// </param>
        public CameraParameterRangeChangeEventArgs(
            string cameraName, CameraParameter cameraParameter)
        {
            // No limits travel with this event; handlers must ask the parameter's limiter again
            // after it is raised.
            CameraName = cameraName;
            // Receivers can feed this ID to GetParametersWithRangeAffectedBy to find further
            // parameters whose range may have moved.
            CameraParameter = cameraParameter;
        }

        /// <summary>
        /// Name of camera that raised an event.
        /// </summary>
        public string CameraName { get; private set; }

        /// <summary>
        /// Camera parameter whose range was changed on the camera.
        /// </summary>
        public CameraParameter CameraParameter { get; private set; }
    }

    /// <summary>
    /// Event arguments that provide information about CameraDeviceFacade parameters
    /// change events for cameras.
    /// </summary>
    public class CameraDeviceFacadeParameterChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes an instance of
        /// <see cref="CameraDeviceFacadeParameterChangeEventArgs"/>.
        /// </summary>
        /// <param name="cameraName">
        /// Name of camera that raised the camera-parameter value changed event.
        /// </param>
        /// <param name="binningParameterID">
        /// CameraDeviceFacade parameter whose value was changed on the camera.
        /// </param>
        /// <param name="parameterValue">
        /// The value that was set on the camera for the specified CameraDeviceFacade parameter.
        /// </param>
        public CameraDeviceFacadeParameterChangeEventArgs(
            string cameraName,
            string binningParameterID,
            object parameterValue)
        {
            // Facade parameters are named by a string ID rather than a CameraParameter, because
            // they have no numeric device ID.
            CameraName = cameraName;
            // The value is stored as given with no type check, so receivers must know the facade
            // parameter's type to cast it.
            Value = parameterValue;
            // The constructor argument is named for binning, but any facade parameter ID can be
            // stored here.
            CameraDeviceFacadeParameterID = binningParameterID;
        }

        /// <summary>
        /// Name of camera that raised an event.
        /// </summary>
        public string CameraName { get; private set; }

        /// <summary>
        /// The value that was set on the camera for the parameter.
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// CameraDeviceFacade parameter whose value was changed on the camera.
        /// </summary>
        public string CameraDeviceFacadeParameterID { get; private set; }
    }

    /// <summary>
    /// Event arguments that provide information about camera roi change events.
    /// </summary>
    public class CameraRoiChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes an instance of <see cref="CameraRoiChangeEventArgs"/>.
        /// </summary>
        /// <param name="cameraName">
        /// Name of camera that raised the camera-roi changed event.
        /// </param>
        /// <param name="cameraRoi">
        /// Value of camera's roi.
        /// </param>
        public CameraRoiChangeEventArgs(
            string cameraName, Utilities.Rectangle cameraRoi)
        {
            // The rectangle is stored as passed; whether later edits to it show through here
            // depends on the Rectangle type.
            CameraName = cameraName;
            Roi = cameraRoi;
        }

        /// <summary>
        /// Name of camera that raised an event.
        /// </summary>
        public string CameraName { get; private set; }

        /// <summary>
        /// Value of roi.
        /// </summary>
        public Utilities.Rectangle Roi { get; private set; }
    }

    /// <summary>
    /// Event argments for channel-count-change events for a camera.
    /// </summary>
    public class CameraChannelCountChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize an instance of the
        /// <see cref="CameraChannelCountChangeEventArgs"/>.
        /// </summary>
        /// <param name="cameraName">
        /// Name of camera whose channel count is changing.
        /// </param>
        /// <param name="numberOfPreviousChannels">
        /// The number of channels the camera had before the change event.
        /// </param>
        /// <param name="numberOfCurrentChannels">
        /// The number of channels the camera has after the change event.
        /// </param>
        public CameraChannelCountChangeEventArgs(
            string cameraName,
            int numberOfPreviousChannels,
            int numberOfCurrentChannels)
        {
            // Both counts are kept so receivers can tell growth from shrinkage without keeping a
            // count of their own.
            CameraName = cameraName;
            NumberOfPreviousChannels = numberOfPreviousChannels;
            // No check ties the two counts together; they may be equal, or either may be zero.
            NumberOfCurrentChannels = numberOfCurrentChannels;
        }

        /// <summary>
        /// Name of camera that raised an event.
        /// </summary>
        public string CameraName { get; private set; }

        /// <summary>
        /// The number of channels the camera had before the change event.
        /// </summary>
        public int NumberOfPreviousChannels { get; private set; }

        /// <summary>
        /// The number of channels the camera has after the change event.
        /// </summary>
        public int NumberOfCurrentChannels { get; private set; }
    }
}
