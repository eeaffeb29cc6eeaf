/*
 * Holds an optional save-after-read flag and a collection of auto-save locations, written as a
 * named flag followed by a named list. Deserialize reads anything only when the first element
 * carries the flag's name; otherwise both properties are left as they are.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace SoftMaxPro.DataPersistence
{
    [System.Xml.Serialization.XmlType("AutoSaveSettings")]
    public class SerializableAutoSaveSettingsData : SerializableObject
    {
        [XmlElement]
        public Collection<SerializableAutoSaveLocationData> AutoSaveLocations
        {
            get;
            set;
        }

        [XmlAttribute]
        public bool? IsSaveDataAfterRead
        {
            get;
            set;
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, IsSaveDataAfterRead, "IsSaveDataAfterRead");
            SerializableObjectUtilities.WriteList(sectionWriter, AutoSaveLocations, "AutoSaveLocations");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The null check stops an empty section from failing on the Name lookup.
            if (sectionReader.GetFirst() != null && sectionReader.GetFirst().Name.Equals("IsSaveDataAfterRead"))
            {
                // Read as a plain bool, so after a successful read the nullable property always
                // holds a value.
                this.IsSaveDataAfterRead = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetFirst());
                // Makes sure ReadList has a collection to fill; an existing collection is reused,
                // not replaced.
                this.AutoSaveLocations = (this.AutoSaveLocations == null) ?
                                            new Collection<SerializableAutoSaveLocationData>() : this.AutoSaveLocations;
                SerializableObjectUtilities.ReadList(sectionReader.GetNext(), AutoSaveLocations);
            }
            return true;
        }
    }
}
