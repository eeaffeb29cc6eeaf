/*
 * Cuvette variant of the ABS Plus settings: it reports SettingsType.Cuvette and otherwise keeps
 * the base behaviour, including serialization, which passes straight through to the parent.
 */
namespace SoftMaxPro.Readers.SettingsModel
{
    using GALRARIX.CommonComponents.ReaderWriter;

    using SoftMaxPro.ReaderInterface;

    public class SpectraMaxAbsPlusCuvetteSettings : SpectraMaxAbsPlusSettings
    {
        public SpectraMaxAbsPlusCuvetteSettings()
        {
        }

        /// <summary>
        /// The base copy constructor does all the copying, as this class adds no fields.
        /// </summary>
        public SpectraMaxAbsPlusCuvetteSettings(SpectraMaxAbsPlusCuvetteSettings originalObject)
            : base(originalObject)
        {
        }

        public override SettingsType SettingsType => SettingsType.Cuvette;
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
