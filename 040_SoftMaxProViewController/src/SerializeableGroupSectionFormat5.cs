/*
 * Exports a group section as groupSection, containing the group's name, its table data in the
 * Format5 layout, and a groupSummary built from the section's note content. If the data's
 * GroupSection is not a GroupSection, only the empty groupSection element is returned. UpdateView
 * is called before the name and table are read.
 */
using System.Xml.Linq;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Enums;
using SoftMaxPro.ViewController.SerializationModel;

namespace SoftMaxPro.ViewController
{
    internal class SerializeableGroupSectionFormat5 : SerializableGroupSection
    {
        internal SerializeableGroupSectionFormat5(SerializableGroupSectionData data) : base(data)
        {
        }

        public override XElement ExportDataAsXmlFormat(bool useNameAsXmlTagName)
        {
            var xElement = new XElement("groupSection");
            var grpSection = Data.GroupSection as GroupSection;
            if (grpSection == null)
            {
                return xElement;
            }
            grpSection.UpdateView();
            xElement.Add(new XElement("groupSectionName", grpSection.Name));
            var xElementGroupData = grpSection.ExportGroupDataAsXmlFormat(SMPFileType.XmlFormat5);
            xElement.Add(xElementGroupData);

            var xElementNoteSection = SerializeNoteSectionFormat5.ExportDataAsXml(this.Data.NotesContent);
            xElement.Add(xElementNoteSection);
            return xElement;
        }
    }
}
