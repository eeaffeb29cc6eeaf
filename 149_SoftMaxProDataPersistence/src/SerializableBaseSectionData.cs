/*
 * Base for serializable document sections. It carries a name, selection, expand, print and lock
 * flags, a snapshot image, a known width and height, and an ID. Serialize writes all nine items
 * under names, and Deserialize branches on the section version. For newer sections it reads by
 * position, with an optional lock flag and an ID gated by a second version check. For older
 * sections it reads the first seven items, discards the stored sizes and sets both to NaN.
 * ExperimentName is excluded from XML and never written to the section.
 */
using System;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.CommonComponents.PlateUtility;

///<summary>
/// This class is the base class for the serializable section data
/// </summary>

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// XmlInclude lets XmlSerializer handle these types wherever this base type is declared.
    /// </summary>
    [System.Xml.Serialization.XmlInclude(typeof(RowColumn))]
    [System.Xml.Serialization.XmlInclude(typeof(SerializablePlateSectionData))]
    [System.Xml.Serialization.XmlInclude(typeof(SerializableNoteSectionData))]
    [System.Xml.Serialization.XmlInclude(typeof(SerializableCuvetteSetSectionData))]
    public class SerializableBaseSectionData : SerializableObject, IExperimentProperty
    {
        /// <summary>
        /// Gets or sets the ExperimentName
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string ExperimentName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the IsSelected
        /// </summary>
        [XmlAttribute]
        public bool IsSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the IsExpanded
        /// </summary>
        [XmlAttribute]
        public bool IsExpanded
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the IsSelectedSectionToBePrinted
        /// </summary>
        [XmlAttribute]
        public bool IsSelectedSectionToBePrinted
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the SnapshotImage
        /// </summary>
        public byte[] SnapshotImage
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the KnownWidth
        /// </summary>
        [XmlAttribute]
        public double KnownWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the KnownHeight
        /// </summary>
        [XmlAttribute]
        public double KnownHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the IsSectionLocked
        /// </summary>
        [XmlAttribute]
        public bool IsSectionLocked
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ID
        /// </summary>
        [XmlAttribute]
        public string ID
        {
            get;
            set;
        }

        /// <summary>
        /// Deserialize reads these by position, so the order here is part of the stored format.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, this.Name, "Name");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsSelected, "IsSelected");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsExpanded, "IsExpanded");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsSelectedSectionToBePrinted, "IsSelectedSectionToBePrinted");
            // The image is written as a list of bytes and read back with ReadList.
            SerializableObjectUtilities.WriteList(sectionWriter, this.SnapshotImage, "SnapshotImage");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.KnownWidth, "KnownWidth");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.KnownHeight, "KnownHeight");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsSectionLocked, "IsSectionLocked");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.ID, "ID");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            int sectionVersion = sectionReader.GetSectionObject().Version;
            // Version 60002 or lower takes the older layout; for example, 60002 reads the older
            // seven-item form and 60003 reads the newer one.
            if (sectionVersion > 60002)
            {
                bool isSectionWrittenProperly = false;
                long lPosition;
                // Only a byte-typed element named IsSectionLocked counts as a lock flag written in
                // its expected place.
                IElement element = sectionReader.GetElement("IsSectionLocked", 0L, out lPosition);
                if (element != null && element.Type == DataTypes.TypeByte)
                {
                    IsSectionLocked = SerializableObjectUtilities.ReadItem<bool>(element);
                    isSectionWrittenProperly = true;
                }

                // Positional reading restarts at the first item, whatever the name lookup above
                // did.
                Name = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetFirst());
                IsSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
                IsExpanded = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
                IsSelectedSectionToBePrinted = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
                // The as cast leaves SnapshotImage null if ReadList returns something other than a
                // byte array.
                SnapshotImage = SerializableObjectUtilities.ReadList<byte[], byte>(sectionReader.GetNext()) as byte[];
                KnownWidth = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
                KnownHeight = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
                
                if (isSectionWrittenProperly)
                {
                    // The lock flag sits between KnownHeight and ID, so this skip puts the next
                    // read on ID; when the flag was not found, nothing is skipped.
                    sectionReader.GetNext(); 
                }
                // The ID is read only above version 60202; for example, a 60100 section leaves ID
                // unchanged.
                if (sectionVersion > 60202)
                {
                    ID = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());                    
                }
            }
            else
            {
                Name = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetFirst());
                IsSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
                IsExpanded = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
                IsSelectedSectionToBePrinted = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
                SnapshotImage = SerializableObjectUtilities.ReadList<byte[], byte>(sectionReader.GetNext()) as byte[];
                // The stored sizes are read only to move the cursor forward; their values are
                // discarded.
                SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
                SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
                // Both sizes are set to NaN rather than to the values stored in the older layout.
                this.KnownWidth = double.NaN;
                this.KnownHeight = double.NaN;
            }
            return true;
        }
    }
}
