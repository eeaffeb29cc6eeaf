/*
 * Declares the instrument feature bit flags and the transport axis names. It also declares an
 * interface that returns the transport, direct communication, GxP and NFC controllers and can
 * start a shutdown after a wait time.
 */
using System;
using System.Windows.Forms;

namespace Apex.Device
{
    /// <summary>
    /// Each member is a distinct single bit from 0x1 to 0x20000000, so features combine with |; for
    /// example FITop | Barcode is 0x0202.
    /// </summary>
    [Flags]
    public enum FluoroFeatures
    {
        AbsorbanceVI = 0x0001,
        FITop = 0x0002,
        Luminescence = 0x0004,
        Polarization = 0x0008,
        FIBottom = 0x0010,
        AbsorbanceUV = 0x0020,
        TimeResolved = 0x0040,
        PMTRedSensitive = 0x0080,
        TempControl = 0x0100,
        Barcode = 0x0200,
        Dispenser = 0x0400,
        FIBottomUV = 0x0800,
        PMT2Installed = 0x1000,
        Plate1536 = 0x2000,
        AbsorbanceIR = 0x4000,
        PathCheck = 0x8000,
        LumiBottom = 0x10000,
        EnvironmentalCtrl = 0x20000,
        QuickModeSupport = 0x40000,
        BootUpInfoModeSupport = 0x80000,
        // Names the Paradigm plug-in (086) uses.
        MultimodeHighSensitivityPMT = 0x100000,
        // Names the FilterMax plug-in (096) uses.
        Alphascreen = 0x200000,
        // Names the LMB plug-in (075) uses.
        LMB = 0x400000,
        LMBHS = 0x800000,
        LMBNano = 0x1000000,
        LMBVersatile = 0x2000000,
        // Names the Gimli plug-in (131) uses; its fallback set is the plain LMB one, as in 075.
        autoPmtSensitivityFlag = 0x4000000,
        SpeedReadPlateCams = 0x8000000,
        LmbLumiFeatures = 0x10000000,
        RebelGimliFeatures = 0x20000000
    }
    public enum FluoroTransports
    {
        /// <summary>
        /// No explicit values are given, so the members run from X as 0 to S as 6.
        /// </summary>
        X, Y, Z, A, B, L, S
    }

    public interface IAdvancedFeaturesModel
    {

        IAdvancedTransportController GeTransportController();

        IAdvancedDirectCommunication GetDirectCommunication();

        IAdvancedGxPController GetGxPController();

        void InitiateShutdown(int waitTime);

        INfcAccessor GetNfcAccessor();

    }
}
