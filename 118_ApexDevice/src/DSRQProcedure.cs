/*
 * Keeps a transport-lock procedure record in a DataSet with one RQProcedure table of six string
 * columns: Customer, Engineer, RMA, Reason, Instrument and SerialNr.
 */
using System;
using System.Data;

namespace Apex.Device
{
    /// <summary>
    /// Typed data set of a transport-lock (RQ) procedure record: who locked which instrument and
    /// why, turned into an HTML report.
    /// </summary>
    [Serializable]
    public class DSRQProcedure : DataSet
    {
        public DSRQProcedure()
        {
            DataSetName = "DSRQProcedure";
            RQProcedure = new RQProcedureDataTable();
            Tables.Add(RQProcedure);
        }

        public RQProcedureDataTable RQProcedure { get; }

        public class RQProcedureDataTable : TypedTable<RQProcedureRow>
        {
            public RQProcedureDataTable() : base("RQProcedure")
            {
                Columns.Add("Customer", typeof(string));
                Columns.Add("Engineer", typeof(string));
                Columns.Add("RMA", typeof(string));
                Columns.Add("Reason", typeof(string));
                Columns.Add("Instrument", typeof(string));
                Columns.Add("SerialNr", typeof(string));
            }

            /// <summary>
            /// The arguments are stored by position in column order. Since every column is a
            /// string, two arguments passed in the wrong order land in the wrong columns with no
            /// error.
            /// </summary>
            public RQProcedureRow AddRQProcedureRow(string customer, string engineer, string rma, string reason, string instrument, string serialNr) =>
                AddRow(customer, engineer, rma, reason, instrument, serialNr);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new RQProcedureRow(builder);

            protected override DataTable CreateInstance() => new RQProcedureDataTable();
        }

        /// <summary>
        /// The row has no typed properties, so values are read through the indexer by column name,
        /// e.g. row["RMA"], and a missing value comes back as DBNull rather than null.
        /// </summary>
        public class RQProcedureRow : DataRow
        {
            internal RQProcedureRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}
