/*
 * Holds an application template in six DataTables: controls, pages, the step data of each page,
 * allowed cartridges, and data reduction pools with their entries. Pages and pools are keyed by an
 * auto-numbered Index. The constructor adds all tables first and then the two relations: page
 * Index to StepData.ID_Index, and pool Index to DataReduction.ID_Pool. Every table overrides
 * GetRowType and NewRowFromBuilder so that its rows come back as the typed row classes, whose
 * properties cast the column values. GetDataReductionRows follows the second relation from a pool
 * to its entries.
 */
using System;
using System.Data;

namespace Nordanix.Controls
{
	/// <summary>
	/// Typed DataSet of an application template: well identifier controls, pages with their step
	/// data, allowed cartridges and data reduction pools. Only the tables, columns and relations
	/// that Apex.Extensibility.ApplicationSettings uses.
	/// </summary>
	public class ApplicationSettingsDataSet : DataSet
	{
		/// <summary>
		/// Each table is created once in the constructor and exposed through a read-only property,
		/// so a caller always gets the same instance that is in Tables.
		/// </summary>
		private ControlsDataTable _controls;
		private PagesDataTable _pages;
		private StepDataDataTable _stepData;
		private AllowedCartridgesDataTable _allowedCartridges;
		private DataReductionPoolDataTable _dataReductionPool;
		private DataReductionDataTable _dataReduction;

		public ApplicationSettingsDataSet()
		{
			DataSetName = "ApplicationSettingsDataSet";
			_controls = new ControlsDataTable();
			_pages = new PagesDataTable();
			_stepData = new StepDataDataTable();
			_allowedCartridges = new AllowedCartridgesDataTable();
			_dataReductionPool = new DataReductionPoolDataTable();
			_dataReduction = new DataReductionDataTable();
			Tables.Add(_controls);
			Tables.Add(_pages);
			Tables.Add(_stepData);
			Tables.Add(_allowedCartridges);
			Tables.Add(_dataReductionPool);
			Tables.Add(_dataReduction);
			// Each relation also adds a foreign-key constraint by default. While constraints are
			// enforced, a StepData row whose ID_Index matches no page Index is refused when added,
			// a null ID_Index passes, and deleting a page deletes its step rows.
			Relations.Add("PagesStepData", _pages.Columns["Index"], _stepData.Columns["ID_Index"]);
			// The same rule holds for pools: a DataReduction row must carry the Index of an
			// existing pool in ID_Pool, and removing the pool removes its entries.
			Relations.Add("DataReductionPoolDataReduction", _dataReductionPool.Columns["Index"], _dataReduction.Columns["ID_Pool"]);
		}

		public ControlsDataTable Controls { get { return _controls; } }

		public PagesDataTable Pages { get { return _pages; } }

		public StepDataDataTable StepData { get { return _stepData; } }

		public AllowedCartridgesDataTable AllowedCartridges { get { return _allowedCartridges; } }

		public DataReductionPoolDataTable DataReductionPool { get { return _dataReductionPool; } }

		public DataReductionDataTable DataReduction { get { return _dataReduction; } }

		/// <summary>
		/// Only Pages and DataReductionPool get this key. Their first row is numbered 1 and the
		/// next 2, and Index is column 0 of those tables because it is added before the other
		/// columns.
		/// </summary>
		private static void AddIndexColumn(DataTable table)
		{
			DataColumn index = table.Columns.Add("Index", typeof(int));
			index.AutoIncrement = true;
			index.AutoIncrementSeed = 1;
			table.PrimaryKey = new DataColumn[] { index };
		}

		#region Tables

		public class ControlsDataTable : DataTable
		{
			public ControlsDataTable() : base("Controls")
			{
				// Controls has no key column, so TypeName is column 0. AddControlsRow depends on
				// the order in which the columns are added here.
				Columns.Add("TypeName", typeof(string));
				Columns.Add("Acronym", typeof(string));
				Columns.Add("Color", typeof(string));
				Columns.Add("Type", typeof(int));
				Columns.Add("Alias", typeof(string));
				Columns.Add("MaxNumber", typeof(int));
				Columns.Add("OnMultiLayout", typeof(bool));
				Columns.Add("OnMultiFix", typeof(bool));
				Columns.Add("AdvancedControl", typeof(bool));
				Columns.Add("AdvancedGroup", typeof(string));
			}

			/// <summary>
			/// Each call looks the column up by name in Columns; only Alias and Acronym have such
			/// accessors.
			/// </summary>
			public DataColumn AliasColumn { get { return Columns["Alias"]; } }

			public DataColumn AcronymColumn { get { return Columns["Acronym"]; } }

