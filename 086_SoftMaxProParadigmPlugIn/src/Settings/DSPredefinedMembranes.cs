/*
 * Builds a typed DataSet with a single table, General, whose overrides make every row a
 * GeneralRow. The constructor adds the table, whose own constructor defines the columns. Row
 * properties cast the stored cell to the column type, and the Is...Null methods let callers test a
 * cell for DBNull first.
 */
using System;
using System.Data;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    /// <summary>
    /// Typed data set of "PredefinedMembraneScan.xml": one General row per predefined membrane, its
    /// position and size and its preferred reading heights in thousandths of a millimetre.
    /// </summary>
    [Serializable]
    public class DSPredefinedMembranes : DataSet
    {
        public DSPredefinedMembranes()
        {
            DataSetName = "DSPredefinedMembranes";
            // Adding the table to Tables makes it part of the set when data is read or written;
            // General keeps the same instance.
            General = new GeneralDataTable();
            Tables.Add(General);
        }

        public GeneralDataTable General { get; }

        public class GeneralDataTable : DataTable
        {
            public GeneralDataTable() : base("General")
            {
                // Index is the only column without a matching Is...Null method.
                Columns.Add("Index", typeof(int));
                Columns.Add("Name", typeof(string));
                // The six measures share the double type and follow Index and Name in this array's
                // order.
                foreach (string name in new[] { "Top", "Left", "Width", "Height", "PreferredReadingHeight", "PreferredReadingHeightSpectraMax_iD5" })
                {
                    Columns.Add(name, typeof(double));
                }
                Columns.Add("IsPreDefined", typeof(bool));
                Columns.Add("IsDefault", typeof(bool));
            }

            /// <summary>
            /// Together with NewRowFromBuilder this makes NewRow and loaded rows be GeneralRow, so
            /// General's rows can be cast to it.
            /// </summary>
            protected override Type GetRowType() => typeof(GeneralRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new GeneralRow(builder);

            /// <summary>
            /// Lets Clone and Copy of the table create a GeneralDataTable, which comes with the
            /// same columns.
            /// </summary>
            protected override DataTable CreateInstance() => new GeneralDataTable();
        }

        public class GeneralRow : DataRow
        {
            internal GeneralRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each property casts the cell directly; a DBNull cell throws InvalidCastException, so
            /// check the matching Is...Null method first.
            /// </summary>
            public int Index => (int)this["Index"];
            public string Name => (string)this["Name"];
            public double Top => (double)this["Top"];
            public double Left => (double)this["Left"];
            public double Width => (double)this["Width"];
            public double Height => (double)this["Height"];
            public double PreferredReadingHeight => (double)this["PreferredReadingHeight"];
            public double PreferredReadingHeightSpectraMax_iD5 => (double)this["PreferredReadingHeightSpectraMax_iD5"];
            public bool IsPreDefined => (bool)this["IsPreDefined"];
            public bool IsDefault => (bool)this["IsDefault"];

            public bool IsNameNull() => IsNull("Name");
            public bool IsTopNull() => IsNull("Top");
            public bool IsLeftNull() => IsNull("Left");
            public bool IsWidthNull() => IsNull("Width");
            public bool IsHeightNull() => IsNull("Height");
            public bool IsPreferredReadingHeightNull() => IsNull("PreferredReadingHeight");
            public bool IsPreferredReadingHeightSpectraMax_iD5Null() => IsNull("PreferredReadingHeightSpectraMax_iD5");
            public bool IsIsPreDefinedNull() => IsNull("IsPreDefined");
            public bool IsIsDefaultNull() => IsNull("IsDefault");
        }
    }
}
