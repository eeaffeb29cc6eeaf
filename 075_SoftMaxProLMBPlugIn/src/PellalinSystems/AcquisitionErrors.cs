/*
 * Error codes for image acquisition, registered under component ID "MD.LMBPlugIn" with zero as the
 * success value, so every failure has a negative number from -1 to -29. Each failure carries a
 * DisplayString that serves as its message. Entries containing {0} are format strings that need
 * one argument. Several codes come in pairs, one with plain text and one with the same text plus
 * an argument.
 */
#region Using Directives

using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.ErrorHandling;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    [RegisteredErrorCode(ComponentID = "MD.LMBPlugIn", SuccessValue = 0)]
    public enum AcquisitionErrors
    {
        Success = 0,

        [DisplayString("Image acquisition error.")]
        ImageAcquisitionError = -1,

        /// <summary>
        /// The {0} placeholder receives the detail supplied when this error is raised.
        /// </summary>
        [DisplayString("Plate Pre-screen error: {0}")]
        PrescreenError = -2,

        [DisplayString("Image acquisition timeout error. The response from the instrument has not been received.")]
        ImageTimeOutZResponse = -3,

        [DisplayString("Cannot run Pre-screen operation. Cannot detect a Fluorescence Intensity detection cartridge with the Endpoint read type.")]
        NoFluorescenceCartridge = -4,

        [DisplayString("Single image read failed.")]
        PellalinSingleImageReadFailed = -5,

        [DisplayString("Plate read failed.")]
        PellalinPlateReadFailed = -6,

        /// <summary>
        /// Holds -7 with a "NOT USED" text, which keeps the numbering continuous.
        /// </summary>
        [DisplayString("NOT USED")]
        NotUsed7 = -7,

        /// <summary>
        /// Embedded \n breaks and leading spaces place each possible reason on its own indented
        /// line.
        /// </summary>
        [DisplayString("Acquisition command was not accepted. Possible reasons:\n   A previous acquisition is still in progress.\n  An invalid parameter was passed to the acquisition control.")]
        CommandNotAccepted = -8,

        /// <summary>
        /// The {0} placeholder carries the text of the failed command's error.
        /// </summary>
        [DisplayString("MiniMax command failed: {0}")]
        MiniMaxCommandFailed = -9,

        [DisplayString("Rerun Analysis failed.")]
        PellalinReRunAnalysisFailed = -10,

        [DisplayString("Method controller failed.")]
        LMBMethodControllerError = -11,

        /// <summary>
        /// Multi-line message split with \n; it shares its wording with
        /// ImageAcquisitionTimeOutError apart from the first sentence.
        /// </summary>
        [DisplayString("Time out error during acquisition. This can indicate that the instrument is in a fault state.\nThe operation will be aborted.\nPlease restart the operation.\nIf this problem persists, please contact a technical support representative.")]
        ReadTimeOutError = -12,

        [DisplayString("Image acquisition operation failed.")]
        ImageAcquisitionFailed = -13,

        [DisplayString("Image acquisition or analysis operation failed.")]
        ImageAcquisitionAnalysisError = -14,

        [DisplayString("Cannot perform the operation. The image acquisition subsystem is not initialized.")]
        ImageSubsystemNotInitialized = -15,

        [DisplayString("Cannot perform the operation. The Z-stage subsystem is not initialized.")]
        ZStageSubsystemNotInitialized = -16,

        [DisplayString("Cannot perform the operation. The plate reader subsystem is not initialized.")]
        LMBSubsystemNotInitialized = -17,

        [DisplayString("A time out occurred during the acquisition operation.\nThis can indicate that the instrument is in a fault state.\nThe operation will be aborted.\nPlease restart the operation.\nIf this problem persists, please contact a technical support representative.")]
        ImageAcquisitionTimeOutError = -18,

        [DisplayString("Cannot connect to the MiniMax image acquisition system.\nMake sure that the instrument is powered on, and that the USB cables are correctly connected.")]
        UnableToConnectToPellalin = -19,

        [DisplayString("The operation is already disposed. You must create a new operation.")]
        AccessingDisposedOperation = -20,

        /// <summary>
        /// Same text as ImageAcquisitionAnalysisError, followed by a {0} slot for extra detail.
        /// </summary>
        [DisplayString("Image acquisition or analysis operation failed. {0}")]
        ImageAcquisitionAnalysisErrorWithArgs = -21,

        [DisplayString("Cannot perform the operation. Invalid argument is used.")]
        IncorrectParameter = -22,

        /// <summary>
        /// Argument form of IncorrectParameter; the detail is appended after a double space through
        /// {0}.
        /// </summary>
        [DisplayString("Cannot perform the operation because of invalid argument.  {0}")]
        IncorrectParameterWithArgs = -23,

        [DisplayString("MiniMax firmware download failed.")]
        MiniMaxFWDownloadFailed = -24,

        [DisplayString("MiniMax firmware download failed: {0}")]
        MiniMaxFWDownloadFailedWithArgs = -25,

        /// <summary>
        /// Its display text is identical to MiniMaxFWDownloadFailed, so users see the same message
        /// and only the numeric code tells the two apart.
        /// </summary>
        [DisplayString("MiniMax firmware download failed.")]
        MiniMaxBootloaderDownloadFailed = -26,

        /// <summary>
        /// Its text likewise matches MiniMaxFWDownloadFailedWithArgs, including the {0}
        /// placeholder.
        /// </summary>
        [DisplayString("MiniMax firmware download failed: {0}")]
        MiniMaxBootloaderDownloadFailedWithArgs = -27,

        [DisplayString("Unable to find the Image Processing Engine. Make sure that the instrument is powered on and that all USB cables are properly connected.")]
        MiniMaxAcquisitionNotFound = -28,

        /// <summary>
        /// The lowest value, -29; a new code would take -30 to stay unique within the component.
        /// </summary>
        [DisplayString("Time out waiting for image capture and analysis results for a well.")]
        WellDataReadyTimeOutError = -29
    }
}