			public ControlsRow NewControlsRow()
			{
				return (ControlsRow)NewRow();
			}

			/// <summary>
			/// ItemArray is filled by position, so the parameter order must match the column order
			/// above: typeName goes to column 0 (TypeName) and maxNumber to column 5 (MaxNumber).
			/// If the columns are reordered, values land in the wrong columns, or the assignment
			/// throws when a value cannot be stored in its new column.
			/// </summary>
			public ControlsRow AddControlsRow(string typeName, string acronym, string color, int type, string alias, int maxNumber, bool onMultiLayout, bool onMultiFix, bool advancedControl, string advancedGroup)
			{
				ControlsRow row = NewControlsRow();
				row.ItemArray = new object[] { typeName, acronym, color, type, alias, maxNumber, onMultiLayout, onMultiFix, advancedControl, advancedGroup };
				// The row is added at once and returned, so a caller can keep editing it in place.
				Rows.Add(row);
				return row;
			}

			protected override Type GetRowType()
			{
				return typeof(ControlsRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ControlsRow(builder);
			}
		}

		/// <summary>
		/// This table has no typed Add method; a row from NewPagesRow goes in through Rows.Add and
		/// takes its Index when it is created.
		/// </summary>
		public class PagesDataTable : DataTable
		{
			public PagesDataTable() : base("Pages")
			{
				AddIndexColumn(this);
				Columns.Add("Name", typeof(string));
				Columns.Add("Enabled", typeof(bool));
				Columns.Add("VisibleOnEdit", typeof(bool));
				Columns.Add("VisibleOnRun", typeof(bool));
				Columns.Add("Selectable", typeof(bool));
				Columns.Add("Order", typeof(int));
				Columns.Add("VisibleEditOnRun", typeof(bool));
			}

			public PagesRow NewPagesRow()
			{
				return (PagesRow)NewRow();
			}

			protected override Type GetRowType()
			{
				return typeof(PagesRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new PagesRow(builder);
			}
		}

		public class StepDataDataTable : DataTable
		{
			public StepDataDataTable() : base("StepData")
			{
				// ID_Index holds the Index of the owning page and is the child side of
				// PagesStepData.
				Columns.Add("ID_Index", typeof(int));
				Columns.Add("Alias", typeof(string));
				Columns.Add("DataName", typeof(string));
				Columns.Add("DataType", typeof(string));
				Columns.Add("Enabled", typeof(bool));
				Columns.Add("Input", typeof(bool));
				Columns.Add("Removeable", typeof(bool));
			}

			public StepDataRow NewStepDataRow()
			{
				return (StepDataRow)NewRow();
			}

			protected override Type GetRowType()
			{
				return typeof(StepDataRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new StepDataRow(builder);
			}
		}

		public class AllowedCartridgesDataTable : DataTable
		{
			public AllowedCartridgesDataTable() : base("AllowedCartridges")
			{
				// Neither column is a key, so the same CartType and CartVersion pair can be added
				// more than once.
				Columns.Add("CartType", typeof(int));
				Columns.Add("CartVersion", typeof(int));
			}

			public AllowedCartridgesRow NewAllowedCartridgesRow()
			{
				return (AllowedCartridgesRow)NewRow();
			}

			protected override Type GetRowType()
			{
				return typeof(AllowedCartridgesRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new AllowedCartridgesRow(builder);
			}
		}

		public class DataReductionPoolDataTable : DataTable
		{
			public DataReductionPoolDataTable() : base("DataReductionPool")
			{
				AddIndexColumn(this);
				Columns.Add("Name", typeof(string));
			}

			protected override Type GetRowType()
			{
				return typeof(DataReductionPoolRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new DataReductionPoolRow(builder);
			}
		}

		public class DataReductionDataTable : DataTable
		{
			public DataReductionDataTable() : base("DataReduction")
			{
				Columns.Add("ID_Pool", typeof(int));
				Columns.Add("Name", typeof(string));
				Columns.Add("TypeName", typeof(string));
			}

			protected override Type GetRowType()
			{
				return typeof(DataReductionRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new DataReductionRow(builder);
			}
		}

		#endregion

		#region Rows

		public class ControlsRow : DataRow
		{
			internal ControlsRow(DataRowBuilder builder) : base(builder)
			{
			}

