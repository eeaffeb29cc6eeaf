using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Minimum Interval Setting for Plate Kinetic
    /// </summary>
    public class SpectraMaxM2KineticPlateIntervalSettings : KineticPlateIntervalModel
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public SpectraMaxM2KineticPlateIntervalSettings() : base()
        {
            //These are settings the reader needs to know so it can take actual minimum kinetic intervals. These are actual reader hardware settings and are universal across all kinetic models going down.
            TimeToMoveMonochromatorGrating = 5;
            // The minimum grating move time is set far above the per-step value of 5, so short
            // grating moves are still budgeted at least 400.
            MinimumTimeToMoveMonochromatorGrating = 400;
            // Moving a filter is budgeted 1000, more than any grating move, so reads that switch
            // filters get longer minimum intervals.
            TimeToMoveFilter = 1000;
            // Each read point uses ten flashes, which adds to the time every point takes.
            NumberOfFlashesNormal = 10; 
        }

        /// <summary>
        /// Serializes the current object into the passed section writer.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        /// <summary>
        /// Deserializes an object from the passed section reader.
        /// </summary>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
    }
}
