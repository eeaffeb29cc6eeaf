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
    }
}
