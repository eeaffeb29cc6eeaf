using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.ParameterConstraintManager;
using GALRARIX.PlateUtilities;
using GALRARIX.Utilities;
using SoftMaxPro.Plate.PlateUtility;
using SoftMaxPro.PlateSupport;
using SoftMaxPro.Readers.Dispenser;
using SoftMaxPro.Readers.PlateSupport;
using SoftMaxPro.Readers.Properties;
using SoftMaxPro.Readers.Reader;
using SoftMaxPro.Readers.ReaderCommandResponse;
using SoftMaxPro.Readers.ReaderConstraints;
using SoftMaxPro.Readers.ReaderWriter;
using SoftMaxPro.Readers.SharedReaderModels;
using SoftMaxPro.ReaderWriter;
using SoftMaxPro.Util;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using SMPPlateMap = SoftMaxPro.PlateSupport.PlateMap;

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
