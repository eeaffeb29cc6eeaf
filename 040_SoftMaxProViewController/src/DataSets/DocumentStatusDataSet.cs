/*
 * Holds the document status configuration as three linked tables: statuses, the moves allowed from
 * each status, and the permissions of each move. Rows are added top-down through the Add…Row
 * methods, each child row copying its parent's auto-numbered id. They are read back by walking
 * from a status row to its move rows and from a move row to its permission rows through the two
 * named relations. Each table builds rows of its own typed row class, and the casts in the add and
 * walk methods depend on that.
 */
using System;
using System.Data;

namespace SoftMaxPro.ViewController.DataSets
{
    /// <summary>
    /// Typed data set of the document status configuration file: the statuses, for each the
    /// statuses it may move to, and for each move the permissions that allow it.
    /// </summary>
    public class DocumentStatusDataSet : DataSet
    {
        public DocumentStatusDataSet()
        {
            DataSetName = "DocumentStatusDataSet";
            StatusTable = new StatusTableDataTable();
            StatusToSet = new StatusToSetDataTable();
            Permissions = new PermissionsDataTable();
            // The tables must belong to this data set before the relations below are added,
            // because a relation links columns of tables in the same data set.
            Tables.Add(StatusTable);
            Tables.Add(StatusToSet);
            Tables.Add(Permissions);
            // Relations added this way also create constraints: each parent id must be unique, and
            // a child row whose parent id matches no parent row is refused when it is added.
            Relations.Add("StatusTable_StatusToSet", StatusTable.StatusTable_IdColumn, StatusToSet.StatusTable_IdColumn);
            Relations.Add("StatusToSet_Permissions", StatusToSet.StatusToSet_IdColumn, Permissions.StatusToSet_IdColumn);
        }

        public StatusTableDataTable StatusTable { get; }

        public StatusToSetDataTable StatusToSet { get; }

        public PermissionsDataTable Permissions { get; }

        public class StatusTableDataTable : DataTable
        {
            public StatusTableDataTable() : base("StatusTable")
            {
                StatusTable_IdColumn = Columns.Add("StatusTable_Id", typeof(int));
                // With the default seed of zero and step of one, the first status row gets id 0
                // and the next gets 1; child rows copy these ids.
                StatusTable_IdColumn.AutoIncrement = true;
                Columns.Add("ActualStates", typeof(long));
                Columns.Add("ActualStatesName", typeof(string));
                PrimaryKey = new[] { StatusTable_IdColumn };
            }

            public DataColumn StatusTable_IdColumn { get; }

            public StatusTableRow AddStatusTableRow(long actualStates, string actualStatesName)
            {
                // NewRow goes through NewRowFromBuilder, so it returns a StatusTableRow and this
                // cast holds; the id is left to the auto-increment.
                var row = (StatusTableRow)NewRow();
                row["ActualStates"] = actualStates;
                row["ActualStatesName"] = actualStatesName;
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType()
            {
                return typeof(StatusTableRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new StatusTableRow(builder);
            }
        }

        public class StatusToSetDataTable : DataTable
        {
            public StatusToSetDataTable() : base("StatusToSet")
            {
                StatusToSet_IdColumn = Columns.Add("StatusToSet_Id", typeof(int));
                StatusToSet_IdColumn.AutoIncrement = true;
                StatusTable_IdColumn = Columns.Add("StatusTable_Id", typeof(int));
                Columns.Add("NewStatus", typeof(long));
                Columns.Add("NewStatusName", typeof(string));
                Columns.Add("CommentRequired", typeof(bool));
                PrimaryKey = new[] { StatusToSet_IdColumn };
            }

            public DataColumn StatusToSet_IdColumn { get; }

            public DataColumn StatusTable_IdColumn { get; }

            public StatusToSetRow AddStatusToSetRow(StatusTableRow parentStatusTableRow, long newStatus, string newStatusName, bool commentRequired)
            {
                var row = (StatusToSetRow)NewRow();
                // The link to the status is only this copied id; if the id matches no row in
                // StatusTable, Rows.Add fails under the relation's constraint.
                row["StatusTable_Id"] = parentStatusTableRow["StatusTable_Id"];
                row["NewStatus"] = newStatus;
                row["NewStatusName"] = newStatusName;
                row["CommentRequired"] = commentRequired;
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType()
            {
                return typeof(StatusToSetRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new StatusToSetRow(builder);
            }
        }

        public class PermissionsDataTable : DataTable
        {
            public PermissionsDataTable() : base("Permissions")
            {
                // Permissions has no primary key or id of its own, so the same permission can be
                // listed twice for one move.
                StatusToSet_IdColumn = Columns.Add("StatusToSet_Id", typeof(int));
                Columns.Add("Permission", typeof(long));
                Columns.Add("PermissionName", typeof(string));
            }

            public DataColumn StatusToSet_IdColumn { get; }

            public PermissionsRow AddPermissionsRow(StatusToSetRow parentStatusToSetRow, long permission, string permissionName)
            {
                var row = (PermissionsRow)NewRow();
                row["StatusToSet_Id"] = parentStatusToSetRow["StatusToSet_Id"];
                row["Permission"] = permission;
                row["PermissionName"] = permissionName;
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType()
            {
                return typeof(PermissionsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PermissionsRow(builder);
            }
        }

        public class StatusTableRow : DataRow
        {
            internal StatusTableRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The cast throws InvalidCastException when the stored value is DBNull, as it can be
            /// in a row not built by AddStatusTableRow.
            /// </summary>
            public long ActualStates => (long)this["ActualStates"];

            public StatusToSetRow[] GetStatusToSetRows()
            {
                // Follows the StatusTable_StatusToSet relation, so only move rows carrying this
                // status's id are returned.
                return (StatusToSetRow[])GetChildRows("StatusTable_StatusToSet");
            }
        }

        public class StatusToSetRow : DataRow
        {
            internal StatusToSetRow(DataRowBuilder builder) : base(builder)
            {
            }

            public long NewStatus => (long)this["NewStatus"];

            public bool CommentRequired => (bool)this["CommentRequired"];

            public PermissionsRow[] GetPermissionsRows()
            {
                // Only permission rows whose StatusToSet_Id equals this move's id are returned.
                return (PermissionsRow[])GetChildRows("StatusToSet_Permissions");
            }
        }

        public class PermissionsRow : DataRow
        {
            internal PermissionsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public long Permission => (long)this["Permission"];
        }
    }
}
