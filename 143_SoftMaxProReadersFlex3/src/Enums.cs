namespace SoftMaxPro.ReadersFlex3
{
    /// <summary>
    /// Possible reader status for Maxline readers.
    /// </summary>
    public enum MaxlineReaderStatus
    {
        /// <summary>
        /// Reader status is AirCalibration
        /// </summary>
        AirCalibration,

        /// <summary>
        /// Reader status is Idle
        /// </summary>
        Idle,

        /// <summary>
        /// Reader status is Measuring
        /// </summary>
        Measuring,

        /// <summary>
        /// Reader status is Fatal
        /// </summary>
        Fatal,

        /// <summary>
        /// Reader status is Fatal Door Open
        /// </summary>
        FatalDoorOpen,

        /// <summary>
        /// Reader status response is not valid
        /// </summary>
        InvalidResponse
    }

    /// <summary>
    /// Possible plate status for Maxline readers.
    /// </summary>
    public enum PlateStatus
    {
        /// <summary>
        /// Reader status is plate present at startup
        /// </summary>
        Present,

        /// <summary>
        /// Reader status is plate absent at startup
        /// </summary>
        Absent,

        /// <summary>
        /// Plate status is unknown
        /// </summary>
        Unknown
    }

    /// <summary>
    /// Possible values for <c>FLEX3ShakeSettings.ShakeType</c>.
    /// </summary>
    public enum ShakeType
    {
        /// <summary>
        /// Shake immediately.
        /// </summary>
        Now = 0,

        /// <summary>
        /// Stop shaking.
        /// </summary>
        Stop,

        /// <summary>
        /// Start the shaker.
        /// </summary>
        On,

        /// <summary>
        /// Turn off shaking for plate reading.
        /// </summary>
        Off,

        /// <summary>
        /// Shake once during the measurement cycle.
        /// </summary>
        Once,

        /// <summary>
        /// Shake at a user-specified interval during the measurement cycle.
        /// </summary>
        Timing
    }

    /// <summary>
    /// Reader fluidics status.
    /// </summary>
    public enum FluidicStatus
    {
        /// <summary>
        /// Prime and purge are finished or never run.
        /// </summary>
        Idle,

        /// <summary>
        /// Prime and purge are in progress.
        /// </summary>
        Busy,

        /// <summary>
        /// A fatal error occurs and cannot be resolved by the user.
        /// For example, syringe has driven past the top or bottom limit switch.
        /// Can happen during prime/purge or dispense.
        /// </summary>
        Fatal,

        /// <summary>
        /// A fatal error occurs during purge or prime when there are undispensed reagents in syringes.
        /// Such errors need to be reported to Service Department.
        /// </summary>
        FatalUndispensed
    }

    /// <summary>
    /// Values for <c>CalibrationStatus</c>.
    /// </summary>
    public enum CalibrationStatus
    {
        /// <summary>
        /// Command to start reader calibration was not accepted.
        /// </summary>
        CommandError,

        /// <summary>
        /// Unknown error.
        /// </summary>
        UnknownError,

        /// <summary>
        /// Calibration timed out.
        /// </summary>
        Timeout,

        /// <summary>
        /// Reader calibrated successfully.
        /// </summary>
        Success,

        /// <summary>
        /// Calibration failed.
        /// </summary>
        ErrorCount,

        /// <summary>
        /// Calibration wavelength.
        /// </summary>
        Wavelength
    }

    /// <summary>
    /// Values for calibration status text box selections.
    /// </summary>
    public enum CalibrationType
    {
        /// <summary>
        /// Calibration status is Plate
        /// </summary>
        Plate,

        /// <summary>
        /// Calibration status is Cuvette
        /// </summary>
        Cuvette
    }
}
