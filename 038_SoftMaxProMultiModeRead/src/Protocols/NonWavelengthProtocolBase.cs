/*
 * Fills a detect method's non-wavelength parameters (PMT timing, fly mode, attenuation,
 * normalization and crosstalk) from the read-type settings, and subclasses add tune and read-type
 * steps. Setup runs SetupTuneParameters, then SetupWavelengthParameters, then
 * SetupReadTypeParameters, and all three write onto the method in place. The returned
 * ProtocolSettings holds only the filter carrier title. The PMT settings and the extra settings
 * come from the same settings object, and either may be absent.
 */
using System.Globalization;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.MultiModeSettings;
using SoftMaxPro.MultiModeSettings.MoreSettings;
using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;

namespace SoftMaxPro.MultiModeRead.Protocols
{
    internal abstract class NonWavelengthProtocolBase : IProtocol
    {
        private IDetectMethod _detectMethod;
        private IReadTypeBasedInternalSettings _settings;
        protected int _CurrentWavelengthIndex;
        protected abstract void SetupReadTypeParameters();
        protected abstract void SetupTuneParameters();

        protected IDetectMethod DetectMethod { get { return _detectMethod; } }
        protected IReadTypeBasedInternalSettings Settings { get {return _settings;} }
        protected NonWavelengthProtocolBase(IDetectMethod detectMethod, IReadTypeBasedInternalSettings settings, int wavelengthIndex)
        {
            this._detectMethod = detectMethod;
            _settings = settings;
            _CurrentWavelengthIndex = wavelengthIndex;
        }
        public IProtocolSettings Setup()
        {
            var protocolSettings = new ProtocolSettings
            {
                ReadModeTitle = _detectMethod.FilterCarriers
            };
            // The three steps run in this order, so a value written by a later step replaces one
            // written earlier.
            SetupTuneParameters();
            SetupWavelengthParameters();
            SetupReadTypeParameters();
            return protocolSettings;
        }

        protected void SetupWavelengthParameters()
        {
            //check source for null, only check required settings.
            var moreSettings = InternalReadTypeSettingsConverter.ExtractSettings<IMoreSettings>(Settings);
            // Either extraction may yield null; each case below checks the one it needs and leaves
            // the parameter unchanged when that one is missing.
            var pmtSettings = InternalReadTypeSettingsConverter.ExtractSettings<IPMTSettings>(Settings);
            foreach (MethodParameter para in DetectMethod.Parameters)
            {
                // Names are matched exactly, and parameters with other names are left as they are.
                // Inside this switch, continue moves to the next parameter just as break does.
                switch (para.Name)
                {
                    case "IntegrationTime1":
                    case "IntegrationTime":
                        if (pmtSettings == null)
                            continue;
                        // Stored times are divided by 1000 and formatted with the current culture,
                        // so 400 becomes "0.4", or "0,4" under a culture that uses a comma
                        // separator.
                        para.Value = (pmtSettings.IntegrationTime/1000d).ToString(CultureInfo.CurrentCulture);
                        break;
                    case "LedTime":
                        if (pmtSettings == null)
                            continue;
                        para.Value = (pmtSettings.ExcitationTime/1000d).ToString(CultureInfo.CurrentCulture);
                        break;
                    case "FlyMode":
                        if (pmtSettings == null)
                            continue;
                        para.Value = pmtSettings.OnTheFlyDetection;
                        break;
                    case "FlyModeOptimized":
                        // The optimized mode is written only when on-the-fly detection is on.
                        if (pmtSettings == null || !pmtSettings.OnTheFlyDetection)
                            continue;
                        para.Value = pmtSettings.OnTheFlyDetectionMode;
                        break;
                    case "Attenuation":
                        // moreSettings is null-checked before this access, like the PMT
                        // settings.
                        if (moreSettings == null)
                            continue;
                        para.Value = moreSettings.Attenuation;
                        break;
                    case "IntegrationTime2":
                        if (pmtSettings == null)
                            continue;
                        // These values go through VerifyAndAssign rather than direct assignment;
                        // the delays and the second integration time are also divided by 1000 but
                        // stay numeric.
                        ProtocolUtility.VerifyAndAssign(para, pmtSettings.IntegrationTimeSecond/1000d);
                        break;
                    case "Deley2MeasTime1":
                    case "Deley2MeasTime":
                        if (pmtSettings == null)
                            continue;
                        ProtocolUtility.VerifyAndAssign(para, pmtSettings.MeasurementDelay/1000d);
                        break;
                    case "Deley2MeasTime2":
                        if (pmtSettings == null)
                            continue;
                        ProtocolUtility.VerifyAndAssign(para, pmtSettings.MeasurementDelaySecond/1000d);
                        break;
                    case "NrOfPulses":
                        if (pmtSettings == null)
                            continue;
                        ProtocolUtility.VerifyAndAssign(para, pmtSettings.NrOfPulses);
                        break;
                    case "Normalization":
                        if (moreSettings == null)
                            continue;
                        para.Value = moreSettings.Normalization;
                        break;
                    case "CrosstalkSuppr":
                        if (moreSettings == null)
                            continue;
                        // The crosstalk parameter takes the interlaced-reading setting.
                        para.Value = moreSettings.InterlacedReading;
                        break;
                }
            }
            // Visibility is updated after all values are set, and the update is skipped when no
            // PMT settings were found.
            pmtSettings?.UpdateVisibility(DetectMethod);
        }
    }
}
