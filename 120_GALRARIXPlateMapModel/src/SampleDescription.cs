/*
 * Pairs a name and a unit that describe samples, both defaulting to empty strings, and provides a
 * copy method.
 */
namespace GALRARIX.PlateMapModel
{
    public class SampleDescription
    {
        public SampleDescription()
        {
            Name = string.Empty;
            Unit = string.Empty;
        }

        public string Name { get; set; }
        public string Unit { get; set; }

        /// <summary>
        /// Null or empty values are not copied, so the clone keeps its empty defaults; a Name set
        /// to null clones as an empty string. String.Clone returns the same string instance, so
        /// non-empty values are shared with the original.
        /// </summary>
        public object Clone()
        {
            var cloneSampleDescription = new SampleDescription();
            if (!string.IsNullOrEmpty(Name))
            {
                cloneSampleDescription.Name = Name.Clone() as string;
            }
            if (!string.IsNullOrEmpty(Unit))
            {
                cloneSampleDescription.Unit = Unit.Clone() as string;
            }
            return cloneSampleDescription;
        }

        /// <summary>
        /// Returns null if Name has been set to null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
