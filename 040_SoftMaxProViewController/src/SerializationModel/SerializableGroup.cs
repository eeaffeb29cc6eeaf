/*
 * Copies a plate-map Group to a SerializableGroupData and back. This covers its names, help
 * resource, sample type text, two optional descriptions, color and columns. Saving also writes the
 * samples, but loading never reads SerializedSamples. Columns are matched by exact runtime type,
 * so a column type other than GroupColumn or DescriptionColumn is skipped in both directions.
 */
using SoftMaxPro.DataPersistence;
using GALRARIX.PlateMapModel;

namespace SoftMaxPro.ViewController.SerializationModel 
{
    public static class SerializableGroup
    {
        internal static void CopyToSerializableProperties(Group group, SerializableGroupData data)
        {
            data.Name = group.Name;
            data.TypeName = group.TypeName;
            data.HelpResourceId = group.HelpResourceId;
            data.SampleTypeText = group.SampleTypeText;
            data.IsDescription1Enabled = group.IsDescription1Enabled;

            // A null description is left unset in the data. On load that null then leaves the
            // group's current description in place.
            if (group.Description1 != null)
            {
                var sampleDescriptionData = new SerializableSampleDescriptionData();
                SerializableSampleDescription.CopyToSerializableProperties(group.Description1, sampleDescriptionData);
                data.Description1 = sampleDescriptionData;
            }
                
            data.IsDescription2Enabled = group.IsDescription2Enabled;
            if (group.Description2 != null)
            {
                var sampleDescriptionData = new SerializableSampleDescriptionData();
                SerializableSampleDescription.CopyToSerializableProperties(group.Description2, sampleDescriptionData);
                data.Description2 = sampleDescriptionData;
            }
            
            data.Color = group.Color;
           
            // Samples and columns are appended to the data's existing lists, so reusing a filled
            // data object would duplicate entries.
            foreach (Sample sample in group.Samples)
            {
                var sampleData = new SerializableSampleData();
                SerializableSample.CopyToSerializableProperties(sample, sampleData);
                data.SerializedSamples.Add(sampleData);
            }
            
            foreach (GroupColumn column in group.Columns)
            {
                // Exact type comparison is used because DescriptionColumn is handled as a
                // GroupColumn here, so a plain "is GroupColumn" test would also catch description
                // columns and save them without their description data.
                if (column.GetType() == typeof(GroupColumn))
                {
                    var columnData = new SerializableGroupColumnData();
                    SerializableGroupColumn.CopyToSerializableProperties(column, columnData);
                    data.SerializedColumns.Add(columnData);
                }
                else if (column.GetType() == typeof(DescriptionColumn))
                {
                    var columnData = new SerializableDescriptionColumnData();
                    SerializableDescriptionColumn.CopyToSerializableProperties(column as DescriptionColumn, columnData);
                    data.SerializedColumns.Add(columnData);
                }
            }
        }

        internal static void CopyFromDeserializedProperties(SerializableGroupData data, Group group)
        {
            group.Name = data.Name;
            group.TypeName = data.TypeName;
            group.HelpResourceId = data.HelpResourceId;
            group.SampleTypeText = data.SampleTypeText;
            group.IsDescription1Enabled = data.IsDescription1Enabled;
            if (data.Description1 != null)
            {
              // A new SampleDescription replaces any existing one before the stored values are
              // copied into it.
              group.Description1 = new SampleDescription();
                SerializableSampleDescription.CopyFromDeserializedProperties(data.Description1, group.Description1);
            }

            group.IsDescription2Enabled = data.IsDescription2Enabled;
            if (data.Description2 != null)
            {
                group.Description2 = new SampleDescription();
                SerializableSampleDescription.CopyFromDeserializedProperties(data.Description2, group.Description2);
            }
            group.Color = data.Color;

            // Existing columns are cleared first so a load does not duplicate them. This happens
            // even when SerializedColumns is null, which leaves the group with no columns.
            group.DeleteAllColumns();
            
            if (data.SerializedColumns != null)
            {
                foreach (var serializableGroupColumn in data.SerializedColumns)
                {
                    if (serializableGroupColumn.GetType() == typeof (SerializableGroupColumnData))
                    {
                        GroupColumn groupColumn = new GroupColumn();
                        SerializableGroupColumn.CopyFromDeserializedProperties(serializableGroupColumn, groupColumn);
                        group.AddColumn(groupColumn);
                    }
                    else if (serializableGroupColumn.GetType() == typeof (SerializableDescriptionColumnData))
                    {
                        // DescriptionId must be given to the constructor; the remaining column
                        // fields go through the shared GroupColumn copy method.
                        DescriptionColumn groupColumn = new DescriptionColumn((serializableGroupColumn as SerializableDescriptionColumnData).DescriptionId);
                        SerializableGroupColumn.CopyFromDeserializedProperties(serializableGroupColumn, groupColumn);
                        group.AddColumn(groupColumn);
                    }
                }
            }
        }
    }
}
