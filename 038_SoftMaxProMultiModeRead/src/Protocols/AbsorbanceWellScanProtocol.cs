using Apex.Device;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;
using Apex.Extensibility.Layouts;

namespace SoftMaxPro.MultiModeRead.Protocols
{
    /// <summary>
    /// Class to set up protocol for Absorbance Well Scan ReadType using Absorbance Protocol base
    /// </summary>
    internal class AbsorbanceWellScanProtocol : AbsorbanceProtocolBase
    {
        /// <summary>
        /// Factory method to create  protocol object
        /// </summary>
        /// <param name="detectMethod">IDetect mode object reference</param>
        /// <param name="settings">Reader settings</param>
        /// <param name="wavelengthIndex">wavlength counter</param>
        /// <returns>returns the IProtocol object of this class</returns>
        internal static IProtocol Generate(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
        {
            // The factory uses this for Absorbance WellScan reads, always with index 0.
            return new AbsorbanceWellScanProtocol(detectMethod, settings, wavelengthIndex);
        }
        /// <summary>
        /// Private Constructor
        /// </summary>
        /// <param name="detectMethod">IDetect mode object reference</param>
        /// <param name="settings">Reader settings</param>
        /// <param name="wavelengthIndex">wavlength counter</param>
        private AbsorbanceWellScanProtocol(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex) 
            : base(detectMethod, settings, wavelengthIndex)
        {
        }
        /// <summary>
        /// Apply read type settings to the given protocol
        /// </summary>
        protected override void ApplyExtraSettings()
        {
            // Runs after the base has set the wavelength and speed parameters, so the well scan
            // values are applied last.
            ProtocolParameterHelper.ApplyWellScanParameters(DetectMethod, Settings);
        }
    }
}
