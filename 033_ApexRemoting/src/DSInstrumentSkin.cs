/*
 * Defines a typed DataSet of two tables, InstrumentSkin and Parameter, joined by the nested
 * relation InstrumentSkin_Parameter on a hidden InstrumentSkin_Id column. The constructor builds
 * and adds both tables and only then the relation. AddInstrumentSkinRow lets the auto-increment
 * column number each skin row, and GetParameterRows follows the relation to a skin's parameters.
 * Each table overrides GetRowType, NewRowFromBuilder and CreateInstance, so its new rows, the
 * arrays the relation returns and its copies all use the typed row classes.
 */
using System;
using System.Data;

namespace Apex.Remoting
{
    /// <summary>
    /// Typed data set of an instrument skin file ("*.instrskin"): one InstrumentSkin row naming the
    /// product, its driver class and communication settings, with its method Parameter rows nested
    /// inside it.
    /// </summary>
    [Serializable]
    public class DSInstrumentSkin : DataSet
    {
        public DSInstrumentSkin()
        {
            DataSetName = "DSInstrumentSkin";
            InstrumentSkin = new InstrumentSkinDataTable();
            Parameter = new ParameterDataTable();
            Tables.Add(InstrumentSkin);
            Tables.Add(Parameter);
            // The relation can only be added after both tables belong to this set. Nested makes
            // XML output put each Parameter element inside its InstrumentSkin element. Adding the
            // relation also creates a foreign key, so a Parameter row's id must be null or match a
            // skin row.
            Relations.Add(new DataRelation("InstrumentSkin_Parameter", InstrumentSkin.Columns["InstrumentSkin_Id"], Parameter.Columns["InstrumentSkin_Id"]) { Nested = true });
        }

        public InstrumentSkinDataTable InstrumentSkin { get; }

        public ParameterDataTable Parameter { get; }

        public class InstrumentSkinDataTable : DataTable
        {
            public InstrumentSkinDataTable() : base("InstrumentSkin")
            {
                Columns.Add("ProductName", typeof(string));
                Columns.Add("CompanyName", typeof(string));
                Columns.Add("DeviceFamily", typeof(int));
                Columns.Add("DeviceVersion", typeof(int));
                Columns.Add("DeviceTypeCode", typeof(uint));
                Columns.Add("DefaultFiltersFile", typeof(string));
                Columns.Add("ImplementingAssembly", typeof(string));
                Columns.Add("ImplementingType", typeof(string));
                Columns.Add("SerialBaudRate", typeof(int));
                Columns.Add("InstallableManually", typeof(bool));
                Columns.Add("CommProtocol", typeof(int));
                Columns.Add("DefaultAlias", typeof(string));
                Columns.Add("ConnectionManagement", typeof(int));
                Columns.Add("Features", typeof(int));
                // Hidden mapping keeps the id out of XML output; auto-increment gives new rows 0,
                // 1, 2 and so on with the default seed and step.
                var id = Columns.Add("InstrumentSkin_Id", typeof(int));
                id.AutoIncrement = true;
                id.ColumnMapping = MappingType.Hidden;
                PrimaryKey = new[] { id };
            }

