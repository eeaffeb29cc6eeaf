/*
 * Pairs a group type name with the groups of that type, writing the name and then the group list
 * as unnamed entries that Deserialize reads back in the same order; each group is handled by
 * SerializableGroupData.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
    [XmlType(@"SerializableGroupType")]
    public class SerializableGroupTypeData : SerializableObject
    {
        private readonly Collection<SerializableGroupData> mSerializedGroups;

        public SerializableGroupTypeData()
        {
            mSerializedGroups = new Collection<SerializableGroupData>();
        }

        public string TypeName { get; set; }


        public Collection<SerializableGroupData> SerializedGroups
        {
            get { return mSerializedGroups; }
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(TypeName, string.Empty);
            sectionWriter.WriteList(SerializedGroups, string.Empty);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            TypeName = sectionReader.GetFirst().ReadItem<string>();
            // Read groups go into the collection created by the constructor, which the read-only
            // property exposes.
            sectionReader.GetNext().ReadList(SerializedGroups);
            return true;
        }
    }
}
