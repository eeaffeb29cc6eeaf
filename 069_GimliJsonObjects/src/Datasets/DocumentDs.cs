/*
 * Defines a typed DataSet of nine tables for a stored protocol document, arranged as a tree:
 * document, experiments, plates, then per plate its settings and snapshots, then per settings its
 * parameters and microplate data, and per snapshot its settings and well data. Each table class
 * builds its columns in its constructor and makes the table create its own typed row class. Each
 * row class offers read-only typed getters and walks down the tree through named relations. The
 * constructor must add the tables before the relations, and while constraints are enforced a child
 * row can only be added once its parent row exists.
 */
using System;
using System.Data;

namespace Gimli.JsonObjects.Datasets
{
    /// <summary>
    /// Typed DataSet of a protocol document as stored in the DB: the document, its experiments,
    /// plates, plate settings with their parameters and microplate, and the snapshots with their
    /// settings and wells. Only the tables, columns and relations that LoadDocumentFromDataSet uses.
    /// </summary>
    public class DocumentDs : DataSet
    {
        /// <summary>
        /// One instance per table, created in the constructor and not reassigned anywhere in this
        /// class, so the properties below always return the same table that sits in Tables and that
        /// the relations point at.
        /// </summary>
        private DocumentGeneralDataTable _documentGeneral;
        private ExperimentsDataTable _experiments;
        private PlatesDataTable _plates;
        private SettingsDataTable _settings;
        private SettingsParameterDataTable _settingsParameter;
        private MicroplateDataTable _microplate;
        private SnapShotsDataTable _snapShots;
        private SnapshotSettingsDataTable _snapshotSettings;
        private WellSerializationDataTable _wellSerialization;

        /// <summary>
        /// Builds the tables, adds them, then links them with eight relations whose names are the
        /// strings the row classes pass to GetChildRows; renaming one side without the other breaks
        /// those lookups.
        /// </summary>
        public DocumentDs()
        {
            DataSetName = "DocumentDs";
            _documentGeneral = new DocumentGeneralDataTable();
            _experiments = new ExperimentsDataTable();
            _plates = new PlatesDataTable();
            _settings = new SettingsDataTable();
            _settingsParameter = new SettingsParameterDataTable();
            _microplate = new MicroplateDataTable();
            _snapShots = new SnapShotsDataTable();
            _snapshotSettings = new SnapshotSettingsDataTable();
            _wellSerialization = new WellSerializationDataTable();
            // Tables go in before any relation, since a relation can only link columns of tables
            // that already belong to this DataSet.
            Tables.Add(_documentGeneral);
            Tables.Add(_experiments);
            Tables.Add(_plates);
            Tables.Add(_settings);
            Tables.Add(_settingsParameter);
            Tables.Add(_microplate);
            Tables.Add(_snapShots);
            Tables.Add(_snapshotSettings);
            Tables.Add(_wellSerialization);
            // Relations.Add with two columns also creates constraints by default: the parent
            // column must be unique (each one here is already a primary key) and the child column
            // gets a foreign key with cascading update and delete. While EnforceConstraints is
            // true, adding an Experiments row whose DocumentId has no DocumentGeneral row fails,
            // and deleting a DocumentGeneral row deletes its experiments; a null child key is
            // allowed.
            Relations.Add("DocumentGeneral_Experiments", _documentGeneral.Columns["Id"], _experiments.Columns["DocumentId"]);
            // The parent column is ExperiemtnGuid in Experiments while the child column is
            // ExperimentGuid in Plates; each string lookup must use the name exactly as its table
            // defines it.
            Relations.Add("Experiments_Plates", _experiments.Columns["ExperiemtnGuid"], _plates.Columns["ExperimentGuid"]);
            Relations.Add("Plates_Settings", _plates.Columns["PlateGuid"], _settings.Columns["PlateGuid"]);
            Relations.Add("Settings_SettingsParameter", _settings.Columns["Id"], _settingsParameter.Columns["SettingsId"]);
            Relations.Add("Settings_Microplate", _settings.Columns["Id"], _microplate.Columns["SettingsId"]);
            // Plates is parent of two relations: both Settings and SnapShots hang off PlateGuid,
            // so a plate row reaches both through its own key.
            Relations.Add("Plates_SnapShots", _plates.Columns["PlateGuid"], _snapShots.Columns["PlateGuid"]);
            Relations.Add("SnapShots_SnapshotSettings", _snapShots.Columns["Id"], _snapshotSettings.Columns["SnapShotId"]);
            Relations.Add("SnapShots_WellSerialization", _snapShots.Columns["Id"], _wellSerialization.Columns["SnapShotId"]);
        }

