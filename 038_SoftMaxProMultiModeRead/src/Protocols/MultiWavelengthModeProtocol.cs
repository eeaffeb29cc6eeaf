using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;

namespace SoftMaxPro.MultiModeRead.Protocols
{
    /// <summary>
    /// Class to setup protocol for WavelengthMode using MultiwavelengthMode base
    /// </summary>
    internal class MultiWavelengthModeProtocol : MultiWavelengthModeProtocolBase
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
            // Plain multi-wavelength reads: this class adds nothing beyond the base Setup.
            return new MultiWavelengthModeProtocol(detectMethod, settings, wavelengthIndex);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="detectMethod">IDetectMethod object reference</param>
        /// <param name="settings">IReadTypeBasedInternalSettings object reference</param>
        /// <param name="wavelengthIndex">Wavelength counter</param>
        private MultiWavelengthModeProtocol(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex) : 
            base(detectMethod, settings, wavelengthIndex)
        {
        }
        /// <summary>
        /// Apply FlyMode
        /// </summary>
        /// <param name="para">method parameter</param>
        protected override void ApplyFlyMode(MethodParameter para)
        {
            
        }
        /// <summary>
        /// Apply Extra settings
        /// </summary>
        protected override void ApplyExtraSettings()
        {

        }
    }
}
