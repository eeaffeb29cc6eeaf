/*
 * Exposes the paradigm options for attenuation, normalization and interlaced reading through the
 * IMoreSettingsWrapper interface, forwarding each value to and from a wrapped ParadigmMoreSettings
 * object. The wrapped object and the detect method are taken from the pane view model's settings
 * once, when the wrapper is created.
 */
using SoftMaxPro.ParadigmPlugIn.Settings;

namespace LmbAcquisitionPlanManager
{
    class LmbMoreSettingsWrapper : IMoreSettingsWrapper
    {
        private readonly ParadigmMoreSettings mWrappedSettings;
        readonly Apex.Extensibility.Interfaces.IDetectMethod mDetectMethod;

        /// <summary>
        /// MoreSettings is cast with as, so a settings object of another type leaves the wrapped
        /// reference null.
        /// </summary>
        internal static IMoreSettingsWrapper Generate(ISettingsPaneViewModelWrapper pvmWrapper)
        {
            return new LmbMoreSettingsWrapper(
                pvmWrapper.Settings.MoreSettings as ParadigmMoreSettings,
                pvmWrapper.Settings.DetectMethod);
        }
        private LmbMoreSettingsWrapper(
            ParadigmMoreSettings moreSettings,
            Apex.Extensibility.Interfaces.IDetectMethod detectMethod)
        {
            mWrappedSettings = moreSettings;
            mDetectMethod = detectMethod;
        }

        /// <summary>
        /// Setters write straight through, so changes land in the pane's settings object at once.
        /// </summary>
        public bool Attenuation
        {
            get { return mWrappedSettings.Attenuation; }
            set { mWrappedSettings.Attenuation = value; }
        }

        public bool AttenuationSupported
        {
            get { return mWrappedSettings.AttenuationIsSupported; }
        }

        public bool Normalization
        {
            get { return mWrappedSettings.Normalization; }
            set { mWrappedSettings.Normalization = value; }
        }

        public bool NormalizationSupported
        {
            get { return mWrappedSettings.NormalizationIsSupported; }
        }

        public bool InterlacedReading
        {
            get { return mWrappedSettings.InterlacedReading; }
            set { mWrappedSettings.InterlacedReading = value; }
        }

        /// <summary>
        /// Interlaced reading is reported as unsupported for scan detect methods, even when the
        /// wrapped settings support it.
        /// </summary>
        public bool InterlacedReadingSupported
        {
            get { return mWrappedSettings.InterlacedReadingIsSupported && !mDetectMethod.IsScan; }
        }
    }
}
