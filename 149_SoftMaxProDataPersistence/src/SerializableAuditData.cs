using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;

///<summary>
/// This class is being used for storing Serializable AuditData
/// </summary>

namespace SoftMaxPro.DataPersistence
{
    public class SerializableAuditData : SerializableObject
    {
        private Collection<SerializableAudit> mAuditData = new Collection<SerializableAudit>();
        private string mlegacyAuditData = string.Empty;

        #region Property Definitions

        [XmlElement]
        public Collection<SerializableAudit> SerializableAudit
        {
            get
            {
                return mAuditData;
            }
            set
            {
                mAuditData = value;
            }
        }
        /// <summary>
        /// Get or set to public property
        /// </summary>
        [XmlAttribute]
        public bool IsAuditTrailPrintLocked
        {
            get;
            set;
        }
        #endregion
        /// <summary>
        /// Audit entries are read first; any failure reading them is swallowed so the print-lock
        /// flag after them is still read.
        /// </summary>
        public override bool Deserialize(GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader)
        {
            try
            {
                SerializableObjectUtilities.ReadList<SerializableAudit>(sectionReader.GetFirst(), this.SerializableAudit);
            }
            catch
            { 
            }
            IsAuditTrailPrintLocked = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            return true;
        }

        /// <summary>
        /// Writes a one-item list marker named "NoGxPDataSerialzed" in place of the audit entries,
        /// so the entries themselves are never written by this method.
        /// </summary>
        public override void Serialize(GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter)
        {
            // This list takes the first position, which Deserialize reads as the audit list; keep
            // it first so the flag stays second.
            SerializableObjectUtilities.WriteList<bool>(sectionWriter, new List<bool>() { true }, "NoGxPDataSerialzed");
            SerializableObjectUtilities.WriteItem(sectionWriter, IsAuditTrailPrintLocked, string.Empty);
        }

        // Some legacy APP files had an XML blob for audit data. We read it in case
        // we need to save a backwards compatible APP file.
        public string LegacyAuditData
        {
            get { return mlegacyAuditData; } set { mlegacyAuditData = value; }
        }
    }
}
