/*
 * Defines the stacker configuration data set on two small generic bases: TypedTable declares
 * columns, appends rows from positional values and casts rows to its row type, and TypedRow reads
 * a column after a DBNull check. The constructor adds eight tables and the table properties fetch
 * them by name on each access, so a table's name must match its property's lookup string.
 * Workflow, RunConfig and InstrumentConfig have their own row classes with typed accessors;
 * AlarmConfig and the four alarm detail tables work with plain DataRow. Every AddXRow passes its
 * arguments in the order the constructor declared the columns.
 */
using System;
using System.Data;

namespace MultiStack
{
    /// <summary>
    /// Typed data set of the stacker configuration file: the workflow, one decision row per run
    /// error, the alarm settings and the one row of instrument settings.
    /// </summary>
    public class DSMultistackConfig : DataSet
    {
        public DSMultistackConfig()
        {
            // Each table class passes its own name to DataTable, and that name is what the
            // properties below look up; no relations or constraints join the tables.
            DataSetName = "DSMultistackConfig";
            Tables.Add(new WorkflowDataTable());
            Tables.Add(new RunConfigDataTable());
            Tables.Add(new AlarmConfigDataTable());
            Tables.Add(new BeepAlarmDataTable());
            Tables.Add(new RunProgramAlarmDataTable());
            Tables.Add(new RedBoxAlarmDataTable());
            Tables.Add(new EmailAlarmDataTable());
            Tables.Add(new InstrumentConfigDataTable());
        }

        /// <summary>
        /// Tables[name] returns null for a missing name, and the cast then gives null; a table of
        /// that name that is not the typed class makes the cast throw InvalidCastException.
        /// </summary>
        public WorkflowDataTable Workflow { get { return (WorkflowDataTable)Tables["Workflow"]; } }
        public RunConfigDataTable RunConfig { get { return (RunConfigDataTable)Tables["RunConfig"]; } }
        public AlarmConfigDataTable AlarmConfig { get { return (AlarmConfigDataTable)Tables["AlarmConfig"]; } }
        public BeepAlarmDataTable BeepAlarm { get { return (BeepAlarmDataTable)Tables["BeepAlarm"]; } }
        public RunProgramAlarmDataTable RunProgramAlarm { get { return (RunProgramAlarmDataTable)Tables["RunProgramAlarm"]; } }
        public RedBoxAlarmDataTable RedBoxAlarm { get { return (RedBoxAlarmDataTable)Tables["RedBoxAlarm"]; } }
        public EmailAlarmDataTable EmailAlarm { get { return (EmailAlarmDataTable)Tables["EmailAlarm"]; } }
        public InstrumentConfigDataTable InstrumentConfig { get { return (InstrumentConfigDataTable)Tables["InstrumentConfig"]; } }

        /// <summary>
        /// A table whose rows are of type TRow; new rows get their values in column order.
        /// </summary>
        public abstract class TypedTable<TRow> : DataTable where TRow : DataRow
        {
            protected TypedTable(string name) : base(name)
            {
            }

            /// <summary>
            /// Rows[index] throws for an index outside the rows; the cast succeeds because
            /// NewRowFromBuilder builds TRow.
            /// </summary>
            public TRow this[int index]
            {
                get { return (TRow)Rows[index]; }
            }

            /// <summary>
            /// A null defaultValue means no default is set, so the column keeps DBNull as its
            /// default; for example, AddColumn("IntegrationLayout", typeof(int), 0) makes a new row
            /// start with 0 there instead of DBNull.
            /// </summary>
            protected DataColumn AddColumn(string name, Type type, object defaultValue = null)
            {
                DataColumn column = Columns.Add(name, type);
                if (defaultValue != null)
                    column.DefaultValue = defaultValue;
                return column;
            }

            /// <summary>
            /// Values are matched to columns by position through ItemArray, so their order must
            /// follow the constructor's AddColumn calls; a null entry leaves that column at its
            /// default, and more values than columns throw. The values are set before Rows.Add so
            /// that key constraints, such as the RunConfig primary key, are checked on the complete
            /// row.
            /// </summary>
            protected TRow AddRow(params object[] values)
            {
                TRow row = (TRow)NewRow();
                row.ItemArray = values;
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Tells DataTable which row class it holds; it must agree with the row that
            /// NewRowFromBuilder returns.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TRow);
            }
        }

