/*
 * Declares an ordered enum of calibration steps and a calibration interface that takes untyped
 * parameters.
 */
using SoftMaxPro.ReaderInterface;
using System;

namespace SoftMaxPro.Readers.CommonReadersControls.Interface
{
    /// <summary>
    /// Values start at 0 and rise by one, so EndCalibration is 10.
    /// </summary>
    public enum CalibrationSteps
    {
        BeginCalibration = 0,
        DarkCountCurrentOffsetAdd,
        KinstDarkCurrentLed1,
        KinstDarkCurrentLed2,
        KinstDarkCurrentLed3,
        KinstDarkCurrentLed4,
        KinstLowVoltageLed1,
        KinstLowVoltageLed2,
        KinstLowVoltageLed3,
        KinstLowVoltageLed4,
        EndCalibration
    }

    public interface IReaderCalibration
    {
        CommandResponse DoCalibration(Object parameters);
    }
}
