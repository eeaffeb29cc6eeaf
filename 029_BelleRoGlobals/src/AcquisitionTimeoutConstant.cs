using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Globals
{
    /// <summary>
    /// All values are milliseconds; 180000 is three minutes.
    /// </summary>
    [Scriptable]
    public static class AcquisitionTimeoutConstant
    {
        // This timeout value is in milliseconds.
        public const int WaitForDevicesTimeoutInMilliseconds = 10000;

        // This timeout value is in milliseconds.
        public const int WaitForExposureDoneTimeoutInMilliseconds = 5000;

        // 3 minutes, arbitrary
        public const int WaitForZallevelDsdCalibrationTimeoutInMilliseconds = 180000;
    }
}
