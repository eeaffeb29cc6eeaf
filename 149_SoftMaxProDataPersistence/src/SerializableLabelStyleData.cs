/*
 * Stores a label's inclination flag and angle, text alignment and name, as XML attributes and as
 * four unnamed entries for the section writer.
 */
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;
using System.Drawing;

namespace SoftMaxPro.DataPersistence
{
    [XmlType("SerializableLabelStyle")]
    public class SerializableLabelStyleData : SerializableObject
    {
        [XmlAttribute]
        public bool IsInclinationAngleEnabled { get; set; }

        [XmlAttribute]
        public int InclinationAngle { get; set; }

        /// <summary>
        /// StringAlignment is the System.Drawing enum, so the stored value is one of that enum's
        /// members.
        /// </summary>
        [XmlAttribute]
        public StringAlignment TextAlign { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(IsInclinationAngleEnabled, string.Empty);
            sectionWriter.WriteItem(InclinationAngle, string.Empty);
            sectionWriter.WriteItem(TextAlign, string.Empty);
            sectionWriter.WriteItem(Name, string.Empty);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Values are matched by position only, so reads must follow the exact order of the
            // four WriteItem calls.
            IsInclinationAngleEnabled = sectionReader.GetFirst().ReadItem<bool>();
            InclinationAngle = sectionReader.GetNext().ReadItem<int>();
            TextAlign = sectionReader.GetNext().ReadItem<StringAlignment>();
            Name = sectionReader.GetNext().ReadItem<string>();
            return true;
        }
    }
}