        /// <summary>
        /// Typed access to each table; with no setters, callers fill and read the same instances
        /// the constructor created.
        /// </summary>
        public DocumentGeneralDataTable DocumentGeneral
        {
            get { return _documentGeneral; }
        }

        public ExperimentsDataTable Experiments
        {
            get { return _experiments; }
        }

        public PlatesDataTable Plates
        {
            get { return _plates; }
        }

        public SettingsDataTable Settings
        {
            get { return _settings; }
        }

        public SettingsParameterDataTable SettingsParameter
        {
            get { return _settingsParameter; }
        }

        public MicroplateDataTable Microplate
        {
            get { return _microplate; }
        }

        public SnapShotsDataTable SnapShots
        {
            get { return _snapShots; }
        }

        public SnapshotSettingsDataTable SnapshotSettings
        {
            get { return _snapshotSettings; }
        }

        public WellSerializationDataTable WellSerialization
        {
            get { return _wellSerialization; }
        }

        /// <summary>
        /// Holds the document's general data; its Id is the parent key of Experiments.DocumentId.
        /// </summary>
        public class DocumentGeneralDataTable : DataTable
        {
            public DocumentGeneralDataTable() : base("DocumentGeneral")
            {
                // Columns.Add returns the new column, so this adds Id and makes it the primary key
                // in one step; a primary key column is unique and rejects nulls, so a second row
                // with the same Id fails.
                PrimaryKey = new[] { Columns.Add("Id", typeof(Guid)) };
                Columns.Add("ProtoclName", typeof(string));
                Columns.Add("DisplayName", typeof(string));
                Columns.Add("Timestamp", typeof(DateTime));
                Columns.Add("IsSynchronized", typeof(bool));
                Columns.Add("HasData", typeof(bool));
                Columns.Add("NumberOfPlates", typeof(int));
                Columns.Add("PercentMeasured", typeof(int));
                Columns.Add("UserId", typeof(Guid));
                Columns.Add("Notes", typeof(string));
                Columns.Add("IsProtected", typeof(bool));
                // LastUsedDate and PinDate are stored as long numbers, not as DateTime like
                // Timestamp.
                Columns.Add("LastUsedDate", typeof(long));
                Columns.Add("IsPinned", typeof(bool));
                // PinSlot and PinName may hold null; the row class has IsPinSlotNull and
                // IsPinNameNull for them.
                Columns.Add("PinSlot", typeof(int));
                Columns.Add("PinName", typeof(string));
                Columns.Add("Category", typeof(string));
                Columns.Add("PinDate", typeof(long));
                Columns.Add("Version", typeof(string));
            }

            /// <summary>
            /// Reports DocumentGeneralRow as the row type, so the row arrays DataTable builds for
            /// this table have that element type; the typed array casts in the row classes rely on
            /// this override in each table.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(DocumentGeneralRow);
            }

