using System.Data;

using BelleRo.Globals;

namespace BelleRo.Utilities
{
	/// <summary>
	/// Helpers for the DataTables that the measurement views and exports show.
	/// </summary>
	public static class DataTableUtilities
	{
		/// <summary>
		/// A column is shown unless its IsHidden extended property is set to true.
		/// </summary>
		public static bool IsColumnIsVisible(this DataColumn column)
		{
			return !true.Equals(column.ExtendedProperties[DataTableColumnProperty.IsHidden]);
		}

		/// <summary>
		/// Adds an integer row-id column as the table's first column, for the caller to number.
		/// </summary>
		public static void AddRowIdColumn(DataTable table)
		{
			table.Columns.Add("RowId", typeof(int)).SetOrdinal(0);
		}
	}
}