			/// <summary>
			/// Every getter casts the stored object, so a DBNull value throws InvalidCastException.
			/// Check OnMultiLayout, OnMultiFix, AdvancedControl and AdvancedGroup with their
			/// Is...Null methods first; the other columns have no such check.
			/// </summary>
			public string TypeName { get { return (string)this["TypeName"]; } set { this["TypeName"] = value; } }
			public string Acronym { get { return (string)this["Acronym"]; } set { this["Acronym"] = value; } }
			public string Color { get { return (string)this["Color"]; } set { this["Color"] = value; } }
			public int Type { get { return (int)this["Type"]; } set { this["Type"] = value; } }
			public string Alias { get { return (string)this["Alias"]; } set { this["Alias"] = value; } }
			public int MaxNumber { get { return (int)this["MaxNumber"]; } set { this["MaxNumber"] = value; } }
			public bool OnMultiLayout { get { return (bool)this["OnMultiLayout"]; } set { this["OnMultiLayout"] = value; } }
			public bool OnMultiFix { get { return (bool)this["OnMultiFix"]; } set { this["OnMultiFix"] = value; } }
			public bool AdvancedControl { get { return (bool)this["AdvancedControl"]; } set { this["AdvancedControl"] = value; } }
			public string AdvancedGroup { get { return (string)this["AdvancedGroup"]; } set { this["AdvancedGroup"] = value; } }

			/// <summary>
			/// IsNull is true when the column holds DBNull, which is the state of a column never
			/// set on a new row that has no default.
			/// </summary>
			public bool IsOnMultiLayoutNull() { return IsNull("OnMultiLayout"); }
			public bool IsOnMultiFixNull() { return IsNull("OnMultiFix"); }
			public bool IsAdvancedControlNull() { return IsNull("AdvancedControl"); }
			public bool IsAdvancedGroupNull() { return IsNull("AdvancedGroup"); }
		}

		public class PagesRow : DataRow
		{
			internal PagesRow(DataRowBuilder builder) : base(builder)
			{
			}

			/// <summary>
			/// There is no setter: the auto-increment assigns the value, and StepData rows refer to
			/// it through ID_Index.
			/// </summary>
			public int Index { get { return (int)this["Index"]; } }
			public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
			public bool Enabled { get { return (bool)this["Enabled"]; } set { this["Enabled"] = value; } }
			public bool VisibleOnEdit { get { return (bool)this["VisibleOnEdit"]; } set { this["VisibleOnEdit"] = value; } }
			public bool VisibleOnRun { get { return (bool)this["VisibleOnRun"]; } set { this["VisibleOnRun"] = value; } }
			public bool Selectable { get { return (bool)this["Selectable"]; } set { this["Selectable"] = value; } }
			public int Order { get { return (int)this["Order"]; } set { this["Order"] = value; } }
			public bool VisibleEditOnRun { get { return (bool)this["VisibleEditOnRun"]; } set { this["VisibleEditOnRun"] = value; } }
		}

		public class StepDataRow : DataRow
		{
			internal StepDataRow(DataRowBuilder builder) : base(builder)
			{
			}

			public int ID_Index { get { return (int)this["ID_Index"]; } set { this["ID_Index"] = value; } }
			public string Alias { get { return (string)this["Alias"]; } set { this["Alias"] = value; } }
			public string DataName { get { return (string)this["DataName"]; } set { this["DataName"] = value; } }
			public string DataType { get { return (string)this["DataType"]; } set { this["DataType"] = value; } }
			public bool Enabled { get { return (bool)this["Enabled"]; } set { this["Enabled"] = value; } }
			public bool Input { get { return (bool)this["Input"]; } set { this["Input"] = value; } }
			public bool Removeable { get { return (bool)this["Removeable"]; } set { this["Removeable"] = value; } }

			/// <summary>
			/// Removeable is the only StepData column given a null check; test it before reading
			/// Removeable.
			/// </summary>
			public bool IsRemoveableNull() { return IsNull("Removeable"); }
		}

		public class AllowedCartridgesRow : DataRow
		{
			internal AllowedCartridgesRow(DataRowBuilder builder) : base(builder)
			{
			}

			public int CartType { get { return (int)this["CartType"]; } set { this["CartType"] = value; } }
			public int CartVersion { get { return (int)this["CartVersion"]; } set { this["CartVersion"] = value; } }
		}

		public class DataReductionPoolRow : DataRow
		{
			internal DataReductionPoolRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }

			/// <summary>
			/// The result holds the entries whose ID_Pool equals this pool's Index, for example
			/// every DataReduction row with ID_Pool 2 for pool 2, and it is empty if there are
			/// none. The cast works because the child table's GetRowType makes GetChildRows build
			/// an array of DataReductionRow.
			/// </summary>
			public DataReductionRow[] GetDataReductionRows()
			{
				return (DataReductionRow[])GetChildRows("DataReductionPoolDataReduction");
			}
		}

		public class DataReductionRow : DataRow
		{
			internal DataReductionRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
			public string TypeName { get { return (string)this["TypeName"]; } set { this["TypeName"] = value; } }
		}

		#endregion
	}
}
