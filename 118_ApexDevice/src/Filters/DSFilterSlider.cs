/*
 * Describes filter sliders in a DataSet of two tables: MeasFilterSlider, keyed by an auto-numbered
 * Index, and Filter, whose Index_Slider holds the Index of the slider that carries the filter. A
 * DataRelation joins the two tables, so a filter row reaches its slider and a slider reaches its
 * filters. Rows can be added from values, or by creating a detached row, setting its properties
 * and then adding it. Getters unbox columns directly; only the nullable columns have Is...Null
 * checks or a null result.
 */
using System;
using System.Data;

namespace Apex.Device.Filters
{
    /// <summary>
    /// Typed data set of a slide definition file ("*.xml" in the filters folder): MeasFilterSlider
    /// rows (one per slider) and Filter rows, each linked to its slider by Index_Slider.
    /// </summary>
    [Serializable]
    public class DSFilterSlider : DataSet
    {
        public DSFilterSlider()
        {
            DataSetName = "DSFilterSlider";
            MeasFilterSlider = new MeasFilterSliderDataTable();
            Filter = new FilterDataTable();
            Tables.Add(MeasFilterSlider);
            Tables.Add(Filter);
            // The relation also creates a foreign-key constraint, so adding a Filter row whose
            // Index_Slider matches no slider Index throws, while a null Index_Slider is accepted.
            Relations.Add(new DataRelation("MeasFilterSlider_Filter", MeasFilterSlider.Columns["Index"], Filter.Columns["Index_Slider"]));
        }

        public MeasFilterSliderDataTable MeasFilterSlider { get; }

        public FilterDataTable Filter { get; }

        public class MeasFilterSliderDataTable : TypedTable<MeasFilterSliderRow>
        {
            public MeasFilterSliderDataTable() : base("MeasFilterSlider")
            {
                var index = Columns.Add("Index", typeof(int));
                // With the default seed 0 and step 1, sliders added without an Index are numbered
                // 0, 1, 2 in the order they are added.
                index.AutoIncrement = true;
                Columns.Add("ID", typeof(int));
                Columns.Add("Name", typeof(string));
                Columns.Add("Type", typeof(int));
                Columns.Add("IsStandard", typeof(bool));
                PrimaryKey = new[] { index };
            }

            /// <summary>
            /// The row stays detached until AddMeasFilterSliderRow(row) adds it. Columns left unset
            /// stay DBNull, and their getters then throw.
            /// </summary>
            public MeasFilterSliderRow NewMeasFilterSliderRow() => (MeasFilterSliderRow)NewRow();

            public void AddMeasFilterSliderRow(MeasFilterSliderRow row) => Rows.Add(row);

            /// <summary>
            /// The null stands for Index, which the auto-increment column then fills.
            /// </summary>
            public MeasFilterSliderRow AddMeasFilterSliderRow(int id, string name, int type, bool isStandard) =>
                AddRow(null, id, name, type, isStandard);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new MeasFilterSliderRow(builder);

            protected override DataTable CreateInstance() => new MeasFilterSliderDataTable();
        }

        public class MeasFilterSliderRow : DataRow
        {
            internal MeasFilterSliderRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Index => (int)this["Index"];
            public int ID { get => (int)this["ID"]; set => this["ID"] = value; }
            public string Name { get => (string)this["Name"]; set => this["Name"] = value; }
            public int Type { get => (int)this["Type"]; set => this["Type"] = value; }
            public bool IsStandard { get => (bool)this["IsStandard"]; set => this["IsStandard"] = value; }

            public bool IsIsStandardNull() => IsNull("IsStandard");

            /// <summary>
            /// Returns the filters whose Index_Slider equals this slider's Index; the result is an
            /// empty array, not null, when the slider carries none.
            /// </summary>
            public FilterRow[] GetFilterRows() => (FilterRow[])GetChildRows("MeasFilterSlider_Filter");
        }

        public class FilterDataTable : TypedTable<FilterRow>
        {
            public FilterDataTable() : base("Filter")
            {
                Columns.Add("Position", typeof(int));
                Columns.Add("ApplyTo", typeof(int));
                // WL is stored as ushort, so a wavelength must fit in 0 to 65535.
                Columns.Add("WL", typeof(ushort));
                Columns.Add("Name", typeof(string));
                Columns.Add("Bandwidth", typeof(int));
                Columns.Add("Index_Slider", typeof(int));
                Columns.Add("IsStandard", typeof(bool));
                Columns.Add("FixPosition", typeof(bool));
                Columns.Add("MDNumber", typeof(string));
            }

            public FilterRow NewFilterRow() => (FilterRow)NewRow();

            public void AddFilterRow(FilterRow row) => Rows.Add(row);

            /// <summary>
            /// The parent's Index is copied into Index_Slider, so the slider must already be in its
            /// table, or the relation's constraint rejects the row. A null parent throws
            /// NullReferenceException.
            /// </summary>
            public FilterRow AddFilterRow(int position, int applyTo, ushort wl, string name, int bandwidth,
                MeasFilterSliderRow parentMeasFilterSliderRow, bool isStandard, bool fixPosition, string mdNumber) =>
                AddRow(position, applyTo, wl, name, bandwidth, parentMeasFilterSliderRow.Index, isStandard, fixPosition, mdNumber);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new FilterRow(builder);

            protected override DataTable CreateInstance() => new FilterDataTable();
        }

        public class FilterRow : DataRow
        {
            internal FilterRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Position { get => (int)this["Position"]; set => this["Position"] = value; }
            public int ApplyTo { get => (int)this["ApplyTo"]; set => this["ApplyTo"] = value; }
            public ushort WL { get => (ushort)this["WL"]; set => this["WL"] = value; }
            public string Name { get => (string)this["Name"]; set => this["Name"] = value; }
            public int Bandwidth { get => (int)this["Bandwidth"]; set => this["Bandwidth"] = value; }
            public int Index_Slider { get => (int)this["Index_Slider"]; set => this["Index_Slider"] = value; }
            public bool IsStandard { get => (bool)this["IsStandard"]; set => this["IsStandard"] = value; }
            public bool FixPosition { get => (bool)this["FixPosition"]; set => this["FixPosition"] = value; }
            /// <summary>
            /// Order number; files written before it existed have none, which reads as null.
            /// </summary>
            public string MDNumber { get => IsNull("MDNumber") ? null : (string)this["MDNumber"]; set => this["MDNumber"] = value; }

            /// <summary>
            /// These guard the getters of Bandwidth, IsStandard and FixPosition, which throw
            /// InvalidCastException on DBNull, for instance when a file leaves those values out.
            /// </summary>
            public bool IsBandwidthNull() => IsNull("Bandwidth");
            public bool IsIsStandardNull() => IsNull("IsStandard");
            public bool IsFixPositionNull() => IsNull("FixPosition");

            /// <summary>
            /// Null when Index_Slider is DBNull or matches no slider.
            /// </summary>
            public MeasFilterSliderRow MeasFilterSliderRow => (MeasFilterSliderRow)GetParentRow("MeasFilterSlider_Filter");
        }
    }
}
