using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;

namespace SoftMaxPro.MultiModeRead.Protocols
{
    /// <summary>
    /// Class to setup protocol for WavelengthMode with FlyMode using MultiwavelengthMode base
    /// </summary>
    internal class MultiWavelengthwithFlyModeProtocol : MultiWavelengthModeProtocolBase, IProtocol
    {
        /// <summary>
        /// Factory method to create protocol object 
        /// </summary>
        /// <param name="detectMethod">IDetect mode object reference</param>
        /// <param name="settings">reader settings</param>
        /// <param name="wavelengthIndex">wavlength counter</param>
        /// <returns>returns the IProtocol object of this protocol</returns>
        internal static IProtocol Generate(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
        {
            // Used for Absorbance Endpoint reads without path check.
            return new MultiWavelengthwithFlyModeProtocol(detectMethod, settings, wavelengthIndex);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="detectMethod">IDetectMethod object reference</param>
        /// <param name="settings">IReadTypeBasedInternalSettings object reference</param>
        /// <param name="wavelengthIndex">Wavelength counter</param>
        private MultiWavelengthwithFlyModeProtocol(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex) :
            base(detectMethod, settings, wavelengthIndex)
        {
        }
        /// <summary>
        /// Apply FlyMode
        /// </summary>
        /// <param name="para">method parameter</param>
        protected override void ApplyFlyMode(MethodParameter para)
        {
            // Duplicates the base FlyMode and Speed handling, so the resulting values do not
            // change.
            switch (para.Name)
            {
                case "FlyMode":
                    para.Value = _settings.IsSpeedReadEnabled();
                    break;
                case "Speed":
                    para.Value = (_settings.IsSpeedReadEnabled()) ? "Speed" : "Performance";
                    break;
            }
        }
        /// <summary>
        /// Apply Extra settings
        /// </summary>
        protected override void ApplyExtraSettings()
        {

        }
    }
}
