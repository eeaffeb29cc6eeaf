/*
 * Builds an ADO.NET typed DataSet of seven tables, each defined by a table class that declares its
 * columns and a row class with typed accessors. The constructor adds the tables and then links
 * parent and child through TypedDataSet.AddNested, under the relation names that the row classes
 * pass to GetChildRows. Accessors that cast a column directly throw InvalidCastException on
 * DBNull, while the Text helper and Labels return null. Optional columns have Is...Null methods to
 * test first. The table classes override the row factory and CreateInstance so that rows and
 * copies stay typed.
 */
using System;
using System.Data;

namespace Apex.Device.Cartridges
{
    /// <summary>
    /// Typed data set of a cartridge definition file: one Cartridge row with its nested parameters,
    /// in-cartridge parameters, compatible instruments, filters and filter sets (each filter set
    /// lists its filters by FilterPos_Ref, a 1-based index into the Filter rows).
    /// </summary>
    [Serializable]
    public class DSCartridge : DataSet
    {
        /// <summary>
        /// The relation names set here must match the strings in the GetChildRows calls below; a
        /// renamed relation makes those getters throw at run time.
        /// </summary>
        public DSCartridge()
        {
            // DataSetName is also the root element name when the set is written or read as XML.
            DataSetName = "DSCartridge";
            Cartridge = new CartridgeDataTable();
            Parameter = new ParameterDataTable();
            InCartrigdeParameter = new InCartrigdeParameterDataTable();
            CompatibleWith = new CompatibleWithDataTable();
            Filter = new FilterDataTable();
            FilterSet = new FilterSetDataTable();
            FilterPos = new FilterPosDataTable();
            // Each table is added once, and the properties below return these same instances, so
            // Cartridge and Tables["Cartridge"] are one table.
            Tables.Add(Cartridge);
            Tables.Add(Parameter);
            Tables.Add(InCartrigdeParameter);
            Tables.Add(CompatibleWith);
            Tables.Add(Filter);
            Tables.Add(FilterSet);
            Tables.Add(FilterPos);
            // Filter and FilterSet both nest directly under Cartridge, and FilterPos nests under
            // FilterSet. No relation links FilterPos to Filter, so that link exists only through
            // the FilterPos_Ref value.
            TypedDataSet.AddNested(this, "Cartridge_Parameter", Cartridge, Parameter, "Cartridge_Id");
            TypedDataSet.AddNested(this, "Cartridge_InCartrigdeParameter", Cartridge, InCartrigdeParameter, "Cartridge_Id");
            TypedDataSet.AddNested(this, "Cartridge_CompatibleWith", Cartridge, CompatibleWith, "Cartridge_Id");
            TypedDataSet.AddNested(this, "Cartridge_Filter", Cartridge, Filter, "Cartridge_Id");
            TypedDataSet.AddNested(this, "Cartridge_FilterSet", Cartridge, FilterSet, "Cartridge_Id");
            TypedDataSet.AddNested(this, "FilterSet_FilterPos", FilterSet, FilterPos, "FilterSet_Id");
        }

        public CartridgeDataTable Cartridge { get; }
        public ParameterDataTable Parameter { get; }
        public InCartrigdeParameterDataTable InCartrigdeParameter { get; }
        public CompatibleWithDataTable CompatibleWith { get; }
        public FilterDataTable Filter { get; }
        public FilterSetDataTable FilterSet { get; }
        public FilterPosDataTable FilterPos { get; }

        public class CartridgeDataTable : TypedTable<CartridgeRow>
        {
            public CartridgeDataTable() : base("Cartridge")
            {
                // This column order is the order in which AddCartridgeRow fills values; inserting
                // a column here shifts every later argument.
                Columns.Add("Type", typeof(int));
                Columns.Add("Version", typeof(int));
                Columns.Add("Name", typeof(string));
                Columns.Add("NrOfPMTs", typeof(int));
                Columns.Add("SlotAffinity", typeof(int));
                Columns.Add("Levels", typeof(int));
                Columns.Add("SlotsNeeded", typeof(int));
                Columns.Add("LabelSerialNr", typeof(string));
                Columns.Add("DescriptiveName", typeof(string));
                Columns.Add("ManualInstall", typeof(bool));
                Columns.Add("SerialNr", typeof(string));
                Columns.Add("PlateFormats", typeof(int));
                Columns.Add("IconName", typeof(string));
                Columns.Add("CommercialGroupKey", typeof(string));
                Columns.Add("ExtendedEEPROM", typeof(bool));
                Columns.Add("IsBuiltIn", typeof(bool));
                Columns.Add("IsHidden", typeof(bool));
                // AddKey runs after the 17 declared columns; AddCartridgeRow passes 18 values, and
                // its trailing null follows those 17.
                AddKey("Cartridge_Id");
            }

