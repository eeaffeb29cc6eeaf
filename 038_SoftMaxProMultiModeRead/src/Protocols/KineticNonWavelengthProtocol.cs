using Apex.Extensibility.Interfaces;
using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;

namespace SoftMaxPro.MultiModeRead.Protocols
{
    /// <summary>
    /// Class to set up protocol for NonWavelength Kinetic read type using NonWavelengthProtocol base class
    /// </summary>
    internal class KineticNonWavelengthProtocol : NonWavelengthProtocolBase
    {
        /// <summary>
        /// Factory method to create Kinetic read type protocol object
        /// </summary>
        /// <param name="detectMethod">IDetect mode object reference</param>
        /// <param name="settings">Reader settings</param>
        /// <param name="wavelengthIndex">wavlength counter</param>
        /// <returns>returns the IProtocol object of this class</returns>
        internal static IProtocol Generate(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
        {
            // Kinetic reads without wavelength selection; the index is stored but not used here.
            return new KineticNonWavelengthProtocol(detectMethod, settings, wavelengthIndex);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="detectMethod">IDetectMethod object reference</param>
        /// <param name="settings">IReadTypeBasedInternalSettings object reference</param>
        /// <param name="wavelengthIndex">Wavelength counter</param>
        private KineticNonWavelengthProtocol(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex) 
            : base(detectMethod, settings, wavelengthIndex)
        {
        }
        /// <summary>
        /// Sets up the Kinetic ReadType properties
        /// </summary>
        protected override void SetupReadTypeParameters()
        {
            // Runs last in the base Setup, after the tune and wavelength parameters have been set.
            ProtocolUtility.CheckMinMax(Settings.GetNumberOfTimeSamples(), this.DetectMethod.Kinetic.NrCycles);
            this.DetectMethod.Kinetic.NrCycles.Value = Settings.GetNumberOfTimeSamples();

            ProtocolUtility.CheckMinMax(Settings.TimeIntervalInSeconds(), this.DetectMethod.Kinetic.Interval);
            this.DetectMethod.Kinetic.Interval.Value = Settings.TimeIntervalInSeconds();
        }
        /// <summary>
        /// Sets up the Tune parameters
        /// </summary>
        protected override void SetupTuneParameters()
        {
            
        }
    }
}
