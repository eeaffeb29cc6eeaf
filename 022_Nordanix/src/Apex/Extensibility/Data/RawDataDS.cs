/*
 * Builds an in-memory DataSet of three tables: cycles and wells, each keyed by an auto-numbered
 * Index, and the data points that point at both through ID_Cycle and ID_Well. The constructor
 * first puts all three tables into Tables and only then adds the two relations, since a relation
 * can only join columns of tables in the same set. Each table class overrides GetRowType and
 * NewRowFromBuilder so that NewRow hands back its typed row class, whose properties cast the
 * stored column values.
 */
using System;
using System.Data;

namespace Apex.Extensibility.Data
{
    /// <summary>
    /// Typed DataSet for raw data rows: cycles, wells and the data points of each well per cycle.
    /// Only the tables, columns and relations that PlateData and WellData use.
    /// </summary>
    public class RawDataDS : DataSet
    {
        /// <summary>
        /// Each table is created once in the constructor and exposed through a read-only property,
        /// so callers always reach the same instance that sits in Tables.
        /// </summary>
        private RawDataCycleDataTable _rawDataCycle;
        private RawDataWellDataTable _rawDataWell;
        private RawDataWellDataDataTable _rawDataWellData;

        public RawDataDS()
        {
            DataSetName = "RawDataDS";
            _rawDataCycle = new RawDataCycleDataTable();
            _rawDataWell = new RawDataWellDataTable();
            _rawDataWellData = new RawDataWellDataDataTable();
            Tables.Add(_rawDataCycle);
            Tables.Add(_rawDataWell);
            Tables.Add(_rawDataWellData);
            // Adding a relation this way also adds a foreign-key constraint on ID_Cycle: while
            // constraints are enforced, a data row whose ID_Cycle matches no cycle Index is
            // refused when added, a null ID_Cycle passes, and deleting a cycle row cascades to its
            // data rows.
            Relations.Add("RawDataCycleRawDataWellData", _rawDataCycle.Columns["Index"], _rawDataWellData.Columns["ID_Cycle"]);
            // The same rule holds for wells: a data row's ID_Well must match the Index of a
            // RawDataWell row.
            Relations.Add("RawDataWellRawDataWellData", _rawDataWell.Columns["Index"], _rawDataWellData.Columns["ID_Well"]);
        }

        public RawDataCycleDataTable RawDataCycle
        {
            get { return _rawDataCycle; }
        }

        public RawDataWellDataTable RawDataWell
        {
            get { return _rawDataWell; }
        }

        public RawDataWellDataDataTable RawDataWellData
        {
            get { return _rawDataWellData; }
        }

        /// <summary>
        /// Index is numbered from 1 in steps of one (1, 2, 3 ...) and becomes the primary key, so
        /// it must be unique and non-null, and Rows.Find works on it.
        /// </summary>
        private static void AddIndexColumn(DataTable table)
        {
            DataColumn index = table.Columns.Add("Index", typeof(int));
            index.AutoIncrement = true;
            index.AutoIncrementSeed = 1;
            table.PrimaryKey = new DataColumn[] { index };
        }

        public class RawDataCycleDataTable : DataTable
        {
            public RawDataCycleDataTable() : base("RawDataCycle")
            {
                AddIndexColumn(this);
                Columns.Add("ID_Index", typeof(int));
                Columns.Add("Cycle", typeof(int));
                Columns.Add("CycleTemperature", typeof(double));
                Columns.Add("CycleTime", typeof(double));
            }

            /// <summary>
            /// Because of the overrides below, NewRow yields a RawDataCycleRow. The row is detached
            /// until AddRawDataCycleRow, yet it already takes the next Index, so a row that is made
            /// and never added leaves a gap in the numbering.
            /// </summary>
            public RawDataCycleRow NewRawDataCycleRow()
            {
                return (RawDataCycleRow)NewRow();
            }

            public void AddRawDataCycleRow(RawDataCycleRow row)
            {
                Rows.Add(row);
            }

