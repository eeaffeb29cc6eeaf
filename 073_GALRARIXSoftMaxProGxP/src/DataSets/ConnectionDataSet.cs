/*
 * Builds an in-memory DataSet holding one table of three string columns, whose rows come back as
 * PropertiesTableRow because the table overrides the row type and the row factory;
 * AddPropertiesTableRow fills a row by column position and appends it.
 */
using System.Data;

namespace GALRARIX.SoftMaxProGxP.DataSets
{
    /// <summary>
    /// Typed DataSet of the plug-in's settings file (SoftMaxGxPProExe.config): one table of named
    /// properties, each with its type name and value. Only what PropertiePersistence uses.
    /// </summary>
    public class ConnectionDataSet : DataSet
    {
        private PropertiesTableDataTable mPropertiesTable;

        public ConnectionDataSet()
        {
            DataSetName = "ConnectionDataSet";
            // Created once here and added to Tables, so PropertiesTable and
            // Tables["PropertiesTable"] are the same object.
            mPropertiesTable = new PropertiesTableDataTable();
            Tables.Add(mPropertiesTable);
        }

        public PropertiesTableDataTable PropertiesTable { get { return mPropertiesTable; } }

        public class PropertiesTableDataTable : DataTable
        {
            public PropertiesTableDataTable() : base("PropertiesTable")
            {
                // AddPropertiesTableRow sets ItemArray by position, so these three columns must
                // keep this order.
                Columns.Add("PropertyName", typeof(string));
                Columns.Add("PropertyType", typeof(string));
                Columns.Add("PropertyValue", typeof(string));
            }

            public PropertiesTableRow AddPropertiesTableRow(string propertyName, string propertyType, string propertyValue)
            {
                // The cast works only because NewRowFromBuilder returns a PropertiesTableRow;
                // without that override NewRow gives a plain DataRow and this line throws
                // InvalidCastException.
                PropertiesTableRow row = (PropertiesTableRow)NewRow();
                row.ItemArray = new object[] { propertyName, propertyType, propertyValue };
                Rows.Add(row);
                return row;
            }

            protected override System.Type GetRowType()
            {
                return typeof(PropertiesTableRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PropertiesTableRow(builder);
            }
        }

        public class PropertiesTableRow : DataRow
        {
            internal PropertiesTableRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each getter casts the cell to string, so reading a cell that holds DBNull throws
            /// InvalidCastException.
            /// </summary>
            public string PropertyName { get { return (string)this["PropertyName"]; } set { this["PropertyName"] = value; } }
            public string PropertyType { get { return (string)this["PropertyType"]; } set { this["PropertyType"] = value; } }
            public string PropertyValue { get { return (string)this["PropertyValue"]; } set { this["PropertyValue"] = value; } }
        }
    }
}
