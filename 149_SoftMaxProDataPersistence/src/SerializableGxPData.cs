/*
 * Bundles statement data and audit data into one object, writing and reading them as two entries
 * in a fixed order.
 */
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.DataPersistence
{
    [XmlType("GxPData")]
    public class SerializableGxPData : SerializableObject
    {
        /// <summary>
        /// Both fields start as empty instances, so a new object hands out non-null sections before
        /// anything is set or read.
        /// </summary>
        private SerializableStatementsData mSerializableStatementsData = new SerializableStatementsData();
        private SerializableAuditData mSerializableAuditData = new SerializableAuditData();

        [XmlElement]
        public SerializableStatementsData StatementSection
        {
            get { return mSerializableStatementsData; }
            set { mSerializableStatementsData = value; }
        }
       
        [XmlElement]
        public SerializableAuditData AuditData
        {
            get { return mSerializableAuditData; }
            set { mSerializableAuditData = value; }
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(StatementSection, "StatementSection");
            sectionWriter.WriteItem(AuditData, "AuditData");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Deserialize replaces the initial instances with whatever the reader returns, matched
            // by position rather than by the names written.
            StatementSection = sectionReader.GetFirst().ReadItem<SerializableStatementsData>();
            AuditData = sectionReader.GetNext().ReadItem<SerializableAuditData>();
            return true;
        }
    }
}
