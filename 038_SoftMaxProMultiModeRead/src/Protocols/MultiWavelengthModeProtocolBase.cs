/*
 * Writes one or more excitation wavelengths and the speed options onto a detect method's
 * parameters, then lets a subclass add read-type settings. Setup changes the method in place, and
 * the returned ProtocolSettings carries only the method's filter carrier title. Subclasses supply
 * ApplyFlyMode, which runs on each parameter, and ApplyExtraSettings, which runs once at the end.
 */
using System.Linq;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;

namespace SoftMaxPro.MultiModeRead.Protocols
{
    /// <summary>
    /// Abstract class to setup protocol for  MultiWavelengthMode
    /// </summary>
    internal abstract class MultiWavelengthModeProtocolBase : IProtocol
    {
        /// <summary>
        /// _readSettings object refernce
        /// </summary>
        protected IReadTypeBasedInternalSettings _settings;
        /// <summary>
        /// current detect mode object reference
        /// </summary>
        protected IDetectMethod _detectMethod;
        /// <summary>
        /// Wavelength counter
        /// </summary>
        protected int _CurrentWavelengthIndex;
        /// <summary>
        /// Apply FlyMode
        /// </summary>
        /// <param name="para"></param>
        protected abstract void ApplyFlyMode(MethodParameter para);
        /// <summary>
        /// Apply extra settings.
        /// </summary>
        protected abstract void ApplyExtraSettings();
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="detectMethod">IDetect mode object reference</param>
        /// <param name="settings">reader settings</param>
        /// <param name="wavelengthIndex">wavlength counter</param>
        protected MultiWavelengthModeProtocolBase(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
        {
            _detectMethod = detectMethod;
            _settings = settings;
            _CurrentWavelengthIndex = wavelengthIndex;
        }
        /// <summary>
        /// Setup read protocol
        /// </summary>
        /// <returns>returns configured read protocol</returns>
        public IProtocolSettings Setup()
        {
            // Several spectral samples switch the method to wavelength scan, but only at the first
            // wavelength index.
            if (_settings.GetNumberOfSpectralSamples() > 1 && _CurrentWavelengthIndex == 0)
            {
                _detectMethod.MeasType = MeasureTypes.WavelengthScan;
            }
            ProtocolSettings protocolSettings = new ProtocolSettings
            {
                ReadModeTitle = _detectMethod.FilterCarriers
            };
            int emissionWavelengthsCount = 0;
            int totalEmissionWlsCount = _settings.EmissionWavelengths().Count();

            for (int i = 0; i < totalEmissionWlsCount; i++)
            {
                // With path check on and five or more wavelengths (count + 2 > 6), index 0 drops
                // the last wavelength and index k drops the first k. For example, with five
                // wavelengths, index 0 writes wavelengths 0 to 3 and index 2 writes wavelengths 2
                // to 4.
                if (_settings.IsPathCheckSelected() && totalEmissionWlsCount + 2 > 6 && ((_CurrentWavelengthIndex == 0 && i == totalEmissionWlsCount - 1) || (_CurrentWavelengthIndex > 0 && _CurrentWavelengthIndex > i)))
                {
                    continue;
                }
                else
                {
                    // Names follow the count written so far, not i: the first kept wavelength goes
                    // to MethodExcitationWL, the next to MethodExcitationWL2, and so on.
                    string excitationString = "MethodExcitationWL" + ((emissionWavelengthsCount > 0) ? (emissionWavelengthsCount + 1).ToString() : string.Empty);

                    foreach (MethodParameter para in _detectMethod.Parameters)
                    {

                        if (para.Name == excitationString)
                        {
                            double excitationWl = _settings.EmissionWavelengths().ElementAtOrDefault(i);
                            // Each wavelength is range-checked against the parameter before it is
                            // assigned.
                            ProtocolUtility.CheckMinMax(excitationWl, para);
                            para.Value = excitationWl;
                        }
                        // The subclass hook runs first, and the two checks below then set FlyMode
                        // and Speed from the same speed-read flag, so the base values are the ones
                        // that remain.
                        ApplyFlyMode(para);

                        if (para.Name == "FlyMode")
                            para.Value = _settings.IsSpeedReadEnabled();

                        if (para.Name == "Speed")
                            para.Value = (_settings.IsSpeedReadEnabled()) ? "Speed" : "Performance";
                    }
                    emissionWavelengthsCount++;
                }
            }
            if ((this._detectMethod.MeasType & MeasureTypes.WavelengthScan) != 0)
            {
                // For a wavelength-scan method, the parameter at position 6 receives the number of
                // wavelengths written, which is 0 when there are none.
                _detectMethod.Parameters[6].Value = emissionWavelengthsCount;
            }
            // Runs after the wavelengths are written, so subclass settings are applied last.
            ApplyExtraSettings();
            return protocolSettings;
        }
    }
}
