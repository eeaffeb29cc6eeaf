/*
 * Holds one audit entry as five strings (user id, user name, date-time text, note and user name
 * label), exposed as XML attributes and written to a section in a fixed order. Deserialize first
 * looks up the label by name, because a section may lack it. It then reads the other four items by
 * position, so their read order must match the write order in Serialize.
 */
using System;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.CommonComponents.ReaderWriter;

///<summary>
    /// This class is being used for storing Serializable Audit
    /// </summary>
namespace SoftMaxPro.DataPersistence
{
    [System.Xml.Serialization.XmlType("SerializableAudit")]
    public class SerializableAudit: SerializableObject, ISoftMaxProAudit
    {
        [System.Xml.Serialization.XmlAttribute]
        public string UserId
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute]
        public string UserName
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute]
        public string DateTime
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Note
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute]
        public string UserNameLabel
        {
            get;
            set;
        }

        public override bool Deserialize(GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader)
        {
            bool isUserNameLabelAvailable = false;
            long lPos;
            // Only a string-typed element named UserNameLabel counts; otherwise the label keeps
            // its current value.
            IElement element = sectionReader.GetElement("UserNameLabel", 0L, out lPos);
            if (element != null && element.Type == DataTypes.TypeString)
            {
                this.UserNameLabel = SerializableObjectUtilities.ReadItem<string>(element);
                isUserNameLabelAvailable = true;
            }
            // Positional reads start at the first item and follow the write order: UserId,
            // UserName, DateTime, Note.
            UserId = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetFirst());
            UserName = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            DateTime = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            Note = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());

            if (isUserNameLabelAvailable)
            {
                // When the label was found, this steps the cursor past it, the fifth item, so
                // reading ends after everything Serialize wrote.
                sectionReader.GetNext();
            }
            return true;
        }

        public override void Serialize(GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter,UserId, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, UserName, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, DateTime, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, Note, string.Empty);
            // The label is the only item written under a name, which is what lets Deserialize find
            // it with GetElement; the other four carry an empty name and are read by position.
            SerializableObjectUtilities.WriteItem(sectionWriter, UserNameLabel, "UserNameLabel");
        }
    }
}