        /// <summary>
        /// A row of a typed table; reading a null column throws StrongTypingException.
        /// </summary>
        public abstract class TypedRow : DataRow
        {
            protected TypedRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The column is looked up by name, so an unknown name throws ArgumentException; the
            /// cast unboxes, so T must match the column's exact type, for example Get&lt;int&gt; on
            /// an int column, or it throws InvalidCastException.
            /// </summary>
            protected T Get<T>(string column)
            {
                if (IsNull(column))
                    throw new StrongTypingException(string.Format("The value for column '{0}' in table '{1}' is DBNull.", column, Table.TableName), null);
                return (T)this[column];
            }
        }

        /// <summary>
        /// No key is set, so nothing limits Workflow to one row; each AddWorkflowRow call appends
        /// another.
        /// </summary>
        public class WorkflowDataTable : TypedTable<WorkflowRow>
        {
            public WorkflowDataTable() : base("Workflow")
            {
                AddColumn("UseJobList", typeof(bool));
                AddColumn("Type", typeof(int));
                AddColumn("SimpleModeProtocol", typeof(string));
                AddColumn("SimpleModeGroupPlates", typeof(bool));
            }

            /// <summary>
            /// Arguments go in column order: UseJobList, Type, SimpleModeProtocol,
            /// SimpleModeGroupPlates; a null simpleModeProtocol leaves that column DBNull.
            /// </summary>
            public WorkflowRow AddWorkflowRow(bool useJobList, int type, string simpleModeProtocol, bool simpleModeGroupPlates)
            {
                return AddRow(useJobList, type, simpleModeProtocol, simpleModeGroupPlates);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new WorkflowRow(builder);
            }
        }

        /// <summary>
        /// Every getter throws StrongTypingException on DBNull; SimpleModeGroupPlates is the only
        /// column with a null check, so the others must hold a value before they are read.
        /// </summary>
        public class WorkflowRow : TypedRow
        {
            internal WorkflowRow(DataRowBuilder builder) : base(builder)
            {
            }

            public bool UseJobList { get { return Get<bool>("UseJobList"); } set { this["UseJobList"] = value; } }
            public int Type { get { return Get<int>("Type"); } set { this["Type"] = value; } }
            public string SimpleModeProtocol { get { return Get<string>("SimpleModeProtocol"); } set { this["SimpleModeProtocol"] = value; } }
            public bool SimpleModeGroupPlates { get { return Get<bool>("SimpleModeGroupPlates"); } set { this["SimpleModeGroupPlates"] = value; } }
            public bool IsSimpleModeGroupPlatesNull() { return IsNull("SimpleModeGroupPlates"); }
        }

        /// <summary>
        /// One row per run error, keyed by DecisionOn.
        /// </summary>
        public class RunConfigDataTable : TypedTable<RunConfigRow>
        {
            public RunConfigDataTable() : base("RunConfig")
            {
                // AddColumn returns the new column, which goes straight into PrimaryKey, making
                // DecisionOn unique and non-null across the table.
                PrimaryKey = new[] { AddColumn("DecisionOn", typeof(string)) };
                AddColumn("AskUser", typeof(bool));
                AddColumn("Parameter", typeof(string));
                AddColumn("StandardAction", typeof(int));
                AddColumn("Alarm", typeof(bool));
            }

            /// <summary>
            /// A second row with the same DecisionOn, or a null decisionOn, makes Rows.Add throw
            /// because DecisionOn is the key.
            /// </summary>
            public RunConfigRow AddRunConfigRow(string decisionOn, bool askUser, string parameter, int standardAction, bool alarm)
            {
                return AddRow(decisionOn, askUser, parameter, standardAction, alarm);
            }

            /// <summary>
            /// Null when no row has the key.
            /// </summary>
            public RunConfigRow FindByDecisionOn(string decisionOn)
            {
                return (RunConfigRow)Rows.Find(decisionOn);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RunConfigRow(builder);
            }
        }