            /// <summary>
            /// Example: AddCartridgeRow(3, 1, "A", …) stores 3 in Type, 1 in Version and "A" in
            /// Name, matching each argument to a column purely by position.
            /// </summary>
            public CartridgeRow AddCartridgeRow(int type, int version, string name, int nrOfPMTs, int slotAffinity, int levels,
                int slotsNeeded, string labelSerialNr, string descriptiveName, bool manualInstall, string serialNr, int plateFormats,
                string iconName, string commercialGroupKey, bool extendedEEPROM, bool isBuiltIn, bool isHidden) =>
                AddRow(type, version, name, nrOfPMTs, slotAffinity, levels, slotsNeeded, labelSerialNr, descriptiveName, manualInstall,
                    serialNr, plateFormats, iconName, commercialGroupKey, extendedEEPROM, isBuiltIn, isHidden, null);

            /// <summary>
            /// Overriding the row factory makes every row this table creates a CartridgeRow, so
            /// casting its rows to that type is valid; CreateInstance keeps clones of the table
            /// typed.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new CartridgeRow(builder);

            protected override DataTable CreateInstance() => new CartridgeDataTable();
        }

        public class CartridgeRow : DataRow
        {
            internal CartridgeRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Returns null for DBNull where a plain string cast would throw; Name, LabelSerialNr,
            /// DescriptiveName, SerialNr, IconName and CommercialGroupKey read through it.
            /// </summary>
            private string Text(string column) => IsNull(column) ? null : (string)this[column];

            /// <summary>
            /// Value-typed accessors cast directly and throw InvalidCastException when the column
            /// holds DBNull; where a matching Is...Null method exists, test it first.
            /// </summary>
            public int Type => (int)this["Type"];
            public int Version => (int)this["Version"];
            public string Name => Text("Name");
            public int NrOfPMTs => (int)this["NrOfPMTs"];
            public int SlotAffinity => (int)this["SlotAffinity"];
            public int Levels => (int)this["Levels"];
            public int SlotsNeeded => (int)this["SlotsNeeded"];
            public string LabelSerialNr => Text("LabelSerialNr");
            public string DescriptiveName => Text("DescriptiveName");
            public bool ManualInstall => (bool)this["ManualInstall"];
            public string SerialNr => Text("SerialNr");
            public int PlateFormats => (int)this["PlateFormats"];
            public string IconName => Text("IconName");
            public string CommercialGroupKey => Text("CommercialGroupKey");
            public bool ExtendedEEPROM => (bool)this["ExtendedEEPROM"];
            public bool IsBuiltIn => (bool)this["IsBuiltIn"];
            public bool IsHidden => (bool)this["IsHidden"];

            /// <summary>
            /// Null checks exist only for ManualInstall, PlateFormats, IconName,
            /// CommercialGroupKey, ExtendedEEPROM, IsBuiltIn and IsHidden; IconName and
            /// CommercialGroupKey also read as null directly.
            /// </summary>
            public bool IsManualInstallNull() => IsNull("ManualInstall");
            public bool IsPlateFormatsNull() => IsNull("PlateFormats");
            public bool IsIconNameNull() => IsNull("IconName");
            public bool IsCommercialGroupKeyNull() => IsNull("CommercialGroupKey");
            public bool IsExtendedEEPROMNull() => IsNull("ExtendedEEPROM");
            public bool IsIsBuiltInNull() => IsNull("IsBuiltIn");
            public bool IsIsHiddenNull() => IsNull("IsHidden");

            /// <summary>
            /// GetChildRows returns an empty array when no child rows exist. The cast applies to
            /// the array itself, so it holds only when that array was created with the child row
            /// type.
            /// </summary>
            public ParameterRow[] GetParameterRows() => (ParameterRow[])GetChildRows("Cartridge_Parameter");
            public InCartrigdeParameterRow[] GetInCartrigdeParameterRows() => (InCartrigdeParameterRow[])GetChildRows("Cartridge_InCartrigdeParameter");
            public CompatibleWithRow[] GetCompatibleWithRows() => (CompatibleWithRow[])GetChildRows("Cartridge_CompatibleWith");
        }

        /// <summary>
        /// Parameter makes no AddKey call, so nothing nests under it; its rows hang off a cartridge
        /// through the Cartridge_Parameter relation.
        /// </summary>
        public class ParameterDataTable : TypedTable<ParameterRow>
        {
            public ParameterDataTable() : base("Parameter")
            {
                Columns.Add("Name", typeof(string));
                Columns.Add("Description", typeof(string));
                Columns.Add("Type", typeof(string));
                Columns.Add("Value", typeof(string));
                Columns.Add("LegalValues", typeof(string));
                Columns.Add("Min", typeof(double));
                Columns.Add("Max", typeof(double));
                Columns.Add("Step", typeof(double));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new ParameterRow(builder);

            protected override DataTable CreateInstance() => new ParameterDataTable();
        }

