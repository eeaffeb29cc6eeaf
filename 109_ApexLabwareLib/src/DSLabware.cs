/*
 * Builds an in-memory labware schema in code: a typed Labware table whose rows are LabwareRow,
 * plus untyped LabwareLot and LabwareMeasTech tables. The constructor adds all three tables with
 * fixed column names and types, and Labware.onLoad casts each cell to these types (double, int,
 * string, DateTime). Only GUID has a typed accessor; other values are read by column name.
 */
using System;
using System.Data;

namespace Apex.LabwareLib
{
	/// <summary>
	/// Typed data set of a labware file ("Labware__*.xml"): the Labware row with the plate fields,
	/// its LabwareLot rows with the well geometry, and the LabwareMeasTech rows naming the
	/// measurement techniques the labware supports. Labware.onLoad reads it.
	/// </summary>
	[Serializable]
	public class DSLabware : DataSet
	{
		public DSLabware()
		{
			DataSetName = "DSLabware";
			Labware = new LabwareDataTable();
			Tables.Add(Labware);
			LabwareLot = new DataTable("LabwareLot");
			foreach (string name in new[] { "Well1_X", "Well1_Y", "WellLength_X", "WellWidth_Y", "WellDepth_Z", "WellDistance_X", "WellDistance_Y" })
				LabwareLot.Columns.Add(name, typeof(double));
			LabwareLot.Columns.Add("LotNumber", typeof(string));
			LabwareLot.Columns.Add("DateOptimized", typeof(DateTime));
			LabwareLot.Columns.Add("Orientation", typeof(int));
			LabwareLot.Columns.Add("OptimizationTechnic", typeof(int));
			Tables.Add(LabwareLot);
			LabwareMeasTech = new DataTable("LabwareMeasTech");
			LabwareMeasTech.Columns.Add("MeasTech", typeof(int));
			Tables.Add(LabwareMeasTech);
		}

		public LabwareDataTable Labware { get; }
		public DataTable LabwareLot { get; }
		public DataTable LabwareMeasTech { get; }

		public class LabwareDataTable : DataTable
		{
			public LabwareDataTable() : base("Labware")
			{
				Columns.Add("GUID", typeof(string));
				Columns.Add("Name", typeof(string));
				Columns.Add("Notes", typeof(string));
				foreach (string name in new[] { "PlateLength_X", "PlateLength_Y", "PlateHeight_Z", "PlateHeightWithLid_Z", "DefaultReadingHeight_Z" })
					Columns.Add(name, typeof(double));
				foreach (string name in new[] { "Wells_X", "Wells_Y", "WellVolume", "WellBottomThickness", "LabelType", "WellShape", "WellBottomShape" })
					Columns.Add(name, typeof(int));
			}

			/// <summary>
			/// These two overrides make the table create LabwareRow objects, so its Rows can be
			/// cast to LabwareRow.
			/// </summary>
			protected override Type GetRowType() => typeof(LabwareRow);

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new LabwareRow(builder);

			/// <summary>
			/// Clone and Copy call this, so copies keep the typed table and row class.
			/// </summary>
			protected override DataTable CreateInstance() => new LabwareDataTable();
		}

		public class LabwareRow : DataRow
		{
			internal LabwareRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string GUID
			{
				// Casting a DBNull value throws, so check IsGUIDNull first.
				get { return (string)this["GUID"]; }
				set { this["GUID"] = value; }
			}

			public bool IsGUIDNull() => IsNull("GUID");
		}
	}
}
