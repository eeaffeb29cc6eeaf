/*
 * Declares the types shared by Maxline reader code: the reader command names, delegates for
 * command responses and simulated values, and the shake, reader status and calibration enums.
 * CalibrationStatus and CalibrationType are what the calibration screen switches on when the model
 * reports progress.
 */
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

using SoftMaxPro.Readers.ConfigUI;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.Properties;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Members take implicit values in declaration order, so inserting or reordering one changes
    /// the number of every later member.
    /// </summary>
    public enum ReaderCommandEnum
    {
        AutoFilter,
        AutoPmt,
        Baud,
        Blank,
        Calibration,
        Cancel,
        Clear,
        Close,
        CountTime,
        CountTimeDelay,
        CuvetteCalibration,
        EmissionFilter,
        EmissionWavelength,
		Error,
        ExcitationWavelength,
        FlashesPerWell,
        Initialize,
        Mode,
        Nvram,
        Open,
        Options,
        Order,
        UserNumber,
        PathCheckWaterConstant,
        PlateCalibration,
        Pmt,
        PmtCalibration,
        Queue,
        Read,
        ReadFromTop,
        ReadStage,
        ReadType,
        Resend,
        Reset,
        Shake,
        Speed,
        CSpeed,
        Status,
        Strip,
        Tag,
        Temp,
        Transfer,
        Time,
        XPos,
        YPos,
        Wavelength,
        WellScanMode,
        Default
    }

    /// <summary>
    /// Receives the reader's response text and returns a bool to the caller.
    /// </summary>
    public delegate bool CommandResponseHandler(string response);

    /// <summary>
    /// Returns text, not a number, for one simulated data point, addressed by series, column and
    /// row indices together with read type, read mode and data set index.
    /// </summary>
    public delegate string SimulatedDataValueProvider(int seriesIndex, int colIndex, int rowIndex, ReadType readType, ReadMode readMode, int dataSetIndex, bool isBValue);

    public enum ShakeType
    {
        Now = 0,
        Stop = 1,
        On = 2,
        Off = 3,
        Once = 4,
        Timing = 5,
    }

    public enum MaxlineReaderStatus
    {
        AirCalibration = 0,
        Idle = 1,
        Measuring = 2,
        Fatal = 3,
        FatalDoorOpen = 4,
        InvalidResponse = 5,
    }

    /// <summary>
    /// In the calibration screen, Success and Wavelength keep a run going or chain the next one,
    /// while every other value ends the run and unlocks the controls. Wavelength carries progress,
    /// not a result.
    /// </summary>
    public enum CalibrationStatus
    {
        CommandError = 0,
        UnknownError = 1,
        Timeout = 2,
        Success = 3,
        ErrorCount = 4,
        Wavelength = 5,
    }

    /// <summary>
    /// A click that selects both types runs Plate first and then Cuvette.
    /// </summary>
    public enum CalibrationType
    {
        Plate = 0,
        Cuvette = 1,
    }

    internal enum ParameterConstants
    {
        b,
        a
    }
}