        public class ParameterRow : DataRow
        {
            internal ParameterRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Every accessor here casts directly, and LegalValues is the only column with a null
            /// test, so the other columns must be present in each row that is read.
            /// </summary>
            public string Name => (string)this["Name"];
            public string Description => (string)this["Description"];
            public string Type => (string)this["Type"];
            public string Value => (string)this["Value"];
            public string LegalValues => (string)this["LegalValues"];
            public double Min => (double)this["Min"];
            public double Max => (double)this["Max"];
            public double Step => (double)this["Step"];

            public bool IsLegalValuesNull() => IsNull("LegalValues");
        }

        /// <summary>
        /// The table name is what XML elements are matched against when loading, so it must keep
        /// this exact spelling.
        /// </summary>
        public class InCartrigdeParameterDataTable : TypedTable<InCartrigdeParameterRow>
        {
            public InCartrigdeParameterDataTable() : base("InCartrigdeParameter")
            {
                Columns.Add("Position", typeof(int));
                Columns.Add("Name", typeof(string));
                Columns.Add("ConversionFactor", typeof(double));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new InCartrigdeParameterRow(builder);

            protected override DataTable CreateInstance() => new InCartrigdeParameterDataTable();
        }

        public class InCartrigdeParameterRow : DataRow
        {
            internal InCartrigdeParameterRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Position => (int)this["Position"];
            public string Name => (string)this["Name"];
            /// <summary>
            /// ConversionFactor is a double and, like Position and Name, throws when null.
            /// </summary>
            public double ConversionFactor => (double)this["ConversionFactor"];
        }

        public class CompatibleWithDataTable : TypedTable<CompatibleWithRow>
        {
            public CompatibleWithDataTable() : base("CompatibleWith")
            {
                // A cartridge can have several CompatibleWith rows, one for each instrument family
                // and version pair it lists.
                Columns.Add("InstrumentFamily", typeof(int));
                Columns.Add("InstrumentVersion", typeof(int));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new CompatibleWithRow(builder);

            protected override DataTable CreateInstance() => new CompatibleWithDataTable();
        }

        public class CompatibleWithRow : DataRow
        {
            internal CompatibleWithRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int InstrumentFamily => (int)this["InstrumentFamily"];
            public int InstrumentVersion => (int)this["InstrumentVersion"];
        }

        public class FilterDataTable : TypedTable<FilterRow>
        {
            public FilterDataTable() : base("Filter")
            {
                // All five filter columns are ints read by direct cast, so each must be present in
                // every row that is read.
                Columns.Add("Position", typeof(int));
                Columns.Add("Type", typeof(int));
                Columns.Add("ApplyTo", typeof(int));
                Columns.Add("WL", typeof(int));
                Columns.Add("Bandwidth", typeof(int));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new FilterRow(builder);

            protected override DataTable CreateInstance() => new FilterDataTable();
        }

        public class FilterRow : DataRow
        {
            internal FilterRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Position => (int)this["Position"];
            public int Type => (int)this["Type"];
            public int ApplyTo => (int)this["ApplyTo"];
            public int WL => (int)this["WL"];
            public int Bandwidth => (int)this["Bandwidth"];
        }

        public class FilterSetDataTable : TypedTable<FilterSetRow>
        {
            public FilterSetDataTable() : base("FilterSet")
            {
                Columns.Add("Name", typeof(string));
                Columns.Add("Labels", typeof(string));
                Columns.Add("PMT", typeof(int));
                // AddKey gives FilterSet the key under which the FilterSet_FilterPos relation
                // nests FilterPos rows.
                AddKey("FilterSet_Id");
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new FilterSetRow(builder);

            protected override DataTable CreateInstance() => new FilterSetDataTable();
        }

        public class FilterSetRow : DataRow
        {
            internal FilterSetRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Name => (string)this["Name"];
            /// <summary>
            /// Labels is the only FilterSetRow accessor that returns null for a missing value; Name
            /// and PMT throw.
            /// </summary>
            public string Labels => IsNull("Labels") ? null : (string)this["Labels"];
            public int PMT => (int)this["PMT"];

            /// <summary>
            /// Returns the filter set's FilterPos rows, or an empty array when the set lists no
            /// filters.
            /// </summary>
            public FilterPosRow[] GetFilterPosRows() => (FilterPosRow[])GetChildRows("FilterSet_FilterPos");
        }

        public class FilterPosDataTable : TypedTable<FilterPosRow>
        {
            public FilterPosDataTable() : base("FilterPos")
            {
                // There is one column per row: a filter set listing three filters has three
                // FilterPos rows, each holding one reference.
                Columns.Add("FilterPos_Ref", typeof(int));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new FilterPosRow(builder);

            protected override DataTable CreateInstance() => new FilterPosDataTable();
        }

        public class FilterPosRow : DataRow
        {
            internal FilterPosRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Example: a FilterPos_Ref of 3 selects the third Filter row of the same cartridge,
            /// which is index 2 in a zero-based array.
            /// </summary>
            public int FilterPos_Ref => (int)this["FilterPos_Ref"];
        }
    }
}
