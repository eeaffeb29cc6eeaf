using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;

namespace SoftMaxPro.MultiModeRead.Protocols
{
    /// <summary>
    /// Class to set up protocol for Multi Wavelength KineticMode using MultiWavelengthMode base
    /// </summary>
    internal class MultiWavelengthKineticModeProtocol : MultiWavelengthModeProtocolBase
    {
        /// <summary>
        /// Factory method to create protocol object
        /// </summary>
        /// <param name="detectMethod">IDetect mode object reference</param>
        /// <param name="settings">reader settings</param>
        /// <param name="wavelengthIndex">wavlength counter</param>
        /// <returns>returns the IProtocol object of this class</returns>
        internal static IProtocol Generate(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
        {
            return new MultiWavelengthKineticModeProtocol(detectMethod, settings, wavelengthIndex);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="detectMethod">IDetectMethod object reference</param>
        /// <param name="settings">IReadTypeBasedInternalSettings object reference</param>
        /// <param name="wavelengthIndex">Wavelength counter</param>
        private MultiWavelengthKineticModeProtocol(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex) : base(detectMethod, settings, wavelengthIndex)
        {
        }
        /// <summary>
        /// Apply extra settings to the given protocol
        /// </summary>
        /// <param name="para">method parameter</param>
        protected override void ApplyFlyMode(MethodParameter para)
        {
            if (para.Name == "FlyMode")
                para.Value = _settings.IsSpeedReadEnabled();

            if (para.Name == "Speed")
                para.Value = (_settings.IsSpeedReadEnabled()) ? "Speed" : "Performance";
        }
        /// <summary>
        /// Apply read type settings to the given protocol
        /// </summary>
        protected override void ApplyExtraSettings()
        {
            // Cycle count and interval are each checked against the method limits before
            // assignment. The interval is set in seconds.
            ProtocolUtility.CheckMinMax(_settings.GetNumberOfTimeSamples(), _detectMethod.Kinetic.NrCycles);
            _detectMethod.Kinetic.NrCycles.Value = _settings.GetNumberOfTimeSamples();

            ProtocolUtility.CheckMinMax(_settings.TimeIntervalInSeconds(), _detectMethod.Kinetic.Interval);
            _detectMethod.Kinetic.Interval.Value = _settings.TimeIntervalInSeconds();
        }
    }
}
