/*
 * Writes a group's table as groupTableData, with one tableRow per data record and one tableCol per
 * field. Each tableCol holds the field's header label in colNo and the cell text in value. Fields
 * that are not visible are skipped unless mIncludeHiddenColumns is set.
 */
using System.Xml.Linq;
using GALRARIX.MovableControls.ViewModel;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.PlateMapModel;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ViewController
{
    internal class GroupTableViewModelFormat5 : GroupTableViewModel
    {
        internal GroupTableViewModelFormat5(Group group) : base(group)
        {
        }

        public override XElement ExportGroupDataAsXmlFormat()
        {
            var xElementGroupTableData = new XElement("groupTableData");
            foreach (var record in DataRecords)
            {
                var xElementTableRow = new XElement("tableRow");
                foreach (var field in DataFields)
                {
                    if (!field.IsVisible && !mIncludeHiddenColumns)
                    {
                        continue;
                    }

                    var xElementTableCol = new XElement("tableCol");
                    xElementTableRow.Add(xElementTableCol);
                    // The lookup throws KeyNotFoundException if a record has no entry for the
                    // field, and ToString throws on a null cell value.
                    var value = record.FieldToValueMap[field.Name].ToString();

                    // colNo is added to tableCol, so each column carries its header.
                    xElementTableCol.Add(new XElement("colNo", field.HeaderLabel));

                    XElement xElement = new XElement("value") { Value = value };
                    xElementTableCol.Add(xElement);
                }
                xElementGroupTableData.Add(xElementTableRow);
            }

            return xElementGroupTableData;
        }
    }
}
