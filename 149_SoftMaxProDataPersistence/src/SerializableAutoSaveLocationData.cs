/*
 * Stores one auto-save target: a folder and file name, a path GUID, a set of option flags, a plate
 * count, and export and file format strings. All of it is written as one flat sequence of items.
 * Deserialize reads the items back by position in the order Serialize writes them, so inserting,
 * removing or reordering a field shifts every later read. Two rules tolerate sections written with
 * fewer items. PathGuid is found by name and skipped only when it exists. The last two flags are
 * read only when the section version is high enough.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using System;

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// The XML type name differs from the class name, so renaming the class leaves XML output
    /// unchanged.
    /// </summary>
    [System.Xml.Serialization.XmlType("SerializableAutoSaveLocations")]
    public class SerializableAutoSaveLocationData : SerializableObject
    {
        #region Property Definitions

        public string FileLocation
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }

        public Guid PathGuid
        {
            get;
            set;
        }

        public bool IsCreateNewFileSelected
        {
            get;
            set;
        }

        public bool IsAssignedNameSelected
        {
            get;
            set;
        }

        public bool IsAssignedFolderSelected
        {
            get;
            set;
        }

        public bool IsProtocolNameSelected
        {
            get;
            set;
        }

        public bool IsProtocolFolderSelected
        {
            get;
            set;
        }

        public bool IsOverwriteFileSelected
        {
            get;
            set;
        }

        public bool IsTimeToBeAppended
        {
            get;
            set;
        }

        public bool IsDateToBeAppended
        {
            get;
            set;
        }

        public bool IsNotSdaFormat
        {
            get;
            set;
        }

        public bool IsAppendToFileSelected
        {
            get;
            set;
        }

        public int NoOfPlates
        {
            get;
            set;
        }

        public string SelectedExportDataFormat
        {
            get;
            set;
        }

        public string SelectedFileFormat
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value for sign XML
        /// </summary>
        public bool IsSignXMLSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether we are saving in XML format 5
        /// </summary>
        public bool IsXMLFormat5Selected
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// The item order here is the stored format and must stay in step with Deserialize, which
        /// reads everything after PathGuid by position.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, this.FileLocation, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.FileName, string.Empty);
            // The GUID is stored as text and is one of only two named items, which lets
            // Deserialize detect whether it is present.
            SerializableObjectUtilities.WriteItem(sectionWriter, this.PathGuid.ToString(), "PathGuid");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsCreateNewFileSelected, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsAssignedNameSelected, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsAssignedFolderSelected, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsProtocolNameSelected, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsProtocolFolderSelected, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsOverwriteFileSelected, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsTimeToBeAppended, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsDateToBeAppended, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsNotSdaFormat, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsAppendToFileSelected, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.NoOfPlates, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.SelectedExportDataFormat, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.SelectedFileFormat, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsSignXMLSelected, string.Empty);
            // This item is written last and unconditionally, but Deserialize reads it only for
            // sections at version 60560 or above.
            SerializableObjectUtilities.WriteItem(sectionWriter, this.IsXMLFormat5Selected, "IsXMLFormat5Selected");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            this.FileLocation = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetFirst());
            this.FileName = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            long lPosition;
            // PathGuid is looked up by name. If it is absent, PathGuid keeps its current value and
            // the positional reads continue straight after FileName.
            IElement guidElement = sectionReader.GetElement("PathGuid", 0, out lPosition);
            if (guidElement != null)
            {
                string guid = SerializableObjectUtilities.ReadItem<string>(guidElement);
                // The Guid constructor throws a FormatException if the stored text cannot be
                // parsed as a GUID.
                this.PathGuid = new Guid(guid);
                // Moves the positional cursor past the PathGuid item, so the next GetNext returns
                // IsCreateNewFileSelected instead of the GUID text.
                sectionReader.GetNext();
            }
            this.IsCreateNewFileSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            this.IsAssignedNameSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            this.IsAssignedFolderSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            this.IsProtocolNameSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            this.IsProtocolFolderSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            this.IsOverwriteFileSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            this.IsTimeToBeAppended = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            this.IsDateToBeAppended = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            this.IsNotSdaFormat = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            this.IsAppendToFileSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            this.NoOfPlates = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            this.SelectedExportDataFormat = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            this.SelectedFileFormat = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());

            // The version gates the two trailing flags. At 60554 neither is read and both keep
            // their current values. At 60555 through 60559 only IsSignXMLSelected is read. At
            // 60560 and above both are read.
            int sectionVersion = sectionReader.GetSectionObject().Version;
            if (sectionVersion >= 60555)
            {
                this.IsSignXMLSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            }

            if (sectionVersion >= 60560)
            {
                this.IsXMLFormat5Selected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            }

            return true;
        }
    }
}
