/*
 * Copies a group section's base properties, data flag, notes and position flag into a
 * SerializableGroupSectionData and back, and exports the section as tab-separated text or XML.
 * Saving stores the live section in the record. Both export methods reach the section only through
 * that stored reference, and each refreshes the section's view before reading from it.
 */
using System;
using System.Text;
using System.Xml.Linq;
using GALRARIX.PlateMapModel;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Enums;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public class SerializableGroupSection
    {
        private SerializableGroupSectionData mData;

        public SerializableGroupSection(SerializableGroupSectionData data)
        {
            mData = data;
        }

        protected SerializableGroupSectionData Data
        {
            get { return mData; }
        }

        /// <summary>
        /// Despite its name, this copies from the section into the record. It must run before
        /// either export method, because it stores the section that they cast back from
        /// Data.GroupSection.
        /// </summary>
        internal void CopyToDeserializedProperties(GroupSection groupSection)
        {
            mData.GroupSection = groupSection;

            SerializableBaseSection.CopyToSerializableProperties(groupSection, mData);
            mData.HasData = groupSection.HasData;

    		//First push data from IDocumentNotesSection to SL document ViewModel before reading NotesContent
            if ((groupSection.NotesUI != null) && (!groupSection.IsNoteContentPushedForAutoSave))
            {
                groupSection.NotesUI.PushNotesContentToViewModel();
            }

            mData.NotesContent = groupSection.NotesContent;
            mData.RecalculatePositionsOnLoad = groupSection.RecalculatePositionsOnLoad;
        }

        /// <summary>
        /// Restores the base properties plus the notes and the position flag; HasData and the
        /// section reference are not written back.
        /// </summary>
        internal void CopyFromDeserializedProperties(GroupSection groupSection)
        {
            SerializableBaseSection.CopyFromDeserializedProperties(mData, groupSection);

            groupSection.NotesContent = mData.NotesContent;
            groupSection.RecalculatePositionsOnLoad = mData.RecalculatePositionsOnLoad;
        }

        /// <summary>
        /// This function exports Group section data in plate and time format.
        /// </summary>
        public string ExportDataAsPlateAndTimeFormat()
        {
            StringBuilder exportText = new StringBuilder();
            GroupSection groupSection = Data.GroupSection as GroupSection;

            // Refreshes the section so the copied tables reflect its current values.
            groupSection.UpdateView();

            // Text layout, in order: a Group line, the group table, a column-details header and
            // rows, the summaries title, the notes, then the ~End marker.
            exportText.Append("Group: " + groupSection.Name + Environment.NewLine);
            exportText.Append(groupSection.CopyGroupForPlateAndTimeFormat());
            exportText.AppendLine("Group Column\tFormula Name\tFormula\tPrecision\tNotation");
            exportText.Append(groupSection.CopyGroupColumnsDetailsForPlateAndTimeFormat());
            exportText.AppendLine(ResourceHelper.GetString("GroupSummariesTitle"));
            exportText.Append(SerializableNoteSection.ExportDataAsPlateAndTimeFormat(mData.NotesContent));
            exportText.Append("~End " + Environment.NewLine);

            return exportText.ToString();
        }

        /// <summary>
        /// This function exports Group section as xml element.
        /// If useNameAsXmlTagName is set to true, use the group name as the xml tag name.
        /// If it is set to false, use a generic xml tag name and the name as an attribute.
        /// </summary>                                
        public virtual XElement ExportDataAsXmlFormat(bool useNameAsXmlTagName)
        {
            GroupSection groupSection = Data.GroupSection as GroupSection;

            groupSection.UpdateView();

            XElement element = new XElement("GroupSection");

            // When the name is used as the tag, invalid XML characters are stripped from it.
            // Otherwise the element stays GroupSection and carries the unchanged name in a Name
            // attribute.
            if (useNameAsXmlTagName)
                element.Name = groupSection.Name.RemoveInvalidXmlChars();
            else
                element.Add(new XAttribute("Name", groupSection.Name));

            XElement groupXml = groupSection.ExportGroupDataAsXmlFormat(SMPFileType.Document);
            element.Add(groupXml);

            XElement groupColumnsXml = groupSection.ExportGroupColumnsDetailsAsXmlFormat();
            element.Add(groupColumnsXml);

            XElement groupSummaries = SerializableNoteSection.ExportDataAsXml(mData.NotesContent, useNameAsXmlTagName);
            // The notes element is renamed from whatever name the note exporter gave it, so the
            // summaries always appear under GroupSummaries.
            groupSummaries.Name = "GroupSummaries";
            element.Add(groupSummaries);  
            
            return element;
        }
    }
}