        /// <summary>
        /// Getters throw StrongTypingException on DBNull; only StandardAction has a null check, so
        /// test it before reading a row that may lack one.
        /// </summary>
        public class RunConfigRow : TypedRow
        {
            internal RunConfigRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string DecisionOn { get { return Get<string>("DecisionOn"); } set { this["DecisionOn"] = value; } }
            public string Parameter { get { return Get<string>("Parameter"); } set { this["Parameter"] = value; } }
            public int StandardAction { get { return Get<int>("StandardAction"); } set { this["StandardAction"] = value; } }
            public bool Alarm { get { return Get<bool>("Alarm"); } set { this["Alarm"] = value; } }
            public bool IsStandardActionNull() { return IsNull("StandardAction"); }
        }

        /// <summary>
        /// Which alarms are on.
        /// </summary>
        public class AlarmConfigDataTable : TypedTable<DataRow>
        {
            public AlarmConfigDataTable() : base("AlarmConfig")
            {
                AddColumn("Beep", typeof(bool));
                AddColumn("RunProgram", typeof(bool));
                AddColumn("RedBox", typeof(bool));
                AddColumn("Email", typeof(bool));
            }

            /// <summary>
            /// Arguments go in column order: Beep, RunProgram, RedBox, Email.
            /// </summary>
            public DataRow AddAlarmConfigRow(bool beep, bool runProgram, bool redBox, bool email)
            {
                return AddRow(beep, runProgram, redBox, email);
            }
        }

        public class BeepAlarmDataTable : TypedTable<DataRow>
        {
            public BeepAlarmDataTable() : base("BeepAlarm")
            {
                AddColumn("Duration", typeof(int));
            }

            public DataRow AddBeepAlarmRow(int duration)
            {
                return AddRow(duration);
            }
        }

        /// <summary>
        /// Program and Arguments are kept as two separate string columns.
        /// </summary>
        public class RunProgramAlarmDataTable : TypedTable<DataRow>
        {
            public RunProgramAlarmDataTable() : base("RunProgramAlarm")
            {
                AddColumn("Program", typeof(string));
                AddColumn("Arguments", typeof(string));
            }

            public DataRow AddRunProgramAlarmRow(string program, string arguments)
            {
                return AddRow(program, arguments);
            }
        }

        /// <summary>
        /// A rectangle stored as X, Y, Width and Height, in that column order, which
        /// AddRedBoxAlarmRow follows.
        /// </summary>
        public class RedBoxAlarmDataTable : TypedTable<DataRow>
        {
            public RedBoxAlarmDataTable() : base("RedBoxAlarm")
            {
                AddColumn("X", typeof(int));
                AddColumn("Y", typeof(int));
                AddColumn("Width", typeof(int));
                AddColumn("Height", typeof(int));
            }

            public DataRow AddRedBoxAlarmRow(int x, int y, int width, int height)
            {
                return AddRow(x, y, width, height);
            }
        }

        public class EmailAlarmDataTable : TypedTable<DataRow>
        {
            public EmailAlarmDataTable() : base("EmailAlarm")
            {
                AddColumn("Sender", typeof(string));
                AddColumn("Receiver", typeof(string));
                AddColumn("SmtpServer", typeof(string));
                AddColumn("Subject", typeof(string));
            }

            /// <summary>
            /// Takes the four strings in the order Sender, Receiver, SmtpServer, Subject; swapping
            /// two of them goes unnoticed, since all share one type.
            /// </summary>
            public DataRow AddEmailAlarmRow(string sender, string receiver, string smtpServer, string subject)
            {
                return AddRow(sender, receiver, smtpServer, subject);
            }
        }