            /// <summary>
            /// Called whenever the table makes a row, through NewRow or loading, so every row in
            /// the table is a DocumentGeneralRow and its typed getters work.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DocumentGeneralRow(builder);
            }
        }

        public class ExperimentsDataTable : DataTable
        {
            public ExperimentsDataTable() : base("Experiments")
            {
                // The key column is ExperiemtnGuid; Plates.ExperimentGuid refers to it.
                PrimaryKey = new[] { Columns.Add("ExperiemtnGuid", typeof(Guid)) };
                Columns.Add("DocumentId", typeof(Guid));
                Columns.Add("ExperimentName", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(ExperimentsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ExperimentsRow(builder);
            }
        }

        public class PlatesDataTable : DataTable
        {
            public PlatesDataTable() : base("Plates")
            {
                // PlateGuid is both the key and the parent column of the Plates_Settings and
                // Plates_SnapShots relations.
                PrimaryKey = new[] { Columns.Add("PlateGuid", typeof(Guid)) };
                Columns.Add("ExperimentGuid", typeof(Guid));
                Columns.Add("PlateName", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(PlatesRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PlatesRow(builder);
            }
        }

        public class SettingsDataTable : DataTable
        {
            public SettingsDataTable() : base("Settings")
            {
                // Settings has only its key and PlateGuid; its content sits in SettingsParameter
                // and Microplate rows keyed by SettingsId.
                PrimaryKey = new[] { Columns.Add("Id", typeof(Guid)) };
                Columns.Add("PlateGuid", typeof(Guid));
            }

            protected override Type GetRowType()
            {
                return typeof(SettingsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SettingsRow(builder);
            }
        }

        public class SettingsParameterDataTable : DataTable
        {
            public SettingsParameterDataTable() : base("SettingsParameter")
            {
                // No primary key here, so duplicate Name entries for one SettingsId are not
                // rejected; rows are found through the relation, not by key.
                Columns.Add("SettingsId", typeof(Guid));
                Columns.Add("Name", typeof(string));
                Columns.Add("Data", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(SettingsParameterRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SettingsParameterRow(builder);
            }
        }

        public class MicroplateDataTable : DataTable
        {
            public MicroplateDataTable() : base("Microplate")
            {
                // Also without a key: a settings row may have zero, one or several Microplate
                // rows, and GetMicroplateRows returns all of them.
                Columns.Add("SettingsId", typeof(Guid));
                Columns.Add("Data", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(MicroplateRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new MicroplateRow(builder);
            }
        }

        public class SnapShotsDataTable : DataTable
        {
            public SnapShotsDataTable() : base("SnapShots")
            {
                PrimaryKey = new[] { Columns.Add("Id", typeof(Guid)) };
                Columns.Add("PlateGuid", typeof(Guid));
                Columns.Add("IncrementX", typeof(double));
                Columns.Add("IncrementY", typeof(double));
                Columns.Add("MaxXPos", typeof(double));
                Columns.Add("MaxYPos", typeof(double));
                Columns.Add("MinXPos", typeof(double));
                Columns.Add("MinYPos", typeof(double));
                Columns.Add("MaxValue", typeof(double));
                Columns.Add("MinValue", typeof(double));
                Columns.Add("ReducedMaxValue", typeof(double));
                Columns.Add("ReducedMinValue", typeof(double));
                Columns.Add("SnapShotDataName", typeof(string));
                Columns.Add("WellBasedSerialization", typeof(bool));
                Columns.Add("SerializedData", typeof(byte[]));
                Columns.Add("Size", typeof(int));
            }

            protected override Type GetRowType()
            {
                return typeof(SnapShotsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SnapShotsRow(builder);
            }
        }

        /// <summary>
        /// Child of SnapShots by SnapShotId and keyless, so one snapshot may have many settings
        /// rows.
        /// </summary>
        public class SnapshotSettingsDataTable : DataTable
        {
            public SnapshotSettingsDataTable() : base("SnapshotSettings")
            {
                Columns.Add("SnapShotId", typeof(Guid));
                Columns.Add("SettingsName", typeof(string));
                Columns.Add("Data", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(SnapshotSettingsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SnapshotSettingsRow(builder);
            }
        }

        /// <summary>
        /// Child of SnapShots by SnapShotId and keyless, so one snapshot may have many well data
        /// rows.
        /// </summary>
        public class WellSerializationDataTable : DataTable
        {
            public WellSerializationDataTable() : base("WellSerialization")
            {
                Columns.Add("SnapShotId", typeof(Guid));
                Columns.Add("SerializedData", typeof(byte[]));
                Columns.Add("Size", typeof(int));
            }

            protected override Type GetRowType()
            {
                return typeof(WellSerializationRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new WellSerializationRow(builder);
            }
        }

        /// <summary>
        /// Row classes read columns by name and cast; a column holding DBNull makes the cast throw
        /// InvalidCastException, so nullable columns need their IsXNull check first.
        /// </summary>
        public class DocumentGeneralRow : DataRow
        {
            /// <summary>
            /// Internal, so code outside this assembly cannot create rows directly; the table makes
            /// them through NewRowFromBuilder.
            /// </summary>
            internal DocumentGeneralRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Getters only; values are written through the DataRow indexer or by loading the
            /// table.
            /// </summary>
            public Guid Id { get { return (Guid)this["Id"]; } }

            public string ProtoclName { get { return (string)this["ProtoclName"]; } }

            public string DisplayName { get { return (string)this["DisplayName"]; } }

            public DateTime Timestamp { get { return (DateTime)this["Timestamp"]; } }

            public bool IsSynchronized { get { return (bool)this["IsSynchronized"]; } }

            public bool HasData { get { return (bool)this["HasData"]; } }

            public int NumberOfPlates { get { return (int)this["NumberOfPlates"]; } }

            public int PercentMeasured { get { return (int)this["PercentMeasured"]; } }

            public Guid UserId { get { return (Guid)this["UserId"]; } }

            public string Notes { get { return (string)this["Notes"]; } }

            public bool IsProtected { get { return (bool)this["IsProtected"]; } }

            public long LastUsedDate { get { return (long)this["LastUsedDate"]; } }

            public bool IsPinned { get { return (bool)this["IsPinned"]; } }

            public int PinSlot { get { return (int)this["PinSlot"]; } }

            public string PinName { get { return (string)this["PinName"]; } }

            public string Category { get { return (string)this["Category"]; } }

            public long PinDate { get { return (long)this["PinDate"]; } }

            public string Version { get { return (string)this["Version"]; } }

            /// <summary>
            /// True when PinSlot holds DBNull; check it before reading PinSlot, which would throw
            /// on a null value.
            /// </summary>
            public bool IsPinSlotNull()
            {
                return IsNull("PinSlot");
            }

            public bool IsPinNameNull()
            {
                return IsNull("PinName");
            }

            /// <summary>
            /// Returns the experiments whose DocumentId equals this row's Id through the named
            /// relation; with none it returns an empty array, not null.
            /// </summary>
            public ExperimentsRow[] GetExperimentsRows()
            {
                return (ExperimentsRow[])GetChildRows("DocumentGeneral_Experiments");
            }
        }

        public class ExperimentsRow : DataRow
        {
            internal ExperimentsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid ExperiemtnGuid { get { return (Guid)this["ExperiemtnGuid"]; } }

            public string ExperimentName { get { return (string)this["ExperimentName"]; } }

            /// <summary>
            /// Walks Experiments_Plates from ExperiemtnGuid to Plates.ExperimentGuid.
            /// </summary>
            public PlatesRow[] GetPlatesRows()
            {
                return (PlatesRow[])GetChildRows("Experiments_Plates");
            }
        }

        public class PlatesRow : DataRow
        {
            internal PlatesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid PlateGuid { get { return (Guid)this["PlateGuid"]; } }

            public string PlateName { get { return (string)this["PlateName"]; } }

            public SettingsRow[] GetSettingsRows()
            {
                return (SettingsRow[])GetChildRows("Plates_Settings");
            }

            /// <summary>
            /// Same plate key, other relation: the snapshots of this plate.
            /// </summary>
            public SnapShotsRow[] GetSnapShotsRows()
            {
                return (SnapShotsRow[])GetChildRows("Plates_SnapShots");
            }
        }

        public class SettingsRow : DataRow
        {
            internal SettingsRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Parameter rows whose SettingsId equals this settings row's Id.
            /// </summary>
            public SettingsParameterRow[] GetSettingsParameterRows()
            {
                return (SettingsParameterRow[])GetChildRows("Settings_SettingsParameter");
            }

            public MicroplateRow[] GetMicroplateRows()
            {
                return (MicroplateRow[])GetChildRows("Settings_Microplate");
            }
        }

        public class SettingsParameterRow : DataRow
        {
            internal SettingsParameterRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Name has no IsNameNull, so reading it on a DBNull value throws; Data has IsDataNull.
            /// </summary>
            public string Name { get { return (string)this["Name"]; } }

            public string Data { get { return (string)this["Data"]; } }

            public bool IsDataNull()
            {
                return IsNull("Data");
            }
        }

        public class MicroplateRow : DataRow
        {
            internal MicroplateRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Data { get { return (string)this["Data"]; } }

            public bool IsDataNull()
            {
                return IsNull("Data");
            }
        }

        /// <summary>
        /// Snapshot row: positions, increments and value ranges as doubles, plus serialized data;
        /// none of these getters checks for DBNull.
        /// </summary>
        public class SnapShotsRow : DataRow
        {
            internal SnapShotsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid Id { get { return (Guid)this["Id"]; } }

            public double IncrementX { get { return (double)this["IncrementX"]; } }

            public double IncrementY { get { return (double)this["IncrementY"]; } }

            public double MaxXPos { get { return (double)this["MaxXPos"]; } }

            public double MaxYPos { get { return (double)this["MaxYPos"]; } }

            public double MinXPos { get { return (double)this["MinXPos"]; } }

            public double MinYPos { get { return (double)this["MinYPos"]; } }

            public double MaxValue { get { return (double)this["MaxValue"]; } }

            public double MinValue { get { return (double)this["MinValue"]; } }

            public double ReducedMaxValue { get { return (double)this["ReducedMaxValue"]; } }

            public double ReducedMinValue { get { return (double)this["ReducedMinValue"]; } }

            public string SnapShotDataName { get { return (string)this["SnapShotDataName"]; } }

            public bool WellBasedSerialization { get { return (bool)this["WellBasedSerialization"]; } }

            public byte[] SerializedData { get { return (byte[])this["SerializedData"]; } }

            public int Size { get { return (int)this["Size"]; } }

            /// <summary>
            /// SnapshotSettings rows whose SnapShotId equals this snapshot's Id.
            /// </summary>
            public SnapshotSettingsRow[] GetSnapshotSettingsRows()
            {
                return (SnapshotSettingsRow[])GetChildRows("SnapShots_SnapshotSettings");
            }

            /// <summary>
            /// WellSerialization rows of this snapshot; an empty array when the snapshot has none.
            /// </summary>
            public WellSerializationRow[] GetWellSerializationRows()
            {
                return (WellSerializationRow[])GetChildRows("SnapShots_WellSerialization");
            }
        }

        public class SnapshotSettingsRow : DataRow
        {
            internal SnapshotSettingsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string SettingsName { get { return (string)this["SettingsName"]; } }

            public string Data { get { return (string)this["Data"]; } }

            public bool IsDataNull()
            {
                return IsNull("Data");
            }
        }

        public class WellSerializationRow : DataRow
        {
            internal WellSerializationRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Binary data and its int Size, read the same way as the matching columns of
            /// SnapShots.
            /// </summary>
            public byte[] SerializedData { get { return (byte[])this["SerializedData"]; } }

            public int Size { get { return (int)this["Size"]; } }
        }
    }
}
