/*
 * Sets M2 defaults for the kinetic cuvette interval model's timing and flash-count properties when
 * an instance is created. Serialize and Deserialize only forward to the base, so this class adds
 * no stored fields of its own.
 */
using GALRARIX.CommonComponents.ReaderWriter;
namespace SoftMaxPro.Readers.SettingsModel
{
    public class SpectraMaxM2KineticCuvetteIntervalSettings : KineticCuvetteIntervalModel
    {
        public SpectraMaxM2KineticCuvetteIntervalSettings()
        {
            TimeToMoveMonochromatorGrating = 5;
            MinimumTimeToMoveMonochromatorGrating = 400;
            TimeToAcquireCuvetteData = 1200;
            TimeToMoveFilter = 1000;
            NumberOfFlashesNormal = 10;
        }

        #region Serialization

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            bool success = base.Deserialize(sectionReader);
            return success;
        }
        #endregion
    }
}
