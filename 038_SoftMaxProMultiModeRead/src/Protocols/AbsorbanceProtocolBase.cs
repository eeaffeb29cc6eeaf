using System.Linq;
using Apex.Device;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;

namespace SoftMaxPro.MultiModeRead.Protocols
{
    /// <summary>
    /// Abstract class to set up all Absorbance Protocols 
    /// </summary>
    internal abstract class AbsorbanceProtocolBase : IProtocol
    {
        private IDetectMethod _detectMethod;
        private IReadTypeBasedInternalSettings _settings;
        private int _CurrentWavelengthIndex;
        /// <summary>
        /// Apply read type settings to the given protocol
        /// </summary>
        protected abstract void ApplyExtraSettings();
        
        /// <summary>
        /// DetectMethod property
        /// </summary>
        protected IDetectMethod DetectMethod { get { return _detectMethod; } }
        /// <summary>
        /// Reader settings property
        /// </summary>
        protected IReadTypeBasedInternalSettings Settings { get { return _settings; } }
        /// <summary>
        /// Protected Constructor 
        /// </summary>
        /// <param name="detectMethod">IDetect mode object reference</param>
        /// <param name="settings">Reader settings</param>
        /// <param name="wavelengthIndex">wavlength counter</param>
        protected AbsorbanceProtocolBase(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
        {
            this._detectMethod = detectMethod;
            _settings = settings;
            _CurrentWavelengthIndex = wavelengthIndex;
        }
        /// <summary>
        /// Read protocol setup 
        /// </summary>
        /// <returns>returns the configured read protocol </returns>
        public IProtocolSettings Setup()
        {
            var protocolSettings = new ProtocolSettings
            {
                ReadModeTitle = this._detectMethod.FilterCarriers
            };

            foreach (MethodParameter para in this._detectMethod.Parameters)
            {
                if (para.Name.ToLower().Contains("excitationwl"))
                {
                    // ElementAtOrDefault gives 0.0 when the index is past the end of the list.
                    // CheckMinMax then validates that value against the parameter's limits.
                    double waveLegth = _settings.EmissionWavelengths().ElementAtOrDefault(_CurrentWavelengthIndex);
                    ProtocolUtility.CheckMinMax(waveLegth, para);
                    para.Value = waveLegth;
                }
                if (para.Name == "FlyMode")
                {
                    para.Value = _settings.IsSpeedReadEnabled();
                }
                if (para.Name == "Speed")
                {
                    para.Value = (_settings.IsSpeedReadEnabled()) ? "Speed" : "Performance";
                }
            }
            // Subclass settings are applied after the common parameters, so they can override
            // them.
            ApplyExtraSettings();
            return protocolSettings;
        }
    }
}
