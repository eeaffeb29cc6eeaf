using System;
using System.Collections;
using System.Data;

namespace Apex.Device
{
    /// <summary>
    /// Base of the typed data-set tables: rows of type TRow, enumerable, countable and indexable.
    /// </summary>
    [Serializable]
    public abstract class TypedTable<TRow> : DataTable, IEnumerable where TRow : DataRow
    {
        protected TypedTable(string name) : base(name)
        {
        }

        public TRow this[int index] => (TRow)Rows[index];

        public int Count => Rows.Count;

        public IEnumerator GetEnumerator() => Rows.GetEnumerator();

        protected override Type GetRowType() => typeof(TRow);

        /// <summary>
        /// Adds an auto-numbered key column, hidden from the XML, as the primary key.
        /// </summary>
        protected DataColumn AddKey(string name)
        {
            var id = Columns.Add(name, typeof(int));
            id.AutoIncrement = true;
            id.ColumnMapping = MappingType.Hidden;
            PrimaryKey = new[] { id };
            return id;
        }

        /// <summary>
        /// Adds a row holding the given values, one per column in column order.
        /// </summary>
        protected TRow AddRow(params object[] values)
        {
            var row = (TRow)NewRow();
            row.ItemArray = values;
            Rows.Add(row);
            return row;
        }
    }

    /// <summary>
    /// Relations of the typed data sets.
    /// </summary>
    internal static class TypedDataSet
    {
        /// <summary>
        /// Nests the child table under the parent: the child gets a hidden key column of the parent's
        /// key name, related to the parent's key column.
        /// </summary>
        public static void AddNested(DataSet dataSet, string name, DataTable parent, DataTable child, string key)
        {
            child.Columns.Add(key, typeof(int)).ColumnMapping = MappingType.Hidden;
            dataSet.Relations.Add(new DataRelation(name, parent.Columns[key], child.Columns[key]) { Nested = true });
        }
    }
}
