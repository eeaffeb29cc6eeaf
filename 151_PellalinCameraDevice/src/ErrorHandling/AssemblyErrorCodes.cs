/*
 * Registers the camera device's error codes with the common error-handling framework and pairs
 * each code with the text shown to the user. The attribute marks zero as the success value and
 * code 2 as a warning rather than an error. A display string that contains a placeholder expects
 * one formatted argument, such as an exception message, when the error is raised. The numeric
 * values, not the member names, are what the framework reports.
 */
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.ErrorHandling;

namespace Pellalin.CameraDevice.ErrorHandling
{
    /// <summary>
    /// Error codes
    /// 
    /// Guidelines
    ///  - 0          ==> success
    ///  - 1 - 19     ==> general error codes that make sense across components
    ///  - 20 - 499   ==> assembly specific error codes
    ///  - -1 - -499  ==> error codes with additional dynamic information to be displayed
    /// </summary>
    [RegisteredErrorCode(ComponentID = "CameraDevice", SuccessValue = 0, Warnings = new[] { 2 })]
    public enum AssemblyErrorCodes
    {
        // Renumbering an entry changes the code reported for that condition.
        // Fc2DefaultReacquireImageStrategy returns FailedToFlushCameraRetrieveBuffer,
        // TooManyImageErrors and Success from its recovery path, so callers that branch on those
        // values depend on these numbers staying the same.
        [DisplayString("Success.")]
        Success = 0,
        [DisplayString("Unknown error.")]
        Unknown = 1,
        [DisplayString("Warning.")]
        Warning = 2,
        // Error codes 3 - 19 reserved for generic MD errors that make sense across components

        [DisplayString("Communication error occurred.")]
        CommunicationError = -1,
        [DisplayString("Communication error: {0}")]
        CommunicationErrorDesc = -3,
        [DisplayString("Error while processing image: {0}")]
        ImageProcessingError = -4,

        [DisplayString("Camera Device Error: {0}")]
        CameraError = -5,
        [DisplayString("Unable to start listening for camera triggers: {0}")]
        StartListeningForCameraTriggersError = -6,
        [DisplayString("Unable to connect to camera.  Are all power and USB cables plugged in securely?")]
        UnableToConnectToCamera = -7,
        [DisplayString("Camera does not support external trigger mode.")]
        CameraDoesNotSupportExternalTrigger = -8,

        [DisplayString("Unable to initialize camera.")]
        UnableToInitializeCamera = -9,
        [DisplayString("Unable to connect to camera: {0}\nAre all power and USB cables plugged in securely?")]
        UnableToConnectToCameraException = -10,

        [DisplayString("Problems retrieving images.  Possible fixes: minimize other processes running, minimize other traffic on USB hub, disable processor idle state")]
        TooManyImageErrors = -11,
        [DisplayString("Timeout getting image from camera.  Maybe no trigger to camera, are all power and USB cables plugged in securely?")]
        TimeoutGettingImageFromCamera = -12,
        [DisplayString("Failed to flush the camera's retrieve buffer on retry of image capture.")]
        FailedToFlushCameraRetrieveBuffer = -13,
        [DisplayString("Time out waiting for trigger to camera.")]
        TimeoutWaitingForTriggerToCamera = -14,
        [DisplayString("Image capture canceled.")]
        ImageCaptureStopped = -15,
    }
}
