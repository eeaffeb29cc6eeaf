/*
 * Builds a typed ADO.NET DataSet by hand: three DataTable subclasses with typed column handles,
 * joined by three named DataRelations that the row classes follow to reach their children. The
 * constructor must add the tables before the relations, because each relation is built from column
 * objects those tables own. Row accessors cast the raw column value, so a DBNull column throws
 * InvalidCastException unless the matching IsXNull method is checked first.
 */
using System;
using System.Data;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// Typed DataSet that holds the stored plans: PlanGeneral rows own their top-level Steps, a
    /// step owns its child Steps (ParentID) and its StepProperty rows. The plan XML file is this
    /// DataSet's own ReadXml/WriteXml format, for example:
    /// <code>
    /// &lt;AcquisitionPlanDataSet&gt;
    ///   &lt;PlanGeneral&gt;&lt;ID&gt;1&lt;/ID&gt;&lt;PlanName&gt;Endpoint&lt;/PlanName&gt;&lt;/PlanGeneral&gt;
    ///   &lt;Steps&gt;&lt;ID&gt;1&lt;/ID&gt;&lt;PlanID&gt;1&lt;/PlanID&gt;&lt;StepName&gt;Read&lt;/StepName&gt;&lt;StepPosition&gt;0&lt;/StepPosition&gt;&lt;Category&gt;Acquisition&lt;/Category&gt;&lt;IsOptional&gt;false&lt;/IsOptional&gt;&lt;/Steps&gt;
    ///   &lt;Steps&gt;&lt;ID&gt;2&lt;/ID&gt;&lt;StepName&gt;Abs&lt;/StepName&gt;&lt;StepPosition&gt;0&lt;/StepPosition&gt;&lt;Category&gt;MeasureTech&lt;/Category&gt;&lt;ParentID&gt;1&lt;/ParentID&gt;&lt;/Steps&gt;
    ///   &lt;StepProperty&gt;&lt;StepID&gt;1&lt;/StepID&gt;&lt;PropertyName&gt;Wavelength&lt;/PropertyName&gt;&lt;PropertyType&gt;System.Int32&lt;/PropertyType&gt;&lt;PropertyValue&gt;450&lt;/PropertyValue&gt;&lt;/StepProperty&gt;
    /// &lt;/AcquisitionPlanDataSet&gt;
    /// </code>
    /// </summary>
    public class AcquisitionPlanDataSet : DataSet
    {
        /// <summary>
        /// These names are shared by the constructor, which registers the relations, and the row
        /// classes, which pass them to GetChildRows; changing one in only one place makes
        /// GetChildRows throw for the unknown name.
        /// </summary>
        private const string PlanStepsRelation = "FK_PlanGeneral_Steps";
        private const string ChildStepsRelation = "FK_Steps_Steps";
        private const string StepPropertyRelation = "FK_Steps_StepProperty";

        public AcquisitionPlanDataSet()
        {
            DataSetName = "AcquisitionPlanDataSet";
            PlanGeneral = new PlanGeneralDataTable();
            Steps = new StepsDataTable();
            StepProperty = new StepPropertyDataTable();
            Tables.Add(PlanGeneral);
            Tables.Add(Steps);
            Tables.Add(StepProperty);
            // Each Relations.Add also creates a foreign-key constraint, so a child row whose
            // PlanID, ParentID or StepID holds a value must match an existing parent ID, while
            // DBNull passes; by default, deleting a parent row also deletes its child rows.
            Relations.Add(PlanStepsRelation, PlanGeneral.IDColumn, Steps.PlanIDColumn);
            Relations.Add(ChildStepsRelation, Steps.IDColumn, Steps.ParentIDColumn);
            Relations.Add(StepPropertyRelation, Steps.IDColumn, StepProperty.StepIDColumn);
        }

        /// <summary>
        /// Each table property is set once in the constructor, so it always refers to the same
        /// object that sits in Tables.
        /// </summary>
        public PlanGeneralDataTable PlanGeneral { get; private set; }

        public StepsDataTable Steps { get; private set; }

        public StepPropertyDataTable StepProperty { get; private set; }

        private static DataColumn AddColumn(DataTable table, string name, Type type)
        {
            return table.Columns.Add(name, type);
        }

        /// <summary>
        /// Makes an int ID column that the table numbers itself from 1 upward and that serves as
        /// the primary key, so it is unique and never DBNull; all three relations use such a column
        /// as their parent side.
        /// </summary>
        private static DataColumn AddKeyColumn(DataTable table)
        {
            var column = AddColumn(table, "ID", typeof(int));
            column.AutoIncrement = true;
            column.AutoIncrementSeed = 1;
            table.PrimaryKey = new[] { column };
            return column;
        }

        public class PlanGeneralDataTable : DataTable
        {
            public PlanGeneralDataTable()
                : base("PlanGeneral")
            {
                IDColumn = AddKeyColumn(this);
                PlanNameColumn = AddColumn(this, "PlanName", typeof(string));
            }

            public DataColumn IDColumn { get; private set; }

            public DataColumn PlanNameColumn { get; private set; }

            /// <summary>
            /// CreateInstance, GetRowType and NewRowFromBuilder let DataTable build typed rows:
            /// NewRow hands back a PlanGeneralRow, which the row casts rely on, and Clone yields
            /// this typed table.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new PlanGeneralDataTable();
            }

            protected override Type GetRowType()
            {
                return typeof(PlanGeneralRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PlanGeneralRow(builder);
            }
        }

        public class StepsDataTable : DataTable
        {
            public StepsDataTable()
                : base("Steps")
            {
                IDColumn = AddKeyColumn(this);
                PlanIDColumn = AddColumn(this, "PlanID", typeof(int));
                StepNameColumn = AddColumn(this, "StepName", typeof(string));
                StepPositionColumn = AddColumn(this, "StepPosition", typeof(int));
                CategoryColumn = AddColumn(this, "Category", typeof(string));
                ParentIDColumn = AddColumn(this, "ParentID", typeof(int));
                IsOptionalColumn = AddColumn(this, "IsOptional", typeof(bool));
            }

            public DataColumn IDColumn { get; private set; }

            public DataColumn PlanIDColumn { get; private set; }

            public DataColumn StepNameColumn { get; private set; }

            public DataColumn StepPositionColumn { get; private set; }

            public DataColumn CategoryColumn { get; private set; }

            public DataColumn ParentIDColumn { get; private set; }

            public DataColumn IsOptionalColumn { get; private set; }

            /// <summary>
            /// Adds a step to a plan (planRow) or below another step (parentStepsRow); the one
            /// not given is null.
            /// </summary>
            public StepsRow AddStepsRow(PlanGeneralRow planRow, string stepName, int stepPosition, string category,
                StepsRow parentStepsRow, bool isOptional)
            {
                // The cast holds because NewRowFromBuilder below always builds a StepsRow.
                var row = (StepsRow)NewRow();
                row[PlanIDColumn] = planRow != null ? planRow.ID : DBNull.Value;
                row[StepNameColumn] = stepName;
                row[StepPositionColumn] = stepPosition;
                row[CategoryColumn] = category;
                // Example: with a read step of ID 1, AddStepsRow(null, "Abs", 0, "MeasureTech",
                // readStep, false) stores PlanID DBNull and ParentID 1, giving the nested step row
                // shown in the class summary.
                row[ParentIDColumn] = parentStepsRow != null ? parentStepsRow[IDColumn] : DBNull.Value;
                row[IsOptionalColumn] = isOptional;
                // Rows.Add checks the foreign keys, so a planRow or parentStepsRow whose ID has no
                // row in this data set makes the add throw.
                Rows.Add(row);
                return row;
            }

            protected override DataTable CreateInstance()
            {
                return new StepsDataTable();
            }

            protected override Type GetRowType()
            {
                return typeof(StepsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new StepsRow(builder);
            }
        }

        public class StepPropertyDataTable : DataTable
        {
            public StepPropertyDataTable()
                : base("StepProperty")
            {
                StepIDColumn = AddColumn(this, "StepID", typeof(int));
                PropertyNameColumn = AddColumn(this, "PropertyName", typeof(string));
                PropertyTypeColumn = AddColumn(this, "PropertyType", typeof(string));
                PropertyValueColumn = AddColumn(this, "PropertyValue", typeof(string));
            }

            public DataColumn StepIDColumn { get; private set; }

            public DataColumn PropertyNameColumn { get; private set; }

            public DataColumn PropertyTypeColumn { get; private set; }

            public DataColumn PropertyValueColumn { get; private set; }

            protected override DataTable CreateInstance()
            {
                return new StepPropertyDataTable();
            }

            protected override Type GetRowType()
            {
                return typeof(StepPropertyRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new StepPropertyRow(builder);
            }
        }

        public class PlanGeneralRow : DataRow
        {
            internal PlanGeneralRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            private PlanGeneralDataTable PlanTable => (PlanGeneralDataTable)Table;

            /// <summary>
            /// ID never reads DBNull, being the primary key; PlanName can, so check IsPlanNameNull
            /// first or the string cast throws InvalidCastException.
            /// </summary>
            public int ID => (int)this[PlanTable.IDColumn];

            public string PlanName => (string)this[PlanTable.PlanNameColumn];

            public bool IsPlanNameNull()
            {
                return IsNull(PlanTable.PlanNameColumn);
            }

            /// <summary>
            /// Returns only steps whose PlanID equals this plan's ID; nested steps added with a
            /// null planRow are reached through StepsRow.GetStepsRows instead. This method applies
            /// no sort by StepPosition.
            /// </summary>
            public StepsRow[] GetStepsRows()
            {
                return Array.ConvertAll(GetChildRows(PlanStepsRelation), row => (StepsRow)row);
            }
        }

        public class StepsRow : DataRow
        {
            internal StepsRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            private StepsDataTable StepsTable => (StepsDataTable)Table;

            /// <summary>
            /// StepName and Category have no null checks and throw InvalidCastException on DBNull;
            /// StepPosition and IsOptional can be tested through the two methods below.
            /// </summary>
            public string StepName => (string)this[StepsTable.StepNameColumn];

            public int StepPosition => (int)this[StepsTable.StepPositionColumn];

            public string Category => (string)this[StepsTable.CategoryColumn];

            public bool IsOptional => (bool)this[StepsTable.IsOptionalColumn];

            public bool IsStepPositionNull()
            {
                return IsNull(StepsTable.StepPositionColumn);
            }

            public bool IsIsOptionalNull()
            {
                return IsNull(StepsTable.IsOptionalColumn);
            }

            /// <summary>
            /// Returns the steps whose ParentID equals this step's ID; nested steps with no PlanID
            /// are found only here, not through the plan.
            /// </summary>
            public StepsRow[] GetStepsRows()
            {
                return Array.ConvertAll(GetChildRows(ChildStepsRelation), row => (StepsRow)row);
            }

            public StepPropertyRow[] GetStepPropertyRows()
            {
                return Array.ConvertAll(GetChildRows(StepPropertyRelation), row => (StepPropertyRow)row);
            }
        }

        /// <summary>
        /// Values are kept as strings with a type name beside them, as in the System.Int32 example
        /// above; converting PropertyValue back is left to the caller. The table has no key, so one
        /// step may hold two rows with the same PropertyName.
        /// </summary>
        public class StepPropertyRow : DataRow
        {
            internal StepPropertyRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            private StepPropertyDataTable PropertyTable => (StepPropertyDataTable)Table;

            public string PropertyName => (string)this[PropertyTable.PropertyNameColumn];

            public string PropertyType => (string)this[PropertyTable.PropertyTypeColumn];

            public string PropertyValue => (string)this[PropertyTable.PropertyValueColumn];
        }
    }
}
