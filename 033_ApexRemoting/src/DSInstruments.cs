/*
 * Defines a typed DataSet with one Instruments table of six columns and no key or relation.
 * AddInstrumentsRow fills a row in column order, and InstrumentsRow reads and writes each column
 * through a typed property.
 */
using System;
using System.Data;

namespace Apex.Remoting
{
    /// <summary>
    /// Typed data set of the stored instruments ("*_Instr.bin" files in the template folder): one
    /// Instruments table with alias, driver name, serial, GUID, serialized settings and preview
    /// text.
    /// </summary>
    [Serializable]
    public class DSInstruments : DataSet
    {
        public DSInstruments()
        {
            DataSetName = "DSInstruments";
            Instruments = new InstrumentsDataTable();
            Tables.Add(Instruments);
        }

        public InstrumentsDataTable Instruments { get; }

        public class InstrumentsDataTable : DataTable
        {
            public InstrumentsDataTable() : base("Instruments")
            {
                Columns.Add("Alias", typeof(string));
                Columns.Add("Name", typeof(string));
                Columns.Add("Serial", typeof(string));
                Columns.Add("GUID", typeof(string));
                Columns.Add("Settings", typeof(byte[]));
                Columns.Add("PreviewText", typeof(string));
            }

            /// <summary>
            /// The six values match the six columns in order. A null argument leaves that column
            /// DBNull; for example, a row added with a null guid makes IsGUIDNull true, and reading
            /// GUID then throws.
            /// </summary>
            public InstrumentsRow AddInstrumentsRow(string alias, string name, string serial, string guid, byte[] settings, string previewText)
            {
                var row = (InstrumentsRow)NewRow();
                row.ItemArray = new object[] { alias, name, serial, guid, settings, previewText };
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// These overrides make NewRow return an InstrumentsRow, which the cast in
            /// AddInstrumentsRow relies on; CreateInstance keeps Clone and Copy typed.
            /// </summary>
            protected override Type GetRowType() => typeof(InstrumentsRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new InstrumentsRow(builder);

            protected override DataTable CreateInstance() => new InstrumentsDataTable();
        }

        public class InstrumentsRow : DataRow
        {
            internal InstrumentsRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Getters cast directly, so a DBNull column throws InvalidCastException on read. Only
            /// GUID, Settings and PreviewText have Is...Null checks to call first.
            /// </summary>
            public string Alias { get { return (string)this["Alias"]; } set { this["Alias"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
            public string Serial { get { return (string)this["Serial"]; } set { this["Serial"] = value; } }
            public string GUID { get { return (string)this["GUID"]; } set { this["GUID"] = value; } }
            public byte[] Settings { get { return (byte[])this["Settings"]; } set { this["Settings"] = value; } }
            public string PreviewText { get { return (string)this["PreviewText"]; } set { this["PreviewText"] = value; } }

            public bool IsGUIDNull() => IsNull("GUID");
            public bool IsSettingsNull() => IsNull("Settings");
            public bool IsPreviewTextNull() => IsNull("PreviewText");
        }
    }
}
