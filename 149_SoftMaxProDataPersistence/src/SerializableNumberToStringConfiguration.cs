/*
 * Holds a number format: its name, whether to use significant figures, and the counts of
 * significant figures and decimal places. Deserialize finds each entry by the name Serialize gave
 * it, so the read order does not depend on the write order.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.DataPersistence
{
    public class SerializableNumberToStringConfiguration : ISerializableObject
    {
        /// <summary>
        /// Fixed at 1, since this class implements the interface directly instead of taking the
        /// assembly-based version from SerializableObject.
        /// </summary>
        private const int CurrentVersion = 1;

        public void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(FormatName, @"FormatName");
            sectionWriter.WriteItem(UseSignificantFigures, @"UseSignificantFigures");
            sectionWriter.WriteItem(SignificantFigures, @"SignificantFigures");
            sectionWriter.WriteItem(DecimalPlaces, @"DecimalPlaces");
        }

        public bool Deserialize(ISectionReader sectionReader)
        {
            // The index output of each lookup is not used; every search starts at position 0.
            long index;
            FormatName = sectionReader.GetElement(@"FormatName", 0, out index).ReadItem<string>();
            UseSignificantFigures = sectionReader.GetElement(@"UseSignificantFigures", 0, out index).ReadItem<bool>();
            SignificantFigures = sectionReader.GetElement(@"SignificantFigures", 0, out index).ReadItem<byte>();
            DecimalPlaces = sectionReader.GetElement(@"DecimalPlaces", 0, out index).ReadItem<byte>();
            return true;
        }

        public int Version
        {
            get { return CurrentVersion; }
        }

        public string FormatName
        {
            get;
            set;
        }

        public bool UseSignificantFigures
        {
            get;
            set;
        }

        public byte SignificantFigures
        {
            get;
            set;
        }

        public byte DecimalPlaces
        {
            get;
            set;
        }
    }
}
