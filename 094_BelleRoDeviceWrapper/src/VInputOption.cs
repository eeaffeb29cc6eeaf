/*
 * Names numeric input option codes. Members are declared out of numeric order, so an implicit
 * member's value depends on the line above it, not on nearby names.
 */
namespace BelleRo.DeviceWrapper
{
    using System.Diagnostics.CodeAnalysis;

    public enum VInputOption
    {
        LiveFunctionsAvail,
        MonitorAvail,
        TwainConfigDialog = 0x3E8,
        /// <summary>
        /// TwainConfigurationSet and TwainConfigurationGet are implicitly 0x3E9 and 0x3EA.
        /// </summary>
        TwainConfigurationSet,
        TwainConfigurationGet,
        /// <summary>
        /// The reset, calibrate, expose, trigger, setup, sequence and flat-field codes fill 0x65 to
        /// 0x72 in scattered order, leaving 0x6F unnamed.
        /// </summary>
        OptionResetProcessing = 0x66,
        OptionResetAlarm = 0x70,
        OptionResetProtection = 0x71,
        OptionAutoCalibrateDevice = 0x65,
        OptionKeepProtocolLasersAlive = 0x44C,
        /// <summary>
        /// OptionMeasureLaserPower through OptionCheckAdaptiveLaserCalibration are 0x44D to 0x44F;
        /// OptionLaserProtocolSetup is given 0x450 explicitly further down.
        /// </summary>
        OptionMeasureLaserPower,
        OptionPerformAdaptiveLaserCalibration,
        OptionCheckAdaptiveLaserCalibration,
        OptionAutoExpose = 0x67,
        OptionComputeExpose = 0x68,
        SequencePostProcessing = 0x6C,
        SequenceStopCamera = 0x72,
        OptionTriggerFrame = 0x69,
        OptionFlatFieldCorrect = 0x6D,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Exp")]
        OptionRecalculateLiveExpTime = 0x6E,
        OptionFocusIndicatorRect = 0xC8,
        /// <summary>
        /// The white and black reference rectangle options are implicitly 0xC9 and 0xCA.
        /// </summary>
        OptionMeasureWhiteRefRect,   
        OptionMeasureBlackRefRect,   
        OptionResetWhiteBlackBalance = 0xD2,
        OptionSnapSetup = 0x6A,
        OptionLiveSetup,
        OptionLaserProtocolSetup = 0x450,
        OptionStartLiveCapture = 0x12C,
        /// <summary>
        /// OptionEndLiveCapture and OptionHaltLiveCapture are 0x12D and 0x12E.
        /// </summary>
        OptionEndLiveCapture,
        OptionHaltLiveCapture,
        OptionZallevelProcessingDefineBackgroundCorrection = 0x514,
        OptionZallevelProcessingLoadAlignmentCalibrationFile = 0x4B0,
        /// <summary>
        /// Save, start and stop follow the load option as 0x4B1 to 0x4B3; the background-correction
        /// save option below becomes 0x516.
        /// </summary>
        OptionZallevelProcessingSaveAlignmentCalibrationFile,
        OptionZallevelProcessingAlignmentCalibrationStart,
        OptionZallevelProcessingAlignmentCalibrationStop,
        OptionZallevelProcessingLoadBackgroundCorrectionFile = 0x515,
        OptionZallevelProcessingSaveBackgroundCorrectionFile,
        OptionCreateZallevelProcessingInterface = 0x578,

        // The names 113 (BelleRo.Hardware) uses; read-noise calibration, a run of its own after the processing-interface option (0x578).
        IL_START_INCREMENTAL_CALIBRATE_READ_NOISE = 0x5DC,
        IL_STOP_INCREMENTAL_CALIBRATE_READ_NOISE = 0x5DD,

        // The names 025 (BelleRo.Acquisition) uses; looked up by name, a run of their own at 0x640.
        POPUP_COMMAND_DSD_START_CALIBRATION = 0x640,
        DSD_TRIGGER_FILE_IMPORT = 0x641,
        DSD_TRIGGER_FILE_EXPORT = 0x642,
        SAVE_PROCESSED_BACKGROUND_FILE = 0x643,
    }
}
