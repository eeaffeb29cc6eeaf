/*
 * Extended error codes in numbered bands: general codes below 12, IX5000 at 200, IX5200 at 300,
 * Zallevel calibration at 400 and acquisition at 500.
 */
namespace BelleRo.DeviceWrapper
{
    using System.Diagnostics.CodeAnalysis;

    public enum ExtendedError
    {
        None,
        General,
        AllocateMemory,
        IncompatibleChannel,
        /// <summary>
        /// Timeout is set to 5, so no member has the value 4, and the members after it run 6 to 11.
        /// </summary>
        Timeout = 5,
        AllocateMemory256MB,
        ExceedMaxFrameSize,
        Busy,
        Process,
        UserAborted,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Circ")]
        CircBufferFull,
        IX5000DoorOpen = 200,
        IX5000BadLampState,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId =  "Pos")]
        IX5200PosOutOfRange = 300,
        IX5200ScanOutOfRange,
        /// <summary>
        /// Calibration codes run from 400 to 405 and acquisition codes from 500 to 504.
        /// </summary>
        ZallevelCalibrationAlreadyInProgress = 400,
        ZallevelCalibrationImageSize,
        ZallevelCalibrationNullImageSource,
        ZallevelCalibrationTransformationNotFound,
        ZallevelCalibrationUnavailable,
        ZallevelCalibrationUserAborted,
        ZallevelAcquisitionProcessingUnavailable = 500,
        ZallevelAcquisitionCalibrationInvalid,
        ZallevelAcquisitionBackgroundCorrectionInvalid,
        ZallevelAcquisitionLightIntensityUnknown,
        ZallevelAcquisitionBackgroundCorrectionWrongSize,
    }
}
