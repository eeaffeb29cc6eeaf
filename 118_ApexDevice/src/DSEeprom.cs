/*
 * Models EEPROM contents as a DataSet of four tables: Eeprom rows, with Unit and EepromValue rows
 * under each of them, and Dependencies rows under each EepromValue. Each child row carries its
 * parent's Eeprom_Id or EepromValue_Id, and the typed rows reach their children through the named
 * relations, so an Eeprom row must be in its table before units or values are added for it. The
 * accessors unbox columns directly, so only the columns with an Is...Null or null check accept
 * missing values.
 */
using System;
using System.Data;

namespace Apex.Device
{
    /// <summary>
    /// Typed data set of an EEPROM file ("*.eeprom"): each Eeprom row is one memory chip (device,
    /// PIC or cartridge) with the Unit rows it applies to and its EepromValue rows (address and
    /// value), each value with the Dependencies (address, value, condition) it is written under.
    /// </summary>
    [Serializable]
    public class DSEeprom : DataSet
    {
        public DSEeprom()
        {
            DataSetName = "DSEeprom";
            Eeprom = new EepromDataTable();
            Unit = new UnitDataTable();
            EepromValue = new EepromValueDataTable();
            Dependencies = new DependenciesDataTable();
            Tables.Add(Eeprom);
            Tables.Add(Unit);
            Tables.Add(EepromValue);
            Tables.Add(Dependencies);
            // All four tables are added first, because a relation in a DataSet can only join
            // tables that belong to that set.
            TypedDataSet.AddNested(this, "Eeprom_Unit", Eeprom, Unit, "Eeprom_Id");
            TypedDataSet.AddNested(this, "Eeprom_EepromValue", Eeprom, EepromValue, "Eeprom_Id");
            TypedDataSet.AddNested(this, "EepromValue_Dependencies", EepromValue, Dependencies, "EepromValue_Id");
        }

        public EepromDataTable Eeprom { get; }
        public UnitDataTable Unit { get; }
        public EepromValueDataTable EepromValue { get; }
        public DependenciesDataTable Dependencies { get; }

        public class EepromDataTable : TypedTable<EepromRow>
        {
            public EepromDataTable() : base("Eeprom")
            {
                Columns.Add("Type", typeof(int));
                Columns.Add("Date", typeof(DateTime));
                // True when the row holds every cell of the chip, as a backup does.
                Columns.Add("Complete", typeof(bool));
                Columns.Add("Version", typeof(int));
                AddKey("Eeprom_Id");
            }

            /// <summary>
            /// The trailing null is the Eeprom_Id value. Child rows later copy Eeprom_Id from the
            /// added row, so it must hold a value by then, or those children belong to no parent.
            /// </summary>
            public EepromRow AddEepromRow(int type, DateTime date, bool complete, int version) =>
                AddRow(type, date, complete, version, null);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new EepromRow(builder);

            protected override DataTable CreateInstance() => new EepromDataTable();
        }

        public class EepromRow : DataRow
        {
            internal EepromRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Type => (int)this["Type"];
            public int Version => (int)this["Version"];

            /// <summary>
            /// Version may be missing, and the Version getter throws InvalidCastException on
            /// DBNull, so check this first.
            /// </summary>
            public bool IsVersionNull() => IsNull("Version");

            /// <summary>
            /// These follow the relations set up in the constructor, so the names here must match
            /// the names given to AddNested.
            /// </summary>
            public UnitRow[] GetUnitRows() => (UnitRow[])GetChildRows("Eeprom_Unit");
            public EepromValueRow[] GetEepromValueRows() => (EepromValueRow[])GetChildRows("Eeprom_EepromValue");
        }

        public class UnitDataTable : TypedTable<UnitRow>
        {
            public UnitDataTable() : base("Unit")
            {
                Columns.Add("Type", typeof(int));
                Columns.Add("Version", typeof(int));
                Columns.Add("SerialNr", typeof(string));
            }

            /// <summary>
            /// The parent's Eeprom_Id value is copied into the new row, which ties the row to that
            /// Eeprom row. A null parent throws NullReferenceException before anything is added.
            /// </summary>
            public UnitRow AddUnitRow(EepromRow parentEepromRow, int type, int version, string serialNr) =>
                AddRow(type, version, serialNr, parentEepromRow["Eeprom_Id"]);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new UnitRow(builder);

            protected override DataTable CreateInstance() => new UnitDataTable();
        }

        public class UnitRow : DataRow
        {
            internal UnitRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Type => (int)this["Type"];
            public int Version => (int)this["Version"];
            public string SerialNr => (string)this["SerialNr"];
        }

        public class EepromValueDataTable : TypedTable<EepromValueRow>
        {
            public EepromValueDataTable() : base("EepromValue")
            {
                Columns.Add("Address", typeof(int));
                Columns.Add("Value", typeof(int));
                // EepromValue_Id is the value that Dependencies rows link through under the
                // EepromValue_Dependencies relation.
                AddKey("EepromValue_Id");
            }

            /// <summary>
            /// Values go in as Address, Value, a null EepromValue_Id and then the parent's
            /// Eeprom_Id. Swapping address and value would go unnoticed, since both are int.
            /// </summary>
            public EepromValueRow AddEepromValueRow(EepromRow parentEepromRow, int address, int value) =>
                AddRow(address, value, null, parentEepromRow["Eeprom_Id"]);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new EepromValueRow(builder);

            protected override DataTable CreateInstance() => new EepromValueDataTable();
        }

        public class EepromValueRow : DataRow
        {
            internal EepromValueRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Address => (int)this["Address"];
            public int Value => (int)this["Value"];
        }

        /// <summary>
        /// No add helper exists for dependencies, so rows are created through the table itself and
        /// need an EepromValue_Id to link to a value.
        /// </summary>
        public class DependenciesDataTable : TypedTable<DependenciesRow>
        {
            public DependenciesDataTable() : base("Dependencies")
            {
                Columns.Add("Address", typeof(int));
                Columns.Add("Value", typeof(int));
                Columns.Add("Condition", typeof(string));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new DependenciesRow(builder);

            protected override DataTable CreateInstance() => new DependenciesDataTable();
        }

        public class DependenciesRow : DataRow
        {
            internal DependenciesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Address => (int)this["Address"];
            public int Value => (int)this["Value"];
            /// <summary>
            /// Condition may be absent and then reads as null, while Address and Value throw
            /// InvalidCastException on DBNull.
            /// </summary>
            public string Condition => IsNull("Condition") ? null : (string)this["Condition"];
        }
    }
}
