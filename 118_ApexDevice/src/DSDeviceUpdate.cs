/*
 * Holds update records as an ADO.NET DataSet with a single UpdatePackage table of DeviceName and
 * DataVersion columns, and each row is read back through typed properties. The constructor creates
 * the table and adds it, so the schema exists before any row is added or loaded.
 */
using System;
using System.Data;

namespace Apex.Device
{
    /// <summary>
    /// Typed data set of "UpdateInfo.xml": one UpdatePackage row per update applied to a unit, with
    /// the unit's name and the data version written.
    /// </summary>
    [Serializable]
    public class DSDeviceUpdate : DataSet
    {
        public DSDeviceUpdate()
        {
            DataSetName = "DSDeviceUpdate";
            UpdatePackage = new UpdatePackageDataTable();
            Tables.Add(UpdatePackage);
        }

        public UpdatePackageDataTable UpdatePackage { get; }

        public class UpdatePackageDataTable : TypedTable<UpdatePackageRow>
        {
            public UpdatePackageDataTable() : base("UpdatePackage")
            {
                Columns.Add("DeviceName", typeof(string));
                Columns.Add("DataVersion", typeof(int));
            }

            /// <summary>
            /// Values are passed in column order, device name first and then version.
            /// </summary>
            public UpdatePackageRow AddUpdatePackageRow(string deviceName, int dataVersion) =>
                AddRow(deviceName, dataVersion);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new UpdatePackageRow(builder);

            protected override DataTable CreateInstance() => new UpdatePackageDataTable();
        }

        public class UpdatePackageRow : DataRow
        {
            internal UpdatePackageRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string DeviceName => (string)this["DeviceName"];
            /// <summary>
            /// Unboxing a DBNull DataVersion to int throws InvalidCastException, so a row must hold
            /// a version before this is read.
            /// </summary>
            public int DataVersion => (int)this["DataVersion"];
        }
    }
}
