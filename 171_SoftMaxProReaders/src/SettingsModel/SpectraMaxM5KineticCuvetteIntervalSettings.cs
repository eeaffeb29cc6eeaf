using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// SpectraMax M5 kinetic cuvette interval measurement model
    /// </summary>
    public class SpectraMaxM5KineticCuvetteIntervalSettings: 
        KineticCuvetteIntervalModel
    {
        /// <summary>
        /// These are the M5 timing constants for cuvette kinetics. They match
        /// SpectraMaxM5KineticCuvetteIntervalModel, so a change to one should be made to both.
        /// </summary>
        public SpectraMaxM5KineticCuvetteIntervalSettings():
            base()
        {
            TimeToMoveMonochromatorGrating = 5L;
            MinimumTimeToMoveMonochromatorGrating = 400L;
            TimeToAcquireCuvetteData = 500L;
            TimeToMoveFilter = 1000L;
            NumberOfFlashesNormal = 10L;
        }
        #region ISerializable Members

        /// <summary>
        /// Serialize the current object to the given writer
        /// </summary>
        /// <param name="sectionWriter">The writer to use for serialization</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Call the base class Serialize()
            base.Serialize(sectionWriter);
        }


        /// <summary>
        /// Deserialize from the given reader and update the current object
        /// </summary>
        /// <param name="sectionReader">The reader to use for deserialization</param>
        /// <returns>True if deserialization is successful.</returns>
        /// <remarks>The derived class can also customize deserialization version. For example, the older version may not be able to 
        /// recognize new items in it. As a result, the derived class can employ a different algorithm for deserializing the older version
        /// or skip those newly added items (i.e. do not DE-serialize these items to the current object).</remarks>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
        #endregion
    }
}
