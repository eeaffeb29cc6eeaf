/*
 * Carries a calibration's status, its plate-or-cuvette type and its wavelength as event data; the
 * constructor sets all three, and they remain settable afterwards.
 */
using System;

namespace SoftMaxPro.Readers
{
    public class CalibrationStatusEventArgs : EventArgs
    {
        public CalibrationStatusEventArgs(CalibrationStatus status, CalibrationType type, int calibratingWavelength)
        {
            this.Status = status;
            PlateCuvetteType = type;
            CalibratingWavelength = calibratingWavelength;
        }

        public CalibrationStatus Status { get; set; }
        public CalibrationType PlateCuvetteType { get; set; }
        public int CalibratingWavelength { get; set; }
    }
}
