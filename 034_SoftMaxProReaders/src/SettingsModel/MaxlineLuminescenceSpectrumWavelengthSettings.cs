/*
 * Describes a luminescence spectrum scan by start, stop and step wavelengths. It takes storage,
 * copying and serialization from the absorbance spectrum settings, but checks and reports against
 * luminescence limits. The minimum and maximum properties read and write the luminescence fields
 * of SupportedWavelengthRanges, which IsCompatibleWith then uses as bounds.
 */
using GALRARIX.Utilities;
using System.Globalization;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class MaxlineLuminescenceSpectrumWavelengthSettings : MaxlineAbsorbanceSpectrumWavelengthSettings
    {
        public MaxlineLuminescenceSpectrumWavelengthSettings():base(){}
        public MaxlineLuminescenceSpectrumWavelengthSettings(MaxlineLuminescenceSpectrumWavelengthSettings originalObject)
            : base(originalObject) { }
        public MaxlineLuminescenceSpectrumWavelengthSettings(double start, double stop, double step):base(start, stop, step){}

        /// <summary>
        /// The setter writes into SupportedWavelengthRanges, which moves the bound that
        /// IsCompatibleWith on this instance checks.
        /// </summary>
        public override int MinimumWavelength
        {
            get { return SupportedWavelengthRanges.LuminescenceMinimum; }
            set { SupportedWavelengthRanges.LuminescenceMinimum = value; }
        }
        
        public override int MaximumWavelength
        {
            get { return SupportedWavelengthRanges.LuminescenceMaximum; }
            set { SupportedWavelengthRanges.LuminescenceMaximum = value; }
        }

        public override bool IsCompatibleWith(object inSettings)
        {
            MaxlineLuminescenceSpectrumWavelengthSettings newSetting = inSettings as MaxlineLuminescenceSpectrumWavelengthSettings;
            if (newSetting == null) return false;
            double start = newSetting.StartWavelength;
            double stop = newSetting.StopWavelength;
            // Uses this instance's limits, not the other object's, and ignores Step. With limits
            // 300 to 700, a stop of 750 fails, and so does start 500 with stop 450.
            if((start < SupportedWavelengthRanges.LuminescenceMinimum) || (start > stop) || (stop > SupportedWavelengthRanges.LuminescenceMaximum)) return false;
            return true;
        }

        public override void CopyFrom(object inSettings)
        {
            if (!(inSettings is MaxlineLuminescenceSpectrumWavelengthSettings)) return;
            base.CopyFrom(inSettings);
        }

        public override System.Type GetUIClassType()
        {
            // For an object of exactly this class, BaseType is the absorbance settings class, so
            // the absorbance UI name is looked up. Type.GetType gives null if no such type is
            // found.
            return System.Type.GetType("SoftMaxPro.Readers.SettingsUI." + GetType().BaseType.Name + "UI");
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                var parentParameters = new ParameterSuite(Resources.ReadModeTitle);
                parentParameters.DisplayName = ReadMode.Luminescence.ToString();
                var emissionText = Resources.EmStart;
                // Replaces the base summary rather than extending it: the start carries the
                // emission start label, then the shared helper adds stop and step.
                parentParameters.AddParameter(new ValueParameter(null, emissionText, emissionText, StartWavelength.ToString(CultureInfo.CurrentCulture), ""));
                AddStopAndStepValueParameters(parentParameters);
                return parentParameters;
            }
        }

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
