using System;
using System.Data;

namespace SoftMaxPro.ParadigmPlugIn.UpdateUtility
{
    /// <summary>
    /// Typed data set of the "SystemUpdater\&lt;name&gt;.xml" package files: one UpdatePackage row per
    /// device, with the versions and files of its firmware, PIC, boot loader and EEPROM.
    /// </summary>
    [Serializable]
    public class DSSysItems : DataSet
    {
        public DSSysItems()
        {
            DataSetName = "DSSysItems";
            UpdatePackage = new UpdatePackageDataTable();
            Tables.Add(UpdatePackage);
        }

        public UpdatePackageDataTable UpdatePackage { get; }

        public class UpdatePackageDataTable : DataTable
        {
            public UpdatePackageDataTable() : base("UpdatePackage")
            {
                foreach (string name in new[] { "DeviceName", "FWVersion", "FWFile", "PICVersion", "PICFile", "BootVer", "BootFile", "EEPROMFile" })
                {
                    Columns.Add(name, typeof(string));
                }
            }

            protected override Type GetRowType() => typeof(UpdatePackageRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new UpdatePackageRow(builder);

            protected override DataTable CreateInstance() => new UpdatePackageDataTable();
        }

        public class UpdatePackageRow : DataRow
        {
            internal UpdatePackageRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string DeviceName => IsNull("DeviceName") ? null : (string)this["DeviceName"];
            public string FWVersion => (string)this["FWVersion"];
            public string FWFile => (string)this["FWFile"];
            public string PICVersion => (string)this["PICVersion"];
            public string PICFile => (string)this["PICFile"];
            public string BootVer => (string)this["BootVer"];
            public string BootFile => (string)this["BootFile"];
            public string EEPROMFile => (string)this["EEPROMFile"];

            public bool IsFWVersionNull() => IsNull("FWVersion");
            public bool IsFWFileNull() => IsNull("FWFile");
            public bool IsPICVersionNull() => IsNull("PICVersion");
            public bool IsPICFileNull() => IsNull("PICFile");
            public bool IsBootVerNull() => IsNull("BootVer");
            public bool IsBootFileNull() => IsNull("BootFile");
            public bool IsEEPROMFileNull() => IsNull("EEPROMFile");
        }
    }
}