        /// <summary>
        /// The reader and stacker settings; the teaching start positions, the transfer offsets, the
        /// layout and the drawer lock have the defaults of RuntimeConfig.ReaderConfig.
        /// </summary>
        public class InstrumentConfigDataTable : TypedTable<InstrumentConfigRow>
        {
            /// <summary>
            /// The first five columns have no default and start as DBNull in a new row; every
            /// column after them is given a default, which applies to rows built without those
            /// values, for instance through NewRow.
            /// </summary>
            public InstrumentConfigDataTable() : base("InstrumentConfig")
            {
                AddColumn("PlateOrientation", typeof(int));
                AddColumn("ReaderTransferPositionX", typeof(int));
                AddColumn("ReaderTransferPositionY", typeof(int));
                AddColumn("ReaderHasBeenTeached", typeof(bool));
                AddColumn("BarcodeSimulated", typeof(bool));
                // Example: a row from NewRow starts with IntegrationLayout 0, the four teaching
                // start positions 128, 5876, 2858 and 6120, all eight offsets 0 and
                // ReaderCartridgeDrawerAutoLock true.
                IntegrationLayoutColumn = AddColumn("IntegrationLayout", typeof(int), 0);
                ReaderStartTeachingPosXSideBySideColumn = AddColumn("ReaderStartTeachingPosXSideBySide", typeof(int), 128);
                ReaderStartTeachingPosYSideBySideColumn = AddColumn("ReaderStartTeachingPosYSideBySide", typeof(int), 5876);
                ReaderStartTeachingPosXInARowColumn = AddColumn("ReaderStartTeachingPosXInARow", typeof(int), 2858);
                ReaderStartTeachingPosYInARowColumn = AddColumn("ReaderStartTeachingPosYInARow", typeof(int), 6120);
                ReaderTransPositionOffsetXSideBySideNewColumn = AddColumn("ReaderTransPositionOffsetXSideBySideNew", typeof(int), 0);
                ReaderTransPositionOffsetYSideBySideNewColumn = AddColumn("ReaderTransPositionOffsetYSideBySideNew", typeof(int), 0);
                ReaderTransPositionOffsetXSideBySideOldColumn = AddColumn("ReaderTransPositionOffsetXSideBySideOld", typeof(int), 0);
                ReaderTransPositionOffsetYSideBySideOldColumn = AddColumn("ReaderTransPositionOffsetYSideBySideOld", typeof(int), 0);
                ReaderTransPositionOffsetXInARowNewColumn = AddColumn("ReaderTransPositionOffsetXInARowNew", typeof(int), 0);
                ReaderTransPositionOffsetYInARowNewColumn = AddColumn("ReaderTransPositionOffsetYInARowNew", typeof(int), 0);
                ReaderTransPositionOffsetXInARowOldColumn = AddColumn("ReaderTransPositionOffsetXInARowOld", typeof(int), 0);
                ReaderTransPositionOffsetYInARowOldColumn = AddColumn("ReaderTransPositionOffsetYInARowOld", typeof(int), 0);
                ReaderCartridgeDrawerAutoLockColumn = AddColumn("ReaderCartridgeDrawerAutoLock", typeof(bool), true);
            }

            /// <summary>
            /// Handles exist only for the defaulted columns, so callers can read or write them
            /// without column-name strings.
            /// </summary>
            public DataColumn IntegrationLayoutColumn { get; private set; }
            public DataColumn ReaderStartTeachingPosXSideBySideColumn { get; private set; }
            public DataColumn ReaderStartTeachingPosYSideBySideColumn { get; private set; }
            public DataColumn ReaderStartTeachingPosXInARowColumn { get; private set; }
            public DataColumn ReaderStartTeachingPosYInARowColumn { get; private set; }
            public DataColumn ReaderTransPositionOffsetXSideBySideNewColumn { get; private set; }
            public DataColumn ReaderTransPositionOffsetYSideBySideNewColumn { get; private set; }
            public DataColumn ReaderTransPositionOffsetXSideBySideOldColumn { get; private set; }
            public DataColumn ReaderTransPositionOffsetYSideBySideOldColumn { get; private set; }
            public DataColumn ReaderTransPositionOffsetXInARowNewColumn { get; private set; }
            public DataColumn ReaderTransPositionOffsetYInARowNewColumn { get; private set; }
            public DataColumn ReaderTransPositionOffsetXInARowOldColumn { get; private set; }
            public DataColumn ReaderTransPositionOffsetYInARowOldColumn { get; private set; }
            public DataColumn ReaderCartridgeDrawerAutoLockColumn { get; private set; }

