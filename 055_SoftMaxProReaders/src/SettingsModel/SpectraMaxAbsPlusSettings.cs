/*
 * Plate settings for the ABS Plus; the class adds no state of its own to
 * SpectraMaxPlus384Settings, so copying, Serialize and Deserialize all delegate to the base.
 */
namespace SoftMaxPro.Readers.SettingsModel
{
    using GALRARIX.CommonComponents.ReaderWriter;

    public class SpectraMaxAbsPlusSettings : SpectraMaxPlus384Settings
    {
        public SpectraMaxAbsPlusSettings()
        {
        }

        public SpectraMaxAbsPlusSettings(SpectraMaxAbsPlusSettings originalObject)
            : base(originalObject)
        {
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
