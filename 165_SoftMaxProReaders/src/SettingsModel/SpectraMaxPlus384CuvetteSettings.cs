using GALRARIX.CommonComponents.ReaderWriter;
// using GALRARIX.ParameterConstraintManager; (nothing of it is used, and no part holds such a namespace)
// using GALRARIX.PlateUtilities; (nothing of it is used, and no part holds such a namespace)
using GALRARIX.Utilities;
// using SoftMaxPro.Plate.PlateUtility; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.PlateSupport; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.Readers.Dispenser; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.Readers.PlateSupport; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.Readers.Properties;
// using SoftMaxPro.Readers.Reader; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.Readers.ReaderCommandResponse; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.Readers.ReaderConstraints; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.Readers.ReaderWriter; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.Readers.SharedReaderModels; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.ReaderWriter; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.Util; (nothing of it is used, and no part holds such a namespace)
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
// using SMPPlateMap = SoftMaxPro.PlateSupport.PlateMap; (the alias is not used, and no part holds such a type)

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Cuvette variant of the Plus384 settings; only SettingsType and the parameter layout differ
    /// from plate settings.
    /// </summary>
    public class SpectraMaxPlus384CuvetteSettings : SpectraMaxPlus384Settings
    {
        public SpectraMaxPlus384CuvetteSettings() { }

        public SpectraMaxPlus384CuvetteSettings(SpectraMaxPlus384CuvetteSettings originalObject)
            : base(originalObject) { }

        public override ReaderInterface.SettingsType SettingsType { get { return ReaderInterface.SettingsType.Cuvette; } }

        public override Collection<ReaderInterface.ReadMode> GetSupportedReadModes()
        {
            return new Collection<ReaderInterface.ReadMode>() 
            {
                ReaderInterface.ReadMode.Absorbance
            };
        }

        public override Collection<ReaderInterface.ReadType> GetSupportedReadTypes()
        {
            return CommonCuvetteSettingsGenerator.GetSupportedReadTypes();
        }

        public override ParameterSuite GetSettingsParameters()
        {
            var displayParameters = new ParameterSuite(SoftMaxPro.ReadersCommon.Properties.Resources.ReadSettingsID);
            // The exact-type check excludes subclasses, so only a plain MaxlineKineticSettings
            // gets this back reference.
            if (TimeBasedSettings.GetType() == typeof(MaxlineKineticSettings))
            {
                (TimeBasedSettings as MaxlineKineticSettings).KineticReaderSettings = this;
            }
            // Wavelength parameters are added into the time-based suite, so both appear under one
            // category in the summary.
            var timeBasedParameter = TimeBasedSettings.ParameterSummary as ParameterSuite;
            foreach (IParameterBase parameter in (WavelengthSettings.ParameterSummary as ParameterSuite).Parameters)
            {
                timeBasedParameter.AddParameter(parameter);
            }
            displayParameters.AddParameter(timeBasedParameter);
            var speedReadSetting = SpeedReadSettings.ParameterSummary as ValueParameter;
            // The More Settings category is added only when the speed read summary is a
            // ValueParameter.
            if (speedReadSetting != null)
            {
                var moreSettingsCategory = new ParameterSuite(SoftMaxPro.ReadersCommon.Properties.Resources.MoreSettingsID);
                moreSettingsCategory.DisplayName = SoftMaxPro.ReadersCommon.Properties.Resources.MoreSettingsDisplay;
                moreSettingsCategory.AddParameter(speedReadSetting);
                displayParameters.AddParameter(moreSettingsCategory);
            }
            return displayParameters;
        }

        public override void Serialize(GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        public override bool Deserialize(GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
    }
}