            /// <summary>
            /// Takes all nineteen values in column order and sets each one, so the column defaults
            /// never apply to rows added here.
            /// </summary>
            public InstrumentConfigRow AddInstrumentConfigRow(int plateOrientation, int readerTransferPositionX, int readerTransferPositionY,
                bool readerHasBeenTeached, bool barcodeSimulated, int integrationLayout,
                int readerStartTeachingPosXSideBySide, int readerStartTeachingPosYSideBySide,
                int readerStartTeachingPosXInARow, int readerStartTeachingPosYInARow,
                int readerTransPositionOffsetXSideBySideNew, int readerTransPositionOffsetYSideBySideNew,
                int readerTransPositionOffsetXSideBySideOld, int readerTransPositionOffsetYSideBySideOld,
                int readerTransPositionOffsetXInARowNew, int readerTransPositionOffsetYInARowNew,
                int readerTransPositionOffsetXInARowOld, int readerTransPositionOffsetYInARowOld,
                bool readerCartridgeDrawerAutoLock)
            {
                return AddRow(plateOrientation, readerTransferPositionX, readerTransferPositionY,
                    readerHasBeenTeached, barcodeSimulated, integrationLayout,
                    readerStartTeachingPosXSideBySide, readerStartTeachingPosYSideBySide,
                    readerStartTeachingPosXInARow, readerStartTeachingPosYInARow,
                    readerTransPositionOffsetXSideBySideNew, readerTransPositionOffsetYSideBySideNew,
                    readerTransPositionOffsetXSideBySideOld, readerTransPositionOffsetYSideBySideOld,
                    readerTransPositionOffsetXInARowNew, readerTransPositionOffsetYInARowNew,
                    readerTransPositionOffsetXInARowOld, readerTransPositionOffsetYInARowOld,
                    readerCartridgeDrawerAutoLock);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new InstrumentConfigRow(builder);
            }
        }

        /// <summary>
        /// Getters throw StrongTypingException on DBNull, so test the matching IsXNull method first
        /// for any column that may be empty.
        /// </summary>
        public class InstrumentConfigRow : TypedRow
        {
            internal InstrumentConfigRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The columns from PlateOrientation to ReaderStartTeachingPosYInARow have setters; the
            /// eight offsets and the drawer lock further down are read-only here, so they are
            /// changed through the indexer, for example
            /// row[table.ReaderTransPositionOffsetXInARowNewColumn] = 5.
            /// </summary>
            public int PlateOrientation { get { return Get<int>("PlateOrientation"); } set { this["PlateOrientation"] = value; } }
            public int ReaderTransferPositionX { get { return Get<int>("ReaderTransferPositionX"); } set { this["ReaderTransferPositionX"] = value; } }
            public int ReaderTransferPositionY { get { return Get<int>("ReaderTransferPositionY"); } set { this["ReaderTransferPositionY"] = value; } }
            public bool ReaderHasBeenTeached { get { return Get<bool>("ReaderHasBeenTeached"); } set { this["ReaderHasBeenTeached"] = value; } }
            public bool BarcodeSimulated { get { return Get<bool>("BarcodeSimulated"); } set { this["BarcodeSimulated"] = value; } }
            public int IntegrationLayout { get { return Get<int>("IntegrationLayout"); } set { this["IntegrationLayout"] = value; } }
            public int ReaderStartTeachingPosXSideBySide { get { return Get<int>("ReaderStartTeachingPosXSideBySide"); } set { this["ReaderStartTeachingPosXSideBySide"] = value; } }
            public int ReaderStartTeachingPosYSideBySide { get { return Get<int>("ReaderStartTeachingPosYSideBySide"); } set { this["ReaderStartTeachingPosYSideBySide"] = value; } }
            public int ReaderStartTeachingPosXInARow { get { return Get<int>("ReaderStartTeachingPosXInARow"); } set { this["ReaderStartTeachingPosXInARow"] = value; } }
            public int ReaderStartTeachingPosYInARow { get { return Get<int>("ReaderStartTeachingPosYInARow"); } set { this["ReaderStartTeachingPosYInARow"] = value; } }
            public int ReaderTransPositionOffsetXSideBySideNew { get { return Get<int>("ReaderTransPositionOffsetXSideBySideNew"); } }
            public int ReaderTransPositionOffsetYSideBySideNew { get { return Get<int>("ReaderTransPositionOffsetYSideBySideNew"); } }
            public int ReaderTransPositionOffsetXSideBySideOld { get { return Get<int>("ReaderTransPositionOffsetXSideBySideOld"); } }
            public int ReaderTransPositionOffsetYSideBySideOld { get { return Get<int>("ReaderTransPositionOffsetYSideBySideOld"); } }
            public int ReaderTransPositionOffsetXInARowNew { get { return Get<int>("ReaderTransPositionOffsetXInARowNew"); } }
            public int ReaderTransPositionOffsetYInARowNew { get { return Get<int>("ReaderTransPositionOffsetYInARowNew"); } }
            public int ReaderTransPositionOffsetXInARowOld { get { return Get<int>("ReaderTransPositionOffsetXInARowOld"); } }
            public int ReaderTransPositionOffsetYInARowOld { get { return Get<int>("ReaderTransPositionOffsetYInARowOld"); } }
            public bool ReaderCartridgeDrawerAutoLock { get { return Get<bool>("ReaderCartridgeDrawerAutoLock"); } }