            /// <summary>
            /// GetRowType and NewRowFromBuilder must agree; without them NewRow returns a plain
            /// DataRow and the cast in NewRawDataCycleRow throws InvalidCastException.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(RawDataCycleRow);
            }

            protected override System.Data.DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RawDataCycleRow(builder);
            }
        }

        /// <summary>
        /// This table has no typed New or Add methods; rows made with NewRow and added with
        /// Rows.Add still come back as RawDataWellRow through the overrides.
        /// </summary>
        public class RawDataWellDataTable : DataTable
        {
            public RawDataWellDataTable() : base("RawDataWell")
            {
                AddIndexColumn(this);
                Columns.Add("Row", typeof(int));
                Columns.Add("Col", typeof(int));
            }

            protected override Type GetRowType()
            {
                return typeof(RawDataWellRow);
            }

            protected override System.Data.DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RawDataWellRow(builder);
            }
        }

        public class RawDataWellDataDataTable : DataTable
        {
            public RawDataWellDataDataTable() : base("RawDataWellData")
            {
                // The table has no primary key, so data points are found by filtering on ID_Well,
                // ID_Cycle, DataRow and DataCol; Rows.Find cannot be used here.
                Columns.Add("ID_Well", typeof(int));
                Columns.Add("ID_Cycle", typeof(int));
                Columns.Add("DataRow", typeof(int));
                Columns.Add("DataCol", typeof(int));
                Columns.Add("Value", typeof(double));
                Columns.Add("Status", typeof(int));
            }

            public RawDataWellDataRow NewRawDataWellDataRow()
            {
                return (RawDataWellDataRow)NewRow();
            }

            public void AddRawDataWellDataRow(RawDataWellDataRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(RawDataWellDataRow);
            }

            protected override System.Data.DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RawDataWellDataRow(builder);
            }
        }

        public class RawDataCycleRow : System.Data.DataRow
        {
            internal RawDataCycleRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Index
            {
                // There is no setter, because the auto-increment assigns Index.
                get { return (int)this["Index"]; }
            }

            public int ID_Index
            {
                // Each getter casts the stored object, so reading a column that still holds DBNull
                // throws InvalidCastException; set every column before reading it.
                get { return (int)this["ID_Index"]; }
                set { this["ID_Index"] = value; }
            }

            public int Cycle
            {
                get { return (int)this["Cycle"]; }
                set { this["Cycle"] = value; }
            }

            public double CycleTemperature
            {
                get { return (double)this["CycleTemperature"]; }
                set { this["CycleTemperature"] = value; }
            }

            public double CycleTime
            {
                get { return (double)this["CycleTime"]; }
                set { this["CycleTime"] = value; }
            }
        }

        public class RawDataWellRow : System.Data.DataRow
        {
            internal RawDataWellRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Index
            {
                get { return (int)this["Index"]; }
            }

            public int Row
            {
                get { return (int)this["Row"]; }
                set { this["Row"] = value; }
            }

            public int Col
            {
                get { return (int)this["Col"]; }
                set { this["Col"] = value; }
            }
        }

        public class RawDataWellDataRow : System.Data.DataRow
        {
            internal RawDataWellDataRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ID_Well
            {
                get { return (int)this["ID_Well"]; }
                set { this["ID_Well"] = value; }
            }

            public int ID_Cycle
            {
                get { return (int)this["ID_Cycle"]; }
                set { this["ID_Cycle"] = value; }
            }

            public int DataRow
            {
                get { return (int)this["DataRow"]; }
                set { this["DataRow"] = value; }
            }

            public int DataCol
            {
                get { return (int)this["DataCol"]; }
                set { this["DataCol"] = value; }
            }

            public double Value
            {
                get { return (double)this["Value"]; }
                set { this["Value"] = value; }
            }

            public int Status
            {
                get { return (int)this["Status"]; }
                set { this["Status"] = value; }
            }
        }
    }
}