            public InstrumentSkinRow AddInstrumentSkinRow(string productName, string companyName, int deviceFamily, int deviceVersion,
                uint deviceTypeCode, string defaultFiltersFile, string implementingAssembly, string implementingType, int serialBaudRate,
                bool installableManually, int commProtocol, string defaultAlias, int connectionManagement, int features)
            {
                var row = (InstrumentSkinRow)NewRow();
                // The values follow the column order exactly, and the final null stands for
                // InstrumentSkin_Id. A null in ItemArray leaves the column at its default, so
                // auto-increment supplies the id. A null defaultAlias likewise stays DBNull, which
                // DefaultAlias then reads back as null.
                row.ItemArray = new object[]
                {
                    productName, companyName, deviceFamily, deviceVersion, deviceTypeCode, defaultFiltersFile, implementingAssembly,
                    implementingType, serialBaudRate, installableManually, commProtocol, defaultAlias, connectionManagement, features, null
                };
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// These overrides make NewRow return an InstrumentSkinRow, which the cast in
            /// AddInstrumentSkinRow relies on, and let Clone and Copy create a table of this class.
            /// </summary>
            protected override Type GetRowType() => typeof(InstrumentSkinRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new InstrumentSkinRow(builder);

            protected override DataTable CreateInstance() => new InstrumentSkinDataTable();
        }

        public class InstrumentSkinRow : DataRow
        {
            internal InstrumentSkinRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each getter casts the stored value directly, so reading a column that holds DBNull
            /// throws InvalidCastException; call the matching Is...Null method first where one
            /// exists. DefaultAlias alone turns DBNull into null.
            /// </summary>
            public string ProductName => (string)this["ProductName"];
            public string CompanyName => (string)this["CompanyName"];
            public int DeviceFamily => (int)this["DeviceFamily"];
            public int DeviceVersion => (int)this["DeviceVersion"];
            public uint DeviceTypeCode => (uint)this["DeviceTypeCode"];
            public string DefaultFiltersFile => (string)this["DefaultFiltersFile"];
            public string ImplementingAssembly => (string)this["ImplementingAssembly"];
            public string ImplementingType => (string)this["ImplementingType"];
            public string DefaultAlias => IsNull("DefaultAlias") ? null : (string)this["DefaultAlias"];
            public int SerialBaudRate => (int)this["SerialBaudRate"];
            public bool InstallableManually => (bool)this["InstallableManually"];
            public int CommProtocol => (int)this["CommProtocol"];
            public int ConnectionManagement => (int)this["ConnectionManagement"];
            public int Features => (int)this["Features"];

            public bool IsSerialBaudRateNull() => IsNull("SerialBaudRate");
            public bool IsInstallableManuallyNull() => IsNull("InstallableManually");
            public bool IsCommProtocolNull() => IsNull("CommProtocol");
            public bool IsConnectionManagementNull() => IsNull("ConnectionManagement");
            public bool IsFeaturesNull() => IsNull("Features");

            /// <summary>
            /// Follows the relation by name and casts the result. The array is typed by the
            /// Parameter table's GetRowType, which is what lets the cast hold. A skin with no
            /// parameters gives an empty array.
            /// </summary>
            public ParameterRow[] GetParameterRows() => (ParameterRow[])GetChildRows("InstrumentSkin_Parameter");
        }

        public class ParameterDataTable : DataTable
        {
            public ParameterDataTable() : base("Parameter")
            {
                Columns.Add("Name", typeof(string));
                Columns.Add("Description", typeof(string));
                Columns.Add("Type", typeof(string));
                Columns.Add("Value", typeof(string));
                Columns.Add("LegalValues", typeof(string));
                Columns.Add("Min", typeof(double));
                Columns.Add("Max", typeof(double));
                Columns.Add("Step", typeof(double));
                // Not a key: it only links a parameter to its skin row through the relation, and
                // it is hidden from XML output like the parent's id.
                Columns.Add("InstrumentSkin_Id", typeof(int)).ColumnMapping = MappingType.Hidden;
            }

            /// <summary>
            /// Needed for the ParameterRow[] cast in GetParameterRows.
            /// </summary>
            protected override Type GetRowType() => typeof(ParameterRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new ParameterRow(builder);

            protected override DataTable CreateInstance() => new ParameterDataTable();
        }

        public class ParameterRow : DataRow
        {
            internal ParameterRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Name => (string)this["Name"];
            public string Description => (string)this["Description"];
            public string Type => (string)this["Type"];
            public string Value => (string)this["Value"];
            public string LegalValues => (string)this["LegalValues"];
            /// <summary>
            /// Only LegalValues has a null check, so Min, Max and Step, like the string columns,
            /// must hold a value before they are read.
            /// </summary>
            public double Min => (double)this["Min"];
            public double Max => (double)this["Max"];
            public double Step => (double)this["Step"];

            public bool IsLegalValuesNull() => IsNull("LegalValues");
        }
    }
}
