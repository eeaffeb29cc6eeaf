/*
 * Turns the M2 plate settings into cuvette settings. SettingsType reports Cuvette, and the
 * supported read modes, read types and parameter suite all come from the shared
 * CommonCuvetteSettingsGenerator. The mode-and-type pairs are listed locally: absorbance and
 * fluorescence, each with endpoint, kinetic and spectrum. Serialization only forwards to the M2
 * base, so a cuvette object stores exactly what the base stores.
 */
using System.Collections.ObjectModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class SpectraMaxM2CuvetteSettings : SpectraMaxM2Settings
    {
        #region Constructors

        public SpectraMaxM2CuvetteSettings()
        {
        }

        public SpectraMaxM2CuvetteSettings(SpectraMaxM2CuvetteSettings originalObject)
            : base(originalObject)
        {
        }

        public override SettingsType SettingsType
        {
            // SpectraMaxM2Model hands out this class for any non-plate settings request and for
            // 5.x data marked as a cuvette read.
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
            // Six pairs, with no well scan and no luminescence or time-resolved entries.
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
            // The suite is built by the generator from this instance rather than by the M2 base.
            return CommonCuvetteSettingsGenerator.GetSettingsParameters(this);
        }
        #region Serialization

        public override void Serialize(GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter)
        {
            // Adds nothing, so the section written is the M2 base's.
            base.Serialize(sectionWriter);
        }

        public override bool Deserialize(GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader)
        {
            // The result is the base's result, unchanged.
            bool success = base.Deserialize(sectionReader);
            return success;
        }
        #endregion
    }
}
