/*
 * Writes and reads a named group of samples with its descriptions, color and a list of columns
 * whose concrete types vary. Serialize writes the scalar fields, then the sample list, then a
 * column count followed by a type-name and data pair for each column. Deserialize reads the same
 * entries back by position through GetFirst and GetNext, so both methods must keep the same order.
 * Read into a fresh object, since columns are appended to whatever the collection already holds.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;
using System.Windows.Media;


namespace SoftMaxPro.DataPersistence
{
    [XmlType(@"SerializableGroup")]
    public class SerializableGroupData : SerializableObject
    {
        private readonly Collection<SerializableGroupColumnData> mSerializedColumns = new Collection<SerializableGroupColumnData>();
        private readonly Collection<SerializableSampleData> mSerializedSamples = new Collection<SerializableSampleData>();

        public string Name { get; set; }
        public string TypeName { get; set; }
        public string HelpResourceId { get; set; }
        public string SampleTypeText { get; set; }
        public bool IsDescription1Enabled { get; set; }
        public SerializableSampleDescriptionData Description1 { get; set; }
        public bool IsDescription2Enabled { get; set; }
        public SerializableSampleDescriptionData Description2 { get; set; }
        public Color Color { get; set; }

        public Collection<SerializableSampleData> SerializedSamples
        {
            get { return mSerializedSamples; }
        }

        /// <summary>
        /// Both attributes let XML serialization write and read either column class in this one
        /// collection.
        /// </summary>
        [XmlElement(Type = typeof(SerializableGroupColumnData))]
        [XmlElement(Type = typeof(SerializableDescriptionColumnData))]
        public Collection<SerializableGroupColumnData> SerializedColumns
        {
            get { return mSerializedColumns; }
        }


        public override void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(Name, @"Name");
            sectionWriter.WriteItem(TypeName, @"TypeName");
            sectionWriter.WriteItem(HelpResourceId, @"HelpResourceId");
            sectionWriter.WriteItem(SampleTypeText, @"SampleTypeText");
            sectionWriter.WriteItem(IsDescription1Enabled, @"IsDescription1Enabled");
            sectionWriter.WriteItem(Description1, @"Description1");
            sectionWriter.WriteItem(IsDescription2Enabled, @"IsDescription2Enabled");
            sectionWriter.WriteItem(Description2, @"Description2");
            sectionWriter.WriteItem(Color, @"Color");
            sectionWriter.WriteList(SerializedSamples, @"SerializedSamples");


            // The count comes first so Deserialize knows how many pairs follow; with two columns
            // the entries after the samples are ColumnsCount=2, ColumnType, ColumnData,
            // ColumnType, ColumnData.
            sectionWriter.WriteItem(SerializedColumns.Count, @"ColumnsCount");
            foreach (var column in SerializedColumns)
            {
                // The full type name is stored so the reader can rebuild a subclass such as
                // SerializableDescriptionColumnData rather than only the base column type.
                sectionWriter.WriteItem(column.GetType().FullName, @"ColumnType");
                sectionWriter.WriteItem(column, @"ColumnData");
            }
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // GetFirst starts at the section's first entry and each GetNext moves one entry on, so
            // these reads match the order of the WriteItem calls, not the item names.
            Name = sectionReader.GetFirst().ReadItem<string>();
            TypeName = sectionReader.GetNext().ReadItem<string>();
            HelpResourceId = sectionReader.GetNext().ReadItem<string>();
            SampleTypeText = sectionReader.GetNext().ReadItem<string>();
            IsDescription1Enabled = sectionReader.GetNext().ReadItem<bool>();
            Description1 = sectionReader.GetNext().ReadItem<SerializableSampleDescriptionData>();
            IsDescription2Enabled = sectionReader.GetNext().ReadItem<bool>();
            Description2 = sectionReader.GetNext().ReadItem<SerializableSampleDescriptionData>();
            Color = sectionReader.GetNext().ReadItem<Color>();

            sectionReader.GetNext().ReadList(SerializedSamples);

            var count = sectionReader.GetNext().ReadItem<int>();
            for (var i = 0; i < count; i++)
            {
                var columnType = sectionReader.GetNext().ReadItem<string>();
                // The stored name is resolved only against the assembly running this code, so
                // column classes must live in that same assembly to be found.
                var column = sectionReader.GetNext().ReadItemOfParticularType<SerializableGroupColumnData>(Assembly.GetExecutingAssembly().GetType(columnType));
                SerializedColumns.Add(column);
            }

            return true;
        }
    }
}
