/*
 * Builds a typed DataSet as a four-level chain: Technique, then a Cartridges group, then
 * Cartridge, then FilterSet, with each child table nested under its parent by
 * TypedDataSet.AddNested. Reaching a technique's cartridges takes two steps: GetCartridgesRows,
 * then GetCartridgeRows on each group. These Cartridge and FilterSet classes are separate from
 * those in DSCartridge and hold fewer columns. Their Main and Position accessors default missing
 * values instead of throwing.
 */
using System;
using System.Data;

namespace Apex.Device.Cartridges
{
    /// <summary>
    /// Typed data set of the technique file "techniques.mbuilder": each Technique row names the
    /// method class that implements it and nests one Cartridges group listing the cartridges (type,
    /// version, main or dependent, fixed slot) it needs, each with the filter sets it offers.
    /// </summary>
    [Serializable]
    public class DSMethodBuilder : DataSet
    {
        /// <summary>
        /// The relation names here must match the GetChildRows strings in the row classes, because
        /// GetChildRows throws on an unknown name.
        /// </summary>
        public DSMethodBuilder()
        {
            DataSetName = "DSMethodBuilder";
            Technique = new TechniqueDataTable();
            Cartridges = new CartridgesDataTable();
            Cartridge = new CartridgeDataTable();
            FilterSet = new FilterSetDataTable();
            Tables.Add(Technique);
            Tables.Add(Cartridges);
            Tables.Add(Cartridge);
            Tables.Add(FilterSet);
            // Only the first three tables are parents, so only they call AddKey; FilterSet is a
            // leaf.
            TypedDataSet.AddNested(this, "Technique_Cartridges", Technique, Cartridges, "Technique_Id");
            TypedDataSet.AddNested(this, "Cartridges_Cartridge", Cartridges, Cartridge, "Cartridges_Id");
            TypedDataSet.AddNested(this, "Cartridge_FilterSet", Cartridge, FilterSet, "Cartridge_Id");
        }

        public TechniqueDataTable Technique { get; }
        public CartridgesDataTable Cartridges { get; }
        public CartridgeDataTable Cartridge { get; }
        public FilterSetDataTable FilterSet { get; }

        public class TechniqueDataTable : TypedTable<TechniqueRow>
        {
            public TechniqueDataTable() : base("Technique")
            {
                // Type and MeasTypes are ints read by direct cast, so each Technique row must
                // carry both.
                Columns.Add("Type", typeof(int));
                Columns.Add("MeasTypes", typeof(int));
                // Both implementation columns are strings read by direct cast, so a null throws
                // rather than reading as null.
                Columns.Add("ImplementingAssembly", typeof(string));
                Columns.Add("ImplementingType", typeof(string));
                Columns.Add("IsVisible", typeof(bool));
                AddKey("Technique_Id");
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new TechniqueRow(builder);

            protected override DataTable CreateInstance() => new TechniqueDataTable();
        }

        public class TechniqueRow : DataRow
        {
            internal TechniqueRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Type => (int)this["Type"];
            public int MeasTypes => (int)this["MeasTypes"];
            public string ImplementingAssembly => (string)this["ImplementingAssembly"];
            public string ImplementingType => (string)this["ImplementingType"];
            /// <summary>
            /// IsVisible throws on DBNull; test IsIsVisibleNull first, since IsVisible is the
            /// technique column with a null test.
            /// </summary>
            public bool IsVisible => (bool)this["IsVisible"];

            public bool IsIsVisibleNull() => IsNull("IsVisible");

            public CartridgesRow[] GetCartridgesRows() => (CartridgesRow[])GetChildRows("Technique_Cartridges");
        }

        public class CartridgesDataTable : TypedTable<CartridgesRow>
        {
            /// <summary>
            /// Cartridges declares no data columns, only AddKey; its rows serve to group Cartridge
            /// children under one technique.
            /// </summary>
            public CartridgesDataTable() : base("Cartridges")
            {
                AddKey("Cartridges_Id");
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new CartridgesRow(builder);

            protected override DataTable CreateInstance() => new CartridgesDataTable();
        }

        public class CartridgesRow : DataRow
        {
            internal CartridgesRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Returns the group's Cartridge rows, or an empty array when none are listed.
            /// </summary>
            public CartridgeRow[] GetCartridgeRows() => (CartridgeRow[])GetChildRows("Cartridges_Cartridge");
        }

        public class CartridgeDataTable : TypedTable<CartridgeRow>
        {
            public CartridgeDataTable() : base("Cartridge")
            {
                Columns.Add("Type", typeof(int));
                Columns.Add("Version", typeof(int));
                // Main and Position may be left empty; the row accessors read an empty Main as
                // false and an empty Position as 0.
                Columns.Add("Main", typeof(bool));
                Columns.Add("Position", typeof(int));
                AddKey("Cartridge_Id");
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new CartridgeRow(builder);

            protected override DataTable CreateInstance() => new CartridgeDataTable();
        }

        public class CartridgeRow : DataRow
        {
            internal CartridgeRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Type => (int)this["Type"];
            public int Version => (int)this["Version"];
            /// <summary>
            /// A cartridge is a dependent one unless marked main, and may sit in any slot unless a
            /// Position above 0 is given.
            /// </summary>
            public bool Main => !IsNull("Main") && (bool)this["Main"];
            /// <summary>
            /// Example: a missing Position and an explicit 0 both read as 0, so this accessor
            /// cannot tell the two apart.
            /// </summary>
            public int Position => IsNull("Position") ? 0 : (int)this["Position"];

            /// <summary>
            /// Returns the filter sets this cartridge offers, or an empty array when it lists none.
            /// </summary>
            public FilterSetRow[] GetFilterSetRows() => (FilterSetRow[])GetChildRows("Cartridge_FilterSet");
        }

        public class FilterSetDataTable : TypedTable<FilterSetRow>
        {
            public FilterSetDataTable() : base("FilterSet")
            {
                // FilterSet here has only a Name, unlike the DSCartridge filter set, which also
                // has Labels and PMT.
                Columns.Add("Name", typeof(string));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new FilterSetRow(builder);

            protected override DataTable CreateInstance() => new FilterSetDataTable();
        }

        public class FilterSetRow : DataRow
        {
            internal FilterSetRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Name casts directly, so reading a FilterSet row without a name throws.
            /// </summary>
            public string Name => (string)this["Name"];
        }
    }
}