            /// <summary>
            /// Every column has a null check, including those with defaults, since a default
            /// applies only when no value is given and DBNull can still be stored.
            /// </summary>
            public bool IsPlateOrientationNull() { return IsNull("PlateOrientation"); }
            public bool IsReaderTransferPositionXNull() { return IsNull("ReaderTransferPositionX"); }
            public bool IsReaderTransferPositionYNull() { return IsNull("ReaderTransferPositionY"); }
            public bool IsReaderHasBeenTeachedNull() { return IsNull("ReaderHasBeenTeached"); }
            public bool IsBarcodeSimulatedNull() { return IsNull("BarcodeSimulated"); }
            public bool IsIntegrationLayoutNull() { return IsNull("IntegrationLayout"); }
            public bool IsReaderStartTeachingPosXSideBySideNull() { return IsNull("ReaderStartTeachingPosXSideBySide"); }
            public bool IsReaderStartTeachingPosYSideBySideNull() { return IsNull("ReaderStartTeachingPosYSideBySide"); }
            public bool IsReaderStartTeachingPosXInARowNull() { return IsNull("ReaderStartTeachingPosXInARow"); }
            public bool IsReaderStartTeachingPosYInARowNull() { return IsNull("ReaderStartTeachingPosYInARow"); }
            public bool IsReaderTransPositionOffsetXSideBySideNewNull() { return IsNull("ReaderTransPositionOffsetXSideBySideNew"); }
            public bool IsReaderTransPositionOffsetYSideBySideNewNull() { return IsNull("ReaderTransPositionOffsetYSideBySideNew"); }
            public bool IsReaderTransPositionOffsetXSideBySideOldNull() { return IsNull("ReaderTransPositionOffsetXSideBySideOld"); }
            public bool IsReaderTransPositionOffsetYSideBySideOldNull() { return IsNull("ReaderTransPositionOffsetYSideBySideOld"); }
            public bool IsReaderTransPositionOffsetXInARowNewNull() { return IsNull("ReaderTransPositionOffsetXInARowNew"); }
            public bool IsReaderTransPositionOffsetYInARowNewNull() { return IsNull("ReaderTransPositionOffsetYInARowNew"); }
            public bool IsReaderTransPositionOffsetXInARowOldNull() { return IsNull("ReaderTransPositionOffsetXInARowOld"); }
            public bool IsReaderTransPositionOffsetYInARowOldNull() { return IsNull("ReaderTransPositionOffsetYInARowOld"); }
            public bool IsReaderCartridgeDrawerAutoLockNull() { return IsNull("ReaderCartridgeDrawerAutoLock"); }
        }
    }
}
