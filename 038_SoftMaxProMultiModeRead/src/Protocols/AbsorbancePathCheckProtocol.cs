using Apex.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;

namespace SoftMaxPro.MultiModeRead.Protocols
{
    /// <summary>
    /// Class to set up protocol for Absorbance Path Check ReadType using AbsorbanceProtocol base
    /// </summary>
    internal class AbsorbancePathCheckProtocol : AbsorbanceProtocolBase
    {
        /// <summary>
        /// Factory method to create protocol object 
        /// </summary>
        /// <param name="detectMethod">IDetect mode object reference</param>
        /// <param name="settings">Reader settings</param>
        /// <param name="wavelengthIndex">wavlength counter</param>
        /// <returns>returns the IProtocol object of this class</returns>
        internal static IProtocol Generate(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
        {
            // The wavelength index is passed through unchanged; the factory always passes 0.
            return new AbsorbancePathCheckProtocol(detectMethod, settings ,wavelengthIndex);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="detectMethod">IDetectMethod object reference</param>
        /// <param name="settings">IReadTypeBasedInternalSettings object reference</param>
        /// <param name="wavelengthIndex">Wavelength counter</param>
        private AbsorbancePathCheckProtocol(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
            : base(detectMethod, settings, wavelengthIndex)
        {
        }
        /// <summary>
        /// Apply read type settings to the given protocol
        /// </summary>
        protected override void ApplyExtraSettings()
        {
            //do nothing
        }
    }
}
