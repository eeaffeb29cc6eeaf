/*
 * Marks a read as a single spectrum rather than a time series. It always reports one time sample,
 * adds no values of its own and summarizes itself as a titled suite with no parameters.
 */
using System;
using GALRARIX.Utilities;
using GALRARIX.CommonComponents.ReaderWriter;
// using ReaderWriter; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class MaxlineSpectrumSettings : TimeBasedSettings
    {
        public MaxlineSpectrumSettings()
            : base() { }
        public MaxlineSpectrumSettings(TimeBasedSettings originalObject)
            : base(originalObject) { }
        public override int NumberOfTimeSamples
        {
            get { return 1; }
        }

        /// <summary>
        /// Expects the whole reader settings object rather than another time-based settings object.
        /// It accepts that object only when its TimeBasedSettings is this class or derives from it;
        /// a null TimeBasedSettings counts as incompatible.
        /// </summary>
        public override bool IsCompatibleWith(Object inSettings)
        {
            ReaderSettings newSettings = inSettings as ReaderSettings;
            if (newSettings == null) return false;
            if (newSettings.TimeBasedSettings != null)
            {
                var spectrumSettings = newSettings.TimeBasedSettings as MaxlineSpectrumSettings;
                return (spectrumSettings != null);
            }
            return false;
        }
        public override void CopyFrom(object inSettings)
        {
            var newSettings = inSettings as ISMPReaderSettings;
            if (newSettings == null) return;
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                return new ParameterSuite(Resources.ReadTypeTitle){
                    DisplayName = Resources.Spectrum
                };
            }
        }

        /// <summary>
        /// Adds nothing to the base output, so Deserialize must stay a plain pass-through to keep
        /// the two in step.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
    }
}
