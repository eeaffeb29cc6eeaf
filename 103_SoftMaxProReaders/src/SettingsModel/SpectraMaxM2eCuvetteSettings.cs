/*
 * Turns the M2e plate settings into cuvette settings. SettingsType reports Cuvette, and the read
 * modes, read types and parameter suite come from CommonCuvetteSettingsGenerator. The locally
 * listed pairs are absorbance and fluorescence, each with endpoint, kinetic and spectrum. Both
 * serialization methods forward to the M2e base without adding fields.
 */
using System.Collections.ObjectModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class SpectraMaxM2eCuvetteSettings : SpectraMaxM2eSettings
    {
        #region Constructors

        public SpectraMaxM2eCuvetteSettings()
        {
        }

        public SpectraMaxM2eCuvetteSettings(SpectraMaxM2eCuvetteSettings originalObject)
            : base(originalObject)
        {
        }

        public override SettingsType SettingsType
        {
            // SpectraMaxM2eModel returns this class for any non-plate request and for 5.x data
            // that is marked as a cuvette read.
            get { return SettingsType.Cuvette; }
        }
        #endregion

        #region Properties

        public override Collection<ReadMode> GetSupportedReadModes()
        {
            return CommonCuvetteSettingsGenerator.GetSupportedReadModes();
        }

        public override Collection<ReadType> GetSupportedReadTypes()
        {
            return CommonCuvetteSettingsGenerator.GetSupportedReadTypes();
        }

        public override Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            // Six pairs, the same set as the M2 cuvette class: no well scan, luminescence or
            // time-resolved entries.
            Collection<ReadModeAndType> supportedModeTypeCombinations = new Collection<ReadModeAndType>
                               {
                                   new ReadModeAndType(ReadMode.Absorbance, ReadType.Endpoint),
                                   new ReadModeAndType(ReadMode.Absorbance, ReadType.Kinetic),
                                   new ReadModeAndType(ReadMode.Absorbance, ReadType.Spectrum),

                                   new ReadModeAndType(ReadMode.Fluorescence, ReadType.Endpoint),
                                   new ReadModeAndType(ReadMode.Fluorescence, ReadType.Kinetic),
                                   new ReadModeAndType(ReadMode.Fluorescence, ReadType.Spectrum)
                               };
            return supportedModeTypeCombinations;
        }
        #endregion

        public override GALRARIX.Utilities.ParameterSuite GetSettingsParameters()
        {
            // The generator builds the suite from this instance, just as the M2 cuvette class
            // does.
            return CommonCuvetteSettingsGenerator.GetSettingsParameters(this);
        }
        #region Serialization

        public override void Serialize(GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter)
        {
            // Adds nothing, so the written section is the M2e base's.
            base.Serialize(sectionWriter);
        }

        public override bool Deserialize(GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader)
        {
            // The base result is returned as is.
            bool success = base.Deserialize(sectionReader);
            return success;
        }
        #endregion
    }
}
