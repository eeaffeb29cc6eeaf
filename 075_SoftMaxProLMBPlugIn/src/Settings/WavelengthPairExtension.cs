/*
 * Gives exposure defaults and limits for a wavelength pair: transmitted-light pairs take them from
 * the calibration, and any other pair, including null, takes them from the plug-in settings.
 */
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    internal static class WavelengthPairExtension
    {
        internal static int DefaultExposureMs(this ExcitationEmissionWavelengthPair wavelengthPair)
        {
            // The TL default is 20% of the calibrated maximum in integer math; for example, a
            // maximum of 1005 ms gives 1005*20/100 = 201 ms.
            return wavelengthPair != null && ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(wavelengthPair) ? SmmCalibrationFactory.Instance.GetMiniMaxCal().MaximumTLExposureMS * 20 / 100 : LMBPlugInSettings.Default.DefaultFLExposure;
        }

        internal static int MaximumExposureMs(this ExcitationEmissionWavelengthPair wavelengthPair)
        {
            return wavelengthPair !=null && ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(wavelengthPair) ? SmmCalibrationFactory.Instance.GetMiniMaxCal().MaximumTLExposureMS : LMBPlugInSettings.Default.ExposureMax;
        }
    }
}
