/*
 * Builds a typed DataSet for a module update file. The constructor creates the three tables,
 * registers them, and links Device to UpdateUnit and UpdateUnit to UpdateModule by nested
 * relations on hidden integer keys. Each table overrides NewRowFromBuilder, so its rows come out
 * as its own row class. Those rows read their columns through typed properties and follow the
 * relations to their child rows.
 */
using System;
using System.Data;

namespace Apex.Device.Modules
{
    /// <summary>
    /// Typed data set of a module update file: Device rows (by device type) nest the UpdateUnit rows
    /// of that device, and each unit nests the UpdateModule rows naming a firmware file, its check
    /// sum, the firmware and hardware version it brings and how the instrument restarts after it.
    /// </summary>
    [Serializable]
    public class DSModuleUpdate : DataSet
    {
        public DSModuleUpdate()
        {
            DataSetName = "DSModuleUpdate";
            Device = new DeviceDataTable();
            UpdateUnit = new UpdateUnitDataTable();
            UpdateModule = new UpdateModuleDataTable();
            // The tables have to be in Tables before AddNested runs, because a DataRelation can
            // only be added to the data set that holds both of its tables.
            Tables.Add(Device);
            Tables.Add(UpdateUnit);
            Tables.Add(UpdateModule);
            // The key name has to match the column that AddKey made in the parent table: Device_Id
            // here and UpdateUnit_Id below. With any other name the parent column lookup finds
            // nothing and the relation cannot be built.
            TypedDataSet.AddNested(this, "Device_UpdateUnit", Device, UpdateUnit, "Device_Id");
            TypedDataSet.AddNested(this, "UpdateUnit_UpdateModule", UpdateUnit, UpdateModule, "UpdateUnit_Id");
        }

        public DeviceDataTable Device { get; }
        public UpdateUnitDataTable UpdateUnit { get; }
        public UpdateModuleDataTable UpdateModule { get; }

        public class DeviceDataTable : TypedTable<DeviceRow>
        {
            public DeviceDataTable() : base("Device")
            {
                Columns.Add("Type", typeof(int));
                // Numbering starts at 0 by default, so the first Device row gets Device_Id 0, and
                // the UpdateUnit rows whose hidden Device_Id is 0 belong to it.
                AddKey("Device_Id");
            }

            /// <summary>
            /// DataTable calls this for each new row, which makes NewRow and loaded rows DeviceRow
            /// objects.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new DeviceRow(builder);

            /// <summary>
            /// Clone and Copy use this, so a copy stays a DeviceDataTable.
            /// </summary>
            protected override DataTable CreateInstance() => new DeviceDataTable();
        }

        public class DeviceRow : DataRow
        {
            internal DeviceRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// A row whose Type is DBNull throws InvalidCastException here.
            /// </summary>
            public int Type => (int)this["Type"];

            /// <summary>
            /// The array cast works because TypedTable reports UpdateUnitRow as the table's row
            /// type, so the child row array is created with that type.
            /// </summary>
            public UpdateUnitRow[] GetUpdateUnitRows() => (UpdateUnitRow[])GetChildRows("Device_UpdateUnit");
        }

        public class UpdateUnitDataTable : TypedTable<UpdateUnitRow>
        {
            public UpdateUnitDataTable() : base("UpdateUnit")
            {
                Columns.Add("Type", typeof(int));
                Columns.Add("Name", typeof(string));
                AddKey("UpdateUnit_Id");
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new UpdateUnitRow(builder);

            protected override DataTable CreateInstance() => new UpdateUnitDataTable();
        }

        public class UpdateUnitRow : DataRow
        {
            internal UpdateUnitRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Type => (int)this["Type"];
            public string Name => IsNull("Name") ? null : (string)this["Name"];

            public UpdateModuleRow[] GetUpdateModuleRows() => (UpdateModuleRow[])GetChildRows("UpdateUnit_UpdateModule");
        }

        public class UpdateModuleDataTable : TypedTable<UpdateModuleRow>
        {
            /// <summary>
            /// No key column is added, so module rows cannot be parents; the hidden UpdateUnit_Id
            /// from AddNested is what ties each one to its unit.
            /// </summary>
            public UpdateModuleDataTable() : base("UpdateModule")
            {
                Columns.Add("Type", typeof(int));
                Columns.Add("Name", typeof(string));
                Columns.Add("FwVersion", typeof(string));
                Columns.Add("HwVersion", typeof(string));
                Columns.Add("FileName", typeof(string));
                Columns.Add("CheckSum", typeof(string));
                Columns.Add("Parameters", typeof(string));
                Columns.Add("RestartTimeout", typeof(int));
                Columns.Add("RestartInstrument", typeof(bool));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new UpdateModuleRow(builder);

            protected override DataTable CreateInstance() => new UpdateModuleDataTable();
        }

        public class UpdateModuleRow : DataRow
        {
            internal UpdateModuleRow(DataRowBuilder builder) : base(builder)
            {
            }

            private string Text(string column) => IsNull(column) ? null : (string)this[column];

            public int Type => (int)this["Type"];
            public string Name => Text("Name");
            public string FwVersion => Text("FwVersion");
            public string HwVersion => Text("HwVersion");
            public string FileName => Text("FileName");
            public string CheckSum => Text("CheckSum");
            public string Parameters => Text("Parameters");
            /// <summary>
            /// Unlike the text columns, these casts throw on DBNull; the IsRestartTimeoutNull and
            /// IsRestartInstrumentNull methods tell beforehand whether the column is empty.
            /// </summary>
            public int RestartTimeout => (int)this["RestartTimeout"];
            public bool RestartInstrument => (bool)this["RestartInstrument"];

            public bool IsFileNameNull() => IsNull("FileName");
            public bool IsParametersNull() => IsNull("Parameters");
            public bool IsRestartTimeoutNull() => IsNull("RestartTimeout");
            public bool IsRestartInstrumentNull() => IsNull("RestartInstrument");
        }
    }
}
