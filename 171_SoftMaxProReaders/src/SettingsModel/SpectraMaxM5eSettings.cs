/*
 * A reader variant identical to SpectraMaxM5Settings. Its constructors and serialization only
 * delegate, so supported modes, wavelength ranges, kinetic intervals and sensitivity rules are all
 * inherited unchanged.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class SpectraMaxM5eSettings : SpectraMaxM5Settings
    {
        public SpectraMaxM5eSettings()
        {
        }

        public SpectraMaxM5eSettings(SpectraMaxM5eSettings originalObject)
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
