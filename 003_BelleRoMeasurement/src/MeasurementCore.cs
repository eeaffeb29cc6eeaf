/*
 * Manages a SQLite-backed measurement database. It opens the file, creating the folder and base
 * schema when the file is empty, and can verify table structure and version. It records plane
 * information and measurement sets, builds indexes, deletes sets, and generates and runs filtered
 * queries that join the plane info, measurement, input and classification columns. OpenDatabase
 * calls _VerifyDatabase, which runs the table checks in a fixed order and collects every message
 * in one shared StringBuilder. Measurement set id 0 is reserved for plane information and is
 * written by UpdateDatasetMetadata; AddMeasurementSet can only allocate ids once that row exists.
 * RunQuery relies on _GenerateQuerySql to refill the static hidden-column list and column counter,
 * which it then reads to tag result columns.
 */
namespace BelleRo.Measurement
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Xml;
    using System.Xml.Linq;
    using BelleRo.Globals;
    using BelleRo.ErrorHandling;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Data;
    using System.IO;
    using System.Globalization;
    using System.Data.SQLite;
    using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
    using BelleRo.StatusOutput;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Core;
    using BelleRo.Utilities.Transforms;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.BaseTypes;

    /// <summary>
    /// Every member is static. The mutable shared state is s_columnCount and
    /// s_listOfHiddenColumnIndex, which query generation writes and RunQuery reads, plus s_lock,
    /// which serialises measurement set id allocation.
    /// </summary>
    static class MeasurementCore
    {
        /// <summary>
        /// Used as both the transform name and the custom name of the id-0 measurement set row that
        /// UpdateDatasetMetadata inserts, and as the leading text of that row's description.
        /// </summary>
        const string _PlaneInformationMeasurementSetName = "Plane Information";

        /// <summary>
        /// Running count of result columns in the generated SELECT. _GenerateQuerySql resets it to
        /// zero, then adds each enabled column and each hidden standard column in SELECT order, so
        /// a value recorded in the hidden list is that column's zero-based position. Calculated
        /// columns are not counted. RunQuery loops from zero up to this count.
        /// </summary>
        static int s_columnCount;

        /// <summary>
        /// Held by AddMeasurementSet so that reading the current maximum id and inserting the next
        /// row happen as one step for callers in this process. Without it, two callers could read
        /// the same maximum and choose the same id.
        /// </summary>
        static readonly object s_lock = new object();

        static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(MeasurementCore));
        /// <summary>
        /// Zero-based SELECT positions of standard columns that _ReConfigureQueryList appended
        /// without the user enabling them. RunQuery sets the IsHidden extended property on these
        /// result columns. The list is cleared at the start of each _GenerateQuerySql call.
        /// </summary>
        static readonly List<int> s_listOfHiddenColumnIndex = new List<int>();

        /// <summary>
        /// Expected names, in order, of the leading columns of a table passed to
        /// UpdateDatasetMetadata. The check is by position and ignores case, so the same names in a
        /// different order are rejected.
        /// </summary>
        static readonly List<string> s_standardPlaneInfoColumnNames = new List<string>
        {
            DbConstants.PlaneInfoId.Name,
            DbConstants.ZStep.Name,
            DbConstants.TimeStep.Name,
            DbConstants.ChannelStep.Name,
            DbConstants.StagePositionStep.Name,
            DbConstants.Width.Name,
            DbConstants.Height.Name,
            DbConstants.Depth.Name,
        };

        /// <summary>
        /// Parallel to s_standardPlaneInfoColumnNames: entry i of each list describes the same
        /// column. UpdateDatasetMetadata requires exact type equality, so a column with the right
        /// name but a different .NET type is rejected.
        /// </summary>
        static readonly List<Type> s_standardPlaneInfoColumnTypes = new List<Type>
        {
            DbConstants.PlaneInfoId.DataType,
            DbConstants.ZStep.DataType,
            DbConstants.TimeStep.DataType,
            DbConstants.ChannelStep.DataType,
            DbConstants.StagePositionStep.DataType,
            DbConstants.Width.DataType,
            DbConstants.Height.DataType,
            DbConstants.Depth.DataType,
        };

        /// <summary>
        /// Plane info columns forced into any query on a set that has plane info columns, so each
        /// result row carries its time, channel, z and stage position steps even when the user
        /// disabled them. Columns added this way are recorded as hidden.
        /// </summary>
        static readonly List<string> s_standardPlanInfoQueryColumnNames = new List<string>
        {
            DbConstants.TimeStep.Name,
            DbConstants.ChannelStep.Name,
            DbConstants.ZStep.Name,
            DbConstants.StagePositionStep.Name
        };

        /// <summary>
        /// Measurement columns forced in the same way as the plane info step columns, so each row
        /// keeps its object id and segmentation object id. They are added only when the queried set
        /// has measurement columns.
        /// </summary>
        static readonly List<string> s_standardMeasurementQueryColumnNames = new List<string> 
        {
            DbConstants.ObjectId.Name,
            DbConstants.SegmentationObjectId.Name
        };

        /// <summary>
        /// Raises the numbered warnings defined under Error Codes. Its facility id is exposed
        /// through FacilityId.
        /// </summary>
        static readonly NotificationHelper s_notificationHelper =
            new NotificationHelper("Measurement Subsystem");

        #region Error Codes
        /// <summary>
        /// Warning raised when verification passes but the file is not writable; the database path
        /// is passed with it.
        /// </summary>
        const int _DatabaseFileNotWritableErrorCode = 1001;

        /// <summary>
        /// Warning raised when creating an index fails for any reason other than a read-only
        /// database.
        /// </summary>
        const int _DatabaseCouldNotBeIndexed = 1002;

        /// <summary>
        /// Warning raised when the stored minor version is newer than the current one while the
        /// major version is accepted; the path is passed with it.
        /// </summary>
        const int _DatabaseMinorVersionDifferent = 1003;
        #endregion Error Codes

        const string _ResourceFacilityName = "Measurement Subsystem";

        /// <summary>
        /// Passed where no named column should be skipped. _FillDataTableWithColumnInfo calls
        /// Contains on the list, so callers hand in this list rather than null.
        /// </summary>
        static readonly string[] s_columnsToIgnoreEmpty =
        {
            string.Empty,
        };

        /// <summary>
        /// Key and link columns that are never offered as selectable measurement columns. ObjectId
        /// is deliberately absent here, so it stays selectable as a measurement column.
        /// </summary>
        static readonly string[] s_columnsToIgnoreMeasurements =
        {
            DbConstants.MeasurementId.Name,
            DbConstants.PlaneInfoId.Name,
            DbConstants.MultiPlaneId.Name,
            DbConstants.SegmentationObjectId.Name,
        };

        /// <summary>
        /// Same keys as s_columnsToIgnoreMeasurements plus ObjectId. Classification columns are the
        /// non-double columns of the measurement table, and ObjectId would otherwise appear among
        /// them.
        /// </summary>
        static readonly string[] s_columnsToIgnoreClassifications =
        {
            DbConstants.ObjectId.Name,
            DbConstants.MeasurementId.Name,
            DbConstants.PlaneInfoId.Name,
            DbConstants.MultiPlaneId.Name,
            DbConstants.SegmentationObjectId.Name,
        };

        /// <summary>
        /// The plane info key is not offered as a selectable plane info column. It is still used
        /// for the join between the measurement and plane info tables.
        /// </summary>
        static readonly string[] s_columnsToIgnorePlaneInfo =
        {
            DbConstants.PlaneInfoId.Name,
        };

        internal static int FacilityId
        {
            get { return s_notificationHelper.FacilityId; }
        }

        #region Database Creation

        /// <summary>
        /// Returns an open connection and leaves closing it to the caller. When verifyDatabase is
        /// true, a structural error closes the connection and throws DatabaseOpenFailureException
        /// carrying every collected message. An unwritable file only produces a warning. A
        /// NeedsPlaneInfo status is not treated as an error, so such a connection is still
        /// returned.
        /// </summary>
        internal static DbConnection OpenDatabase(
            string pathToDatabaseFile,
            bool verifyDatabase)
        {
            // Null is tested before emptiness so that a null path raises ArgumentNullException
            // rather than the general argument error below.
            if (pathToDatabaseFile == null)
            {
                throw new ArgumentNullException("pathToDatabaseFile");
            }

            if (string.IsNullOrEmpty(pathToDatabaseFile))
            {
                throw new ArgumentException(
                    "The path to the database file may not be empty.",
                    "pathToDatabaseFile");
            }

            // The parent folder is created on demand. Any failure is reported and rethrown as
            // MeasurementFailureException with the cause kept as the inner exception.
            string dataDirectory = Path.GetDirectoryName(pathToDatabaseFile);
            if (!Directory.Exists(dataDirectory))
            {
                try
                {
                    Directory.CreateDirectory(dataDirectory);
                }
                catch (Exception ex)
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Error);

                    throw new MeasurementFailureException(
                        "Could not create database directory.",
                        ex);
                }
            }

            try
            {
                DbConnection connection = DatabaseModule.Facade.OpenDatabase(pathToDatabaseFile);
                // A new file opened by the facade counts as empty, so the base tables and the
                // version row are written before verification runs. Without this, verification of
                // a new file would fail on the required tables.
                if (_IsDatabaseEmpty(connection))
                {
                    s_log.Debug(string.Format(
                         CultureInfo.InvariantCulture, "No database file found at '{0}' - Creating an empty one", pathToDatabaseFile));
                    // _InitializeMeasurementDb must run first because it creates the global info
                    // table into which _InitializeGlobalInfo inserts the version row.
                    _InitializeMeasurementDb(connection);
                    _InitializeGlobalInfo(connection);
                }

                if (verifyDatabase)
                {
                    StringBuilder errorString = new StringBuilder();
                    // Messages from every check are appended to errorString, and only a status of
                    // Error rejects the database. Valid and NeedsPlaneInfo both continue to the
                    // writability check.
                    DatabaseStatus status =
                        _VerifyDatabase(
                        connection,
                        errorString,
                        pathToDatabaseFile);
                    if (status == DatabaseStatus.Error)
                    {
                        // The rejected connection is closed and disposed through AppContext.Invoke
                        // before the exception is thrown, so the caller never receives it.
                        AppContext.Invoke(new Action(() =>
                        {
                            connection.Close();
                            connection.Dispose();
                        }));

                        // The explanatory prefix is inserted at the start of the buffer so it
                        // comes before the per-table messages already collected.
                        errorString.Insert(
                            0, "The database structure is invalid and cannot be opened: "
                            + Environment.NewLine);
                        throw new DatabaseOpenFailureException(errorString.ToString());
                    }
                    else if (!_IsDatabaseWritable(pathToDatabaseFile))
                    {
                        s_notificationHelper.Warning(
                            _DatabaseFileNotWritableErrorCode,
                            pathToDatabaseFile);
                    }
                }
                return connection;
            }
            catch (DbException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Error);

                throw new DatabaseOpenFailureException("Open database file failed.", ex);
            }
            catch (NullReferenceException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Error);

                throw new MeasurementFailureException("DatabaseModule uninitialized.", ex);
            }
        }

        /// <summary>
        /// Delegates to FileUtilities.IsFileWritable, passing the shared exception reporter.
        /// </summary>
        static bool _IsDatabaseWritable(string pathToDatabaseFile)
        {
            return
                FileUtilities.IsFileWritable(
                    pathToDatabaseFile,
                    ExceptionReporter.Reporter);
        }

        /// <summary>
        /// Public pass-through to the facade. Every existence check in this class goes through it.
        /// </summary>
        public static bool DoesTableExist(DbConnection connection, string tableName)
        {
            return DatabaseModule.Facade.DoesTableExist(connection, tableName);
        }

        static bool _DoesIndexExist(DbConnection connection, string indexName)
        {
            return DatabaseModule.Facade.DoesIndexExist(connection, indexName);
        }

        /// <summary>
        /// Reads the table's schema columns into a name/type info table, skipping none, and maps
        /// each declared SQL type string to a .NET type through DbConstants.GetColumnDataType. Rows
        /// whose name or type is not a string are left out. The verification helpers compare the
        /// resulting dictionary with the DbConstants required-column dictionaries.
        /// </summary>
        static Dictionary<string, Type> _GetColumnNameTypeDictionary(
            DbConnection connection,
            string tableName)
        {
            var table = _CreateColumnInfoTable(tableName);
            _FillDataTableWithColumnInfo(
                connection,
                tableName,
                table,
                s_columnsToIgnoreEmpty,
                null);

            var dictionary = new Dictionary<string, Type>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                string name = table.Rows[i]["ColumnName"] as string;
                string type = table.Rows[i]["Type"] as string;
                if (name != null && type != null)
                {
                    dictionary.Add(name, DbConstants.GetColumnDataType(type));
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Used for tables with a fixed schema: any actual column that is not among the required
        /// names makes the check fail and appends one message. Tables that may carry extra columns
        /// use _CheckNonRequiredColumnTypes instead.
        /// </summary>
        static bool _CheckActualColumnsForExtraColumns(
            string tableName,
            IEnumerable<string> actualColumnNames,
            IEnumerable<string> requiredColumnNames,
            StringBuilder errorString)
        {
            bool passed = true;
            var additionalColumnNames =
                actualColumnNames.Where(columnName => !requiredColumnNames.Contains(columnName));
            if (additionalColumnNames.Any())
            {
                errorString.AppendFormat(
                    CultureInfo.InvariantCulture,
                    "Table {0}, contains unexpected columns, {1}.",
                    tableName,
                    additionalColumnNames);
                errorString.AppendLine();
                passed = false;
            }

            return passed;
        }

        /// <summary>
        /// Collects each required name that is absent and writes one line listing them. For
        /// example, if ZStep and TimeStep are missing from table PlaneInfo, the line reads "Table
        /// PlaneInfo is missing required columns (ZStep, TimeStep).".
        /// </summary>
        static bool _CheckActualColumnsForRequiredColumns(
            string tableName,
            IEnumerable<string> actualColumnNames,
            IEnumerable<string> requiredColumnNames,
            StringBuilder errorString)
        {
            bool passed = true;
            var missingColumnNames =
                 (
                    from c in requiredColumnNames where (!actualColumnNames.Contains(c)) select c
                    ).ToArray();
            if (missingColumnNames.Any())
            {
                errorString.AppendFormat(
                    CultureInfo.InvariantCulture,
                    "Table {0} is missing required columns (", tableName);

                // The flag puts ", " before every name except the first, so the list has no
                // leading or trailing separator.
                bool needsDelimiter = false;
                foreach (string column in missingColumnNames)
                {
                    if (needsDelimiter)
                    {
                        errorString.Append(", ");
                    }

                    errorString.Append(column);
                    needsDelimiter = true;
                }

                errorString.Append(").");
                errorString.AppendLine();

                passed = false;
            }

            return passed;
        }

        /// <summary>
        /// Compares types only for required columns that are actually present; absent ones are left
        /// to _CheckActualColumnsForRequiredColumns. Each mismatch appends its own line, so one
        /// call can report several columns.
        /// </summary>
        static bool _CheckRequiredColumnTypes(
            string tableName,
            Dictionary<string, Type> actualColumns,
            Dictionary<string, Type> requiredColumns,
            StringBuilder errorString)
        {
            bool passed = true;

            var requiredColumnNames = requiredColumns.Keys;
            var actualColumnNames = actualColumns.Keys;
            // The query keeps a required column only when it exists in the table and its mapped
            // type differs from the required type.
            var matchingColumns =
                from columnName in requiredColumnNames where
                (actualColumnNames.Contains(columnName)) && (requiredColumns[columnName] != actualColumns[columnName])
                select columnName;

            foreach (string columnName in matchingColumns)
            {
                errorString.AppendFormat(CultureInfo.InvariantCulture,
                "Table {0}, column {1} is type {2} but is expected to be type {3}.",
                tableName,
                columnName,
                    actualColumns[columnName],
                    requiredColumns[columnName]);
                errorString.AppendLine();

                passed = false;
            }

            return passed;
        }

        /// <summary>
        /// Loads every row of the measurement set table, including the id-0 plane info row, and
        /// converts each id to long. ToList materialises the ids so that later Any and Contains
        /// calls do not query the database again.
        /// </summary>
        static IEnumerable<long> _GetEnumerableMeasurementSetIds(DbConnection connection)
        {
            DataTable measurementSetTable = GetAllMeasurementSets(connection);
            return
                (from item in measurementSetTable.Rows.Cast<DataRow>() select Convert.ToInt64(
                    item[DbConstants.MeasurementSetId.Name], CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>
        /// Verifies the three tables that every database must have, each against its fixed column
        /// set.
        /// </summary>
        static bool _VerifyRequiredTablesExist(DbConnection connection, StringBuilder errorString)
        {
            var requiredTables =
                new Dictionary<string, Dictionary<string, Type>>
            {
                   {
                       DbConstants.EventMarkTable,
                       DbConstants.RequiredColumnsEventMarkTable
                   },
                   {
                       DbConstants.MeasurementSetTable,
                       DbConstants.RequiredColumnsMeasurementSetTable
                   },
                   {
                       DbConstants.MultiPlaneMappingTable,
                       DbConstants.RequiredColumnsMultiPlaneMappingTable
                   }
            };

            // Because of the && short-circuit, verification stops at the first failing table.
            // Later tables are not examined, so only the first failure's messages reach
            // errorString.
            var allTablesPass = requiredTables.Aggregate(
                true, (current, table) =>
                      current && _VerifyTable(
                          connection, table.Key, table.Value, errorString));

            return allTablesPass;
        }

        /// <summary>
        /// A table that does not exist fails outright. Otherwise the extra-column, required-column
        /// and type checks run in that order, and each later check is skipped once an earlier one
        /// has failed.
        /// </summary>
        static bool _VerifyTable(
            DbConnection connection,
            string tableName,
            Dictionary<string, Type> requiredColumns,
            StringBuilder errorString)
        {
            if (!DoesTableExist(connection, tableName))
            {
                errorString.AppendFormat(
                    CultureInfo.InvariantCulture, "Table {0} does not exist.", tableName);
                errorString.AppendLine();
                return false;
            }
            else
            {
                Dictionary<string, Type> actualColumns =
                    _GetColumnNameTypeDictionary(connection, tableName);

                var requiredColumnNames = requiredColumns.Keys;
                var actualColumnNames = actualColumns.Keys;

                bool passed = _CheckActualColumnsForExtraColumns(
                    tableName, actualColumnNames, requiredColumnNames, errorString);
                passed = passed && _CheckActualColumnsForRequiredColumns(
                    tableName, actualColumnNames, requiredColumnNames, errorString);

                passed = passed && _CheckRequiredColumnTypes(
                    tableName, actualColumns, requiredColumns, errorString);

                return passed;
            }
        }

        /// <summary>
        /// The global info table is optional, but if present it must match its fixed columns
        /// exactly. A null version means _GetDatabaseVersion has already written the reason. A
        /// stored major version above the current major fails. Otherwise a stored minor above the
        /// current minor only warns, and any other difference passes. For example, against current
        /// 2.3.0, stored 3.0.0 fails, 2.4.0 warns and passes, and 2.1.5 passes.
        /// </summary>
        static bool _VerifyDatabaseVersion(
            DbConnection connection,
            StringBuilder errorString,
            string pathToDatabaseFile)
        {
            if (
                DoesTableExist(connection, DbConstants.GlobalInfoTable) &&
                !_VerifyTable(
                    connection,
                    DbConstants.GlobalInfoTable,
                    DbConstants.RequiredColumnsGlobalInfoTable,
                    errorString))
            {
                return false;
            }

            // The table check above runs first, so the version query only runs against a global
            // info table that exists with the required columns, or is skipped when the table is
            // absent.
            ThreeDigitVersion databaseVersion = _GetDatabaseVersion(connection, errorString);
            if (databaseVersion == null)
            {
                return false;
            }

            if (databaseVersion.VersionString != DbConstants.CurrentDatabaseVersion.VersionString)
            {
                if (databaseVersion.MajorVersion > DbConstants.CurrentDatabaseVersion.MajorVersion)
                {
                    errorString.AppendFormat(
                        CultureInfo.InvariantCulture,
                        "The major version of the database is {0} but must not exceed {1}.",
                        databaseVersion.MajorVersion, DbConstants.CurrentDatabaseVersion.MajorVersion);
                    errorString.AppendLine();
                    return false;
                }
                else if (databaseVersion.MinorVersion > DbConstants.CurrentDatabaseVersion.MinorVersion)
                {
                    s_notificationHelper.Warning(
                        _DatabaseMinorVersionDifferent,
                        pathToDatabaseFile);
                }

            }

            return true;
        }

        /// <summary>
        /// Reads the version parameter row from the global info table. When that table is absent,
        /// DbConstants.DefaultDatabaseVersion is returned. A missing row or an unparsable string
        /// appends a message and returns null, which the caller treats as failure.
        /// </summary>
        static ThreeDigitVersion _GetDatabaseVersion(
            DbConnection connection,
            StringBuilder errorString)
        {
            string tableName = DbConstants.GlobalInfoTable;
            ThreeDigitVersion databaseVersion;
            if (DoesTableExist(connection, tableName))
            {
                // The parameter name comes from DbConstants and is placed inside single quotes, so
                // the WHERE clause compares against that fixed text.
                string queryGetVersion = string.Format(
                    CultureInfo.InvariantCulture,
                    "SELECT {0} FROM {1} WHERE {2} = '{3}'",
                    DbConstants.ParameterValue.Name,
                    DbConstants.GlobalInfoTable,
                    DbConstants.ParameterName.Name,
                    DbConstants.ParameterDatabaseVersion);
                DataTable versionTable = ExecuteQueryWithTableResult(connection, queryGetVersion);
                if (versionTable.Rows.Count < 1)
                {
                    errorString.AppendFormat(
                        CultureInfo.InvariantCulture,
                        "Table {0} does not have a {1} entry.",
                        tableName,
                        DbConstants.ParameterDatabaseVersion);
                    errorString.AppendLine();
                    return null;
                }
                else
                {
                    // Only the first matching row is read if several exist.
                    string databaseVersionString =
                        (string)versionTable.Rows[0][DbConstants.ParameterValue.Name];
                    try
                    {
                        databaseVersion = new ThreeDigitVersion(databaseVersionString);
                    }
                    catch (FormatException ex)
                    {
                        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.NonFatal);
                        errorString.AppendFormat(
                            CultureInfo.InvariantCulture,
                            "Table {0} does not have a valid {1} entry.",
                            tableName,
                            DbConstants.ParameterDatabaseVersion);
                        errorString.AppendLine();
                        return null;
                    }
                }
            }
            else
            {
                databaseVersion =
                    DbConstants.DefaultDatabaseVersion;
            }
            return databaseVersion;
        }

        /// <summary>
        /// Measurement tables are optional per set. When present, columns beyond the required ones
        /// are allowed only if they map to double or bool, and every required column must exist
        /// with its exact type. The extra-column type check runs first, and a failure there skips
        /// the other two checks.
        /// </summary>
        static bool _VerifyMeasurementTable(
            DbConnection connection,
            StringBuilder errorString,
            long measurementSet)
        {
            string tableName = DbConstants.GetMeasurementTableName(measurementSet);
            if (!DoesTableExist(connection, tableName))
            {
                return true;
            }
            else
            {
                Dictionary<string, Type> actualColumns =
                    _GetColumnNameTypeDictionary(connection, tableName);
                var actualColumnNames = actualColumns.Keys;

                var requiredColumnNames = DbConstants.RequiredColumnsMeasurementTable.Keys;
                var allowedAdditionalTypes = new List<Type>
                {
                    typeof(double), 
                    typeof(bool)
                };
                bool passed = _CheckNonRequiredColumnTypes(
                    tableName, actualColumns, actualColumnNames, requiredColumnNames,
                    allowedAdditionalTypes, errorString);
                passed = passed && _CheckActualColumnsForRequiredColumns(
                    tableName,
                    actualColumnNames,
                    requiredColumnNames, errorString);
                passed = passed && _CheckRequiredColumnTypes(
                    tableName, actualColumns, DbConstants.RequiredColumnsMeasurementTable, errorString);
                return passed;
            }
        }

        /// <summary>
        /// Inputs tables are optional, and their columns are free-form. A present table needs at
        /// least one column and nothing more is checked.
        /// </summary>
        static bool _VerifyMeasurementInputsTable(
            DbConnection connection,
            StringBuilder errorString,
            long measurementSet)
        {
            string tableName = DbConstants.GetMeasurementInputsTableName(measurementSet);
            if (!DoesTableExist(connection, tableName))
            {
                return true;
            }
            Dictionary<string, Type> actualColumns =
                _GetColumnNameTypeDictionary(connection, tableName);

            if (actualColumns.Keys.Count < 1)
            {
                errorString.AppendFormat(
                    CultureInfo.InvariantCulture,
                    "Table {0} must have at least 1 column.",
                    tableName);
                errorString.AppendLine();
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same pattern as _VerifyMeasurementTable, but summary tables may carry extra columns only
        /// of type double, so an extra bool column is rejected here.
        /// </summary>
        static bool _VerifySummaryMeasurementTable(
            DbConnection connection,
            StringBuilder errorString,
            long measurementSet)
        {
            string tableName = DbConstants.GetSummaryMeasurementTableName(measurementSet);
            if (!DoesTableExist(connection, tableName))
            {
                return true;
            }

            Dictionary<string, Type> actualColumns =
                _GetColumnNameTypeDictionary(connection, tableName);
            var actualColumnNames = actualColumns.Keys;
            var requiredColumnNames = DbConstants.RequiredColumnsSummaryMeasurementTable.Keys;
            var allowedAdditionalTypes = new List<Type> {typeof(double)};
            bool passed = _CheckNonRequiredColumnTypes(
                tableName,
                actualColumns,
                actualColumnNames,
                requiredColumnNames,
                allowedAdditionalTypes,
                errorString);
            passed = passed && _CheckActualColumnsForRequiredColumns(
                tableName,
                actualColumnNames,
                requiredColumnNames,
                errorString);
            passed = passed && _CheckRequiredColumnTypes(
                tableName,
                actualColumns,
                DbConstants.RequiredColumnsSummaryMeasurementTable,
                errorString);

            return passed;
        }

        /// <summary>
        /// Looks at every actual column that is not required and appends one line for each whose
        /// mapped type is not in the allowed list. All offending columns are reported, not only the
        /// first.
        /// </summary>
        static bool _CheckNonRequiredColumnTypes(
            string tableName,
            IDictionary<string, Type> actualColumns,
            IEnumerable<string> actualColumnNames,
            IEnumerable<string> requiredColumnNames,
            IEnumerable<Type> allowableAdditionalColumnTypes,
            StringBuilder errorString)
        {
            bool passed = true;

            var additionalColumnNames =
                actualColumnNames.Where(columnName => !requiredColumnNames.Contains(columnName));
            foreach (var additionalColumn in
                additionalColumnNames.Where(additionalColumn =>
                                            !allowableAdditionalColumnTypes.Contains(
                                                actualColumns[additionalColumn])))
            {
                errorString.AppendFormat(
                    CultureInfo.InvariantCulture,
                    "Table {0}, column {1} is type {2} but is expected to be type {3}.",
                    tableName,
                    additionalColumn,
                    actualColumns[additionalColumn],
                    allowableAdditionalColumnTypes);
                errorString.AppendLine();

                passed = false;
            }

            return passed;
        }

        /// <summary>
        /// For per-set tables with a fixed schema that may or may not exist. An absent table
        /// passes; a present one must match the given columns exactly, using the same ordered
        /// checks as _VerifyTable.
        /// </summary>
        static bool _VerifyOptionalTableWithFixedColumns(
           string tableName,
           DbConnection connection,
           Dictionary<string, Type> columns,
           StringBuilder errorString)
        {
            if (!DoesTableExist(connection, tableName))
            {
                return true;
            }
            else
            {
                Dictionary<string, Type> actualColumns =
                    _GetColumnNameTypeDictionary(connection, tableName);
                var actualColumnNames = actualColumns.Keys;
                var requiredColumnNames = columns.Keys;

                bool passed = _CheckActualColumnsForExtraColumns(
                    tableName, actualColumnNames, requiredColumnNames, errorString);
                passed = passed && _CheckActualColumnsForRequiredColumns(
                    tableName,
                    actualColumnNames,
                    requiredColumnNames, errorString);
                passed = passed && _CheckRequiredColumnTypes(
                    tableName, actualColumns, columns, errorString);

                return passed;
            }
        }

        /// <summary>
        /// If the plane info table is absent, the database is valid only while the measurement set
        /// table has no rows at all. If the table is present, the measurement set table must
        /// contain the id-0 row. The plane info table must hold every required column with its
        /// required type. Extra plane info columns are not checked, so additional metadata columns
        /// are accepted.
        /// </summary>
        static bool _VerifyPlaneInfoTable(DbConnection connection, StringBuilder errorString)
        {
            string tableName = DbConstants.PlaneInfoTable;
            IEnumerable<long> measurementSetIds =
                _GetEnumerableMeasurementSetIds(connection);

            if (!DoesTableExist(connection, tableName))
            {
                if (!measurementSetIds.Any())
                {
                    return true;
                }
                else
                {
                    errorString.AppendFormat(
                    CultureInfo.InvariantCulture,
                    "Table {0} contains entries, but table {1} does not exist.",
                    DbConstants.MeasurementSetTable, DbConstants.PlaneInfoTable);
                    errorString.AppendLine();
                    return false;
                }
            }

            // Id 0 is the row UpdateDatasetMetadata inserts for plane information. A plane info
            // table without that row is treated as inconsistent.
            if (!measurementSetIds.Contains(0))
            {
                errorString.AppendFormat(
                    CultureInfo.InvariantCulture,
                    "Table {0} exists, but table {1} does not have an entry for it.",
                    DbConstants.PlaneInfoTable, DbConstants.MeasurementSetTable);
                errorString.AppendLine();
                return false;
            }

            Dictionary<string, Type> actualColumns =
                _GetColumnNameTypeDictionary(connection, tableName);
            var actualColumnNames = actualColumns.Keys;
            var requiredColumnNames = DbConstants.RequiredColumnsPlaneInfoTable.Keys;

            bool passed = _CheckActualColumnsForRequiredColumns(
                tableName, actualColumnNames, requiredColumnNames, errorString);
            passed = passed && _CheckRequiredColumnTypes(
                tableName, actualColumns, DbConstants.RequiredColumnsPlaneInfoTable, errorString);

            return passed;
        }

        /// <summary>
        /// Runs all five per-set table checks without short-circuiting, so messages from every
        /// failing table of the set accumulate in errorString.
        /// </summary>
        static bool _VerifyMeasurementSet(
            DbConnection connection, StringBuilder errorString, long measurementSet)
        {
            bool passed = _VerifyMeasurementTable(
                connection, errorString, measurementSet);

            if (!_VerifyMeasurementInputsTable(connection, errorString, measurementSet))
            {
                passed = false;
            }

            if (!_VerifySummaryMeasurementTable(connection, errorString, measurementSet))
            {
                passed = false;
            }

            // The segmentation and segmentation blob tables reuse one local pair of name and
            // column variables. Each pair is checked as an optional table with fixed columns.
            string tableName = DbConstants.GetSegmentationTableName(measurementSet);
            Dictionary<string, Type> columns = DbConstants.RequiredColumnsSegmentationTable;
            if (!_VerifyOptionalTableWithFixedColumns(
                tableName, connection, columns, errorString))
            {
                passed = false;
            }

            tableName = DbConstants.GetSegmentationBlobTableName(measurementSet);
            columns = DbConstants.RequiredColumnsSegmentationBlobTable;
            if (!_VerifyOptionalTableWithFixedColumns(
                tableName, connection, columns, errorString))
            {
                passed = false;
            }

            return passed;
        }

        /// <summary>
        /// Checks each measurement set id and keeps going after failures. Negative ids are errors,
        /// id 0 is the plane info entry and is skipped, and positive ids have their per-set tables
        /// verified.
        /// </summary>
        static bool _VerifyMeasurementTables(DbConnection connection, StringBuilder errorString)
        {
            bool passed = true;
            IEnumerable<long> measurementSetIds =
                _GetEnumerableMeasurementSetIds(connection);
            foreach (long measurementSetId in measurementSetIds)
            {
                if (measurementSetId < 0)
                {
                    errorString.AppendFormat(
                        CultureInfo.InvariantCulture,
                        "Table {0} contains an invalid {1} ({2}).",
                        DbConstants.MeasurementSetTable,
                        DbConstants.MeasurementSetId.Name,
                        measurementSetId);
                    errorString.AppendLine();

                    passed = false;
                }
                else if (
                    measurementSetId > 0 &&
                    !_VerifyMeasurementSet(connection, errorString, measurementSetId))
                {
                    passed = false;
                }
            }

            return passed;
        }

        /// <summary>
        /// Order matters: the required tables, version and plane info checks each return Error
        /// immediately, so later checks never run on a database that has already failed.
        /// NeedsPlaneInfo is returned only when the plane info table is absent. By then
        /// _VerifyPlaneInfoTable has passed, which means the measurement set table is empty, so the
        /// per-set loop would have nothing to check.
        /// </summary>
        static DatabaseStatus _VerifyDatabase(
            DbConnection connection, StringBuilder errorString, string pathToDatabaseFile)
        {
            if (!_VerifyRequiredTablesExist(connection, errorString))
            {
                return DatabaseStatus.Error;
            }

            if (!_VerifyDatabaseVersion(connection, errorString, pathToDatabaseFile))
            {
                return DatabaseStatus.Error;
            }

            if (!_VerifyPlaneInfoTable(connection, errorString))
            {
                return DatabaseStatus.Error;
            }

            if (!DoesTableExist(connection, DbConstants.PlaneInfoTable))
            {
                return DatabaseStatus.NeedsPlaneInfo;
            }

            if (!_VerifyMeasurementTables(connection, errorString))
            {
                return DatabaseStatus.Error;
            }

            return DatabaseStatus.Valid;
        }

        /// <summary>
        /// Removes one measurement set. The row in the measurement set table is deleted first, then
        /// the measurement, inputs, segmentation, segmentation blob and summary tables for that id
        /// are dropped if they exist. Id 0 is refused because it holds plane information. An id
        /// with no row and no tables completes without error.
        /// </summary>
        public static void DeleteMeasurement(
            DbConnection connection,
            int measurementSetId)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (measurementSetId == 0)
            {
                throw new ArgumentException("Cannot delete plane info");
            }

            // This command is used only for deleting the row. Each table drop below creates its
            // own command inside _DeleteTable.
            using (DbCommand command = connection.CreateCommand())
            {
                // Delete the measurement set from measurement set list
                string deleteMeasurement = string.Format(
                    CultureInfo.InvariantCulture,
                    "DELETE FROM {0} WHERE {1} = {2}",
                    DbConstants.MeasurementSetTable,
                    DbConstants.MeasurementSetId.Name,
                    measurementSetId);

                command.CommandText = deleteMeasurement;
                command.Connection = connection;

                try
                {
                    command.ExecuteNonQuery();
                }
                catch (DbException ex)
                {
                    ExceptionReporter.Reporter.HandleException(ex,
                        ExceptionStatus.Error);

                    throw new MeasurementFailureException(
                        "Delete measurement set record fails.", ex);
                }

                // Delete measurement table
                string measurementTableName =
                    DbConstants.GetMeasurementTableName(measurementSetId);
                _DeleteTable(connection, measurementTableName);

                // Delete the measurement inputs table
                string measurementInputsTableName =
                    DbConstants.GetMeasurementInputsTableName(measurementSetId);
                _DeleteTable(connection, measurementInputsTableName);

                // Delete the segmentation table
                string segmentationTableName =
                    DbConstants.GetSegmentationTableName(measurementSetId);
                _DeleteTable(connection, segmentationTableName);

                // Delete the segmentation blob table
                string segmentationBlobTableName =
                    DbConstants.GetSegmentationBlobTableName(measurementSetId);
                _DeleteTable(connection, segmentationBlobTableName);

                // Delete the summary measure table
                string summaryMeasurementTableName =
                    DbConstants.GetSummaryMeasurementTableName(measurementSetId);
                _DeleteTable(connection, summaryMeasurementTableName);
            }
        }

        /// <summary>
        /// Drops the named table only when it exists, so absent optional per-set tables are skipped
        /// silently. A failed DROP is reported and rethrown as MeasurementFailureException naming
        /// the table.
        /// </summary>
        static void _DeleteTable(DbConnection connection, string tableName)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (DoesTableExist(connection, tableName))
            {
                DbCommand command = connection.CreateCommand();
                string deleteTable = string.Format(
                    CultureInfo.InvariantCulture,
                    "DROP TABLE {0}",
                    tableName);
                command.CommandText = deleteTable;
                command.Connection = connection;

                try
                {
                    command.ExecuteNonQuery();
                }
                catch (DbException ex)
                {
                    ExceptionReporter.Reporter.HandleException(ex,
                        ExceptionStatus.Error);

                    throw new MeasurementFailureException(
                        "Delete " + tableName + " table failed.", ex);
                }
            }
        }

        /// <summary>
        /// Creates the four base tables of a new database on one reused command: global info, event
        /// mark, measurement set and multi-plane mapping. Plane info and per-set tables are not
        /// created here. The measurement set id is INTEGER PRIMARY KEY without AUTOINCREMENT
        /// because AddMeasurementSet chooses ids itself, while event mark ids are generated by
        /// SQLite.
        /// </summary>
        static void _InitializeMeasurementDb(
            DbConnection connection)
        {
            using (DbCommand command = connection.CreateCommand())
            {
                string globalInfoCreation =
                    string.Format(CultureInfo.InvariantCulture, @"
CREATE TABLE [{0}] (
[{1}] NVARCHAR(256) NOT NULL,
[{2}] NVARCHAR(1024) NOT NULL
);
", DbConstants.GlobalInfoTable, DbConstants.ParameterName.Name, DbConstants.ParameterValue.Name);
                command.CommandText = globalInfoCreation;
                command.Connection = connection;
                command.ExecuteNonQuery();

                string eventMarkCreation = string.Format(CultureInfo.InvariantCulture, @"
CREATE TABLE [{0}] (
[{1}] INTEGER  NOT NULL PRIMARY KEY AUTOINCREMENT,
[{2}] INT  NOT NULL,
[{3}] TIMESTAMP DEFAULT CURRENT_TIMESTAMP NOT NULL,
[{4}] NVARCHAR(100)  NOT NULL,
[{5}] NVARCHAR(255)  NOT NULL
);
",
                    DbConstants.EventMarkTable, DbConstants.EventMarkId.Name,
                    DbConstants.TimeStep.Name, DbConstants.Timestamp.Name,
                    DbConstants.Category.Name, DbConstants.Annotation.Name);
                command.CommandText = eventMarkCreation;
                command.Connection = connection;
                command.ExecuteNonQuery();

                string measurementSetTableCreation = string.Format(
                    CultureInfo.InvariantCulture,
                    @"
CREATE TABLE [{0}] (
[{1}] INTEGER  PRIMARY KEY NOT NULL,
[{2}] NVARCHAR(250)  NOT NULL,
[{3}] NVARCHAR(250)  NOT NULL,
[{4}] NVARCHAR(1024)  NOT NULL,
[{5}] TIMESTAMP DEFAULT CURRENT_TIMESTAMP NOT NULL
);
",
                    DbConstants.MeasurementSetTable,
                    DbConstants.MeasurementSetId.Name,
                    DbConstants.MeasurementSetTransformName.Name,
                    DbConstants.MeasurementSetCustomName.Name,
                    DbConstants.Description.Name,
                    DbConstants.Timestamp.Name);
                command.CommandText = measurementSetTableCreation;
                command.Connection = connection;
                command.ExecuteNonQuery();

                string multiPlaneMappingTableCreation = string.Format(
                    CultureInfo.InvariantCulture,
                    @"
CREATE TABLE [{0}] (
[{1}] INTEGER  NOT NULL,
[{2}] INTEGER  NOT NULL
);
",
                    DbConstants.MultiPlaneMappingTable,
                    DbConstants.MultiPlaneMappingId.Name,
                    DbConstants.PlaneInfoId.Name);
                command.CommandText = multiPlaneMappingTableCreation;
                command.Connection = connection;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes a single row holding the version parameter name and the current version string.
        /// The DataTable is named after the global info table because InsertTable uses TableName as
        /// the target.
        /// </summary>
        static void _InitializeGlobalInfo(DbConnection connection)
        {
            var table =
                new DataTable(DbConstants.GlobalInfoTable)
                    {
                        Locale = CultureInfo.InvariantCulture
                    };
            table.Columns.Add(
                DbConstants.ParameterName.Name,
                DbConstants.ParameterName.DataType);
            table.Columns.Add(
                DbConstants.ParameterValue.Name,
                DbConstants.ParameterValue.DataType);
            table.Rows.Add(
                DbConstants.ParameterDatabaseVersion,
                DbConstants.CurrentDatabaseVersion.VersionString);

            InsertTable(connection, table);
        }

        static bool _IsDatabaseEmpty(DbConnection connection)
        {
            return DatabaseModule.Facade.IsDatabaseEmpty(connection);
        }

        /// <summary>
        /// Stores dataset plane information. The table needs at least five columns and one row, and
        /// its leading columns must match the standard plane info names and types in order. The
        /// rows are inserted into the plane info table, which is then indexed. The id-0 measurement
        /// set row is added if it does not exist yet. That row is what later lets AddMeasurementSet
        /// find a maximum id.
        /// </summary>
        public static void UpdateDatasetMetadata(DbConnection connection, DataTable table)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            if (table.Columns.Count < 5)
            {
                throw new ArgumentException("Too few columns.", "table");
            }

            if (table.Rows.Count < 1)
            {
                throw new ArgumentException("No data rows.", "table");
            }

            // assert that the top columns have the correct names and types
            int i;
            // Types are compared before names, so a column that is wrong in both ways reports the
            // type error. Name comparison ignores case, so "zstep" is accepted for "ZStep".
            for (i = 0; i < s_standardPlaneInfoColumnNames.Count; i++)
            {
                if (table.Columns[i].DataType != s_standardPlaneInfoColumnTypes[i])
                {
                    throw new ArgumentException(
                        "Incorrect type for a standard column.", table.Columns[i].ColumnName);
                }

                if (StringComparer.OrdinalIgnoreCase.Compare(
                    table.Columns[i].ColumnName, s_standardPlaneInfoColumnNames[i]) != 0)
                {
                    throw new ArgumentException(
                        "Incorrect standard column name", table.Columns[i].ColumnName);
                }
            }

            // insert the plane info
            try
            {
                // Facade failures are reported and wrapped as MeasurementFailureException. The
                // index and id-0 steps below are then skipped.
                DatabaseModule.Facade.InsertDataTable(
                    connection, DbConstants.PlaneInfoTable, table);
            }
            catch (DatabaseFacadeFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(
                    ex, ExceptionStatus.Error);

                throw new MeasurementFailureException(
                    "Could not insert/update plane information table.", ex);
            }

            // index the table; a read-only database is reported but ignored
            IndexPlaneInfoTable(connection);

            // The ids are read after the insert. Running this method again on a database that
            // already has the id-0 row inserts no second row.
            IEnumerable<long> measurementSetIds =
                _GetEnumerableMeasurementSetIds(connection);

            // check if a row exists for plane info
            if (!measurementSetIds.Contains(0))
            {
                // One timestamp feeds both the description text and the stored timestamp so that
                // they agree.
                DateTime now = DateTime.Now;
                string description =
                    _GenerateMeasurementSetDescription(_PlaneInformationMeasurementSetName, now);

                DataTable measurementSetTable = _CreateMeasurementSetDataTable();
                measurementSetTable.Rows.Add(
                    0, _PlaneInformationMeasurementSetName, _PlaneInformationMeasurementSetName,
                    description, now);

                // insert a row for plane info
                DatabaseModule.Facade.InsertDataTable(
                    connection, DbConstants.MeasurementSetTable, measurementSetTable);
            }
        }

        /// <summary>
        /// The target table is taken from table.TableName, so callers must name the DataTable after
        /// the database table. Facade failures are reported and rethrown as
        /// MeasurementFailureException.
        /// </summary>
        public static void InsertTable(DbConnection connection, DataTable table)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            // insert the table
            try
            {
                DatabaseModule.Facade.InsertDataTable(connection, table.TableName, table);
            }
            catch (DatabaseFacadeFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(
                    ex, ExceptionStatus.Error);

                throw new MeasurementFailureException("Could not insert table.", ex);
            }
        }

        /// <summary>
        /// Creates, if absent, a unique index on the plane info id and a unique index on the
        /// combined z, time, stage position and channel steps. Because the second index is unique,
        /// plane info rows with repeated step combinations make its creation fail, which ends in
        /// the indexing warning. A read-only database is recorded as ignored without a warning.
        /// </summary>
        public static void IndexPlaneInfoTable(DbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            try
            {
                // if table exists
                if (DoesTableExist(connection, DbConstants.PlaneInfoTable))
                {
                    // if the index doesn't exist
                    if (!_DoesIndexExist(
                        connection, DbConstants.PlaneInfoTableIndexPlaneInfoId))
                    {
                        // create the index
                        using (DbCommand command = connection.CreateCommand())
                        {
                            string indexPlaneInfoId = string.Format(
                                CultureInfo.InvariantCulture,
                                "CREATE UNIQUE INDEX [{0}] ON [{1}] ([{2}] ASC);",
                                DbConstants.PlaneInfoTableIndexPlaneInfoId,
                                DbConstants.PlaneInfoTable,
                                DbConstants.PlaneInfoId.Name);
                            command.CommandText = indexPlaneInfoId;
                            command.Connection = connection;
                            command.ExecuteNonQuery();
                        }
                    }

                    // if the index doesn't exist
                    if (!_DoesIndexExist(
                        connection, DbConstants.PlaneInfoTableIndexPlaneLocationSteps))
                    {
                        // create the index
                        using (DbCommand command = connection.CreateCommand())
                        {
                            string indexPlaneLocationSteps = string.Format(
                                CultureInfo.InvariantCulture,
                                "CREATE UNIQUE INDEX [{0}] ON [{1}] ([{2}] ASC, [{3}] ASC, [{4}] ASC, [{5}] ASC);",
                                DbConstants.PlaneInfoTableIndexPlaneLocationSteps,
                                DbConstants.PlaneInfoTable,
                                DbConstants.ZStep.Name,
                                DbConstants.TimeStep.Name,
                                DbConstants.StagePositionStep.Name,
                                DbConstants.ChannelStep.Name);
                            command.CommandText = indexPlaneLocationSteps;
                            command.Connection = connection;
                            command.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (SQLiteException ex)
            {
                // The SQLite error code separates a read-only file, which is expected when the
                // database is opened for viewing only, from other failures, which raise the
                // indexing warning.
                if ((SQLiteErrorCode)ex.ErrorCode == SQLiteErrorCode.ReadOnly)
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Ignored);
                }
                else
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.NonFatal);

                    s_notificationHelper.Warning(_DatabaseCouldNotBeIndexed);
                }
            }
            catch (DbException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.NonFatal);

                s_notificationHelper.Warning(_DatabaseCouldNotBeIndexed);
            }
        }

        /// <summary>
        /// Creates missing indexes for one measurement set, and only on tables that exist. The
        /// measurement table gets non-unique indexes on plane info id and object id. The
        /// segmentation table gets non-unique indexes on plane info id and blob id. The blob table
        /// gets a unique index on blob id. One command is reused for every statement. Errors are
        /// handled the same way as in IndexPlaneInfoTable.
        /// </summary>
        public static void IndexMeasurementTables(DbConnection connection, long measurementSetId)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            try
            {
                // create the measurement table indices
                using (DbCommand command = connection.CreateCommand())
                {
                    // if table exists
                    if (DoesTableExist(
                        connection, DbConstants.GetMeasurementTableName(measurementSetId)))
                    {
                        // if the index doesn't exist
                        if (!_DoesIndexExist(
                            connection, DbConstants.GetMeasurementTablePlaneInfoIdIndexName(measurementSetId)))
                        {
                            // create the index
                            string segmentationTablePlaneInfoIdIndex = string.Format(
                                CultureInfo.InvariantCulture,
                                "CREATE INDEX [{0}] ON [{1}] ([{2}] ASC);",
                                DbConstants.GetMeasurementTablePlaneInfoIdIndexName(measurementSetId),
                                DbConstants.GetMeasurementTableName(measurementSetId),
                                DbConstants.PlaneInfoId.Name);
                            command.CommandText = segmentationTablePlaneInfoIdIndex;
                            command.Connection = connection;
                            command.ExecuteNonQuery();
                        }

                        // if the index doesn't exist
                        if (!_DoesIndexExist(
                            connection, DbConstants.GetMeasurementTableObjectIdIndexName(measurementSetId)))
                        {
                            // create the index
                            string segmentationTableObjectIdIndex = string.Format(
                                CultureInfo.InvariantCulture,
                                "CREATE INDEX [{0}] ON [{1}] ([{2}] ASC);",
                                DbConstants.GetMeasurementTableObjectIdIndexName(measurementSetId),
                                DbConstants.GetMeasurementTableName(measurementSetId),
                                DbConstants.ObjectId.Name);
                            command.CommandText = segmentationTableObjectIdIndex;
                            command.Connection = connection;
                            command.ExecuteNonQuery();
                        }
                    }

                    // if table exists
                    if (DoesTableExist(
                        connection, DbConstants.GetSegmentationTableName(measurementSetId)))
                    {
                        // if the index doesn't exist
                        if (!_DoesIndexExist(
                            connection, DbConstants.GetSegmentationTablePlaneInfoIdIndexName(measurementSetId)))
                        {
                            // create the index
                            string segmentationTablePlaneInfoIdIndex = string.Format(
                                CultureInfo.InvariantCulture,
                                "CREATE INDEX [{0}] ON [{1}] ([{2}] ASC);",
                                DbConstants.GetSegmentationTablePlaneInfoIdIndexName(measurementSetId),
                                DbConstants.GetSegmentationTableName(measurementSetId),
                                DbConstants.PlaneInfoId.Name);
                            command.CommandText = segmentationTablePlaneInfoIdIndex;
                            command.Connection = connection;
                            command.ExecuteNonQuery();
                        }

                        // if the index doesn't exist
                        if (!_DoesIndexExist(
                            connection,
                            DbConstants.GetSegmentationTableSegmentationBlobIdIndexName(measurementSetId)))
                        {
                            string segmentationTableSegmentationBlobIdIndex = string.Format(
                                CultureInfo.InvariantCulture,
                                "CREATE INDEX [{0}] ON [{1}] ([{2}] ASC);",
                                DbConstants.GetSegmentationTableSegmentationBlobIdIndexName(measurementSetId),
                                DbConstants.GetSegmentationTableName(measurementSetId),
                                DbConstants.SegmentationBlobID.Name);
                            command.CommandText = segmentationTableSegmentationBlobIdIndex;
                            command.Connection = connection;
                            command.ExecuteNonQuery();
                        }
                    }

                    // if table exists
                    if (DoesTableExist(
                        connection, DbConstants.GetSegmentationBlobTableName(measurementSetId)))
                    {
                        // if the index doesn't exist
                        if (!_DoesIndexExist(
                            connection, DbConstants.GetSegmentationBlobTableIndexName(measurementSetId)))
                        {
                            // create the index
                            string segmentationBlobTableIndex = string.Format(
                                CultureInfo.InvariantCulture,
                                "CREATE UNIQUE INDEX [{0}] ON [{1}] ([{2}] ASC);",
                                DbConstants.GetSegmentationBlobTableIndexName(measurementSetId),
                                DbConstants.GetSegmentationBlobTableName(measurementSetId),
                                DbConstants.SegmentationBlobID.Name);
                            command.CommandText = segmentationBlobTableIndex;
                            command.Connection = connection;
                            command.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (SQLiteException ex)
            {
                if ((SQLiteErrorCode)ex.ErrorCode == SQLiteErrorCode.ReadOnly)
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Ignored);
                }
                else
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.NonFatal);

                    s_notificationHelper.Warning(_DatabaseCouldNotBeIndexed);
                }
            }
            catch (DbException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.NonFatal);

                s_notificationHelper.Warning(_DatabaseCouldNotBeIndexed);
            }
        }

        /// <summary>
        /// Returns one more than the largest plane info id. It returns 0 when the table is absent
        /// or empty, because MAX over no rows yields NULL, which arrives as DBNull. For example, a
        /// largest id of 41 gives 42.
        /// </summary>
        public static long GetNextPlaneInfoId(DbConnection connection)
        {
            if (DoesTableExist(connection, DbConstants.PlaneInfoTable))
            {
                // the plane info table has been set up
                string queryGetMaxId = string.Format(
                    CultureInfo.InvariantCulture,
                    "SELECT MAX({0}) FROM {1}",
                    DbConstants.PlaneInfoId.Name,
                    DbConstants.PlaneInfoTable);
                DataTable idTable = ExecuteQueryWithTableResult(connection, queryGetMaxId);

                // An aggregate SELECT returns exactly one row even on an empty table, so Rows[0]
                // exists and only its value needs testing.
                if (!(idTable.Rows[0][0] is DBNull))
                {
                    // there are rows in the plane information table
                    Int64 previousMaxId = Convert.ToInt64(
                        idTable.Rows[0][0], CultureInfo.InvariantCulture);

                    return (previousMaxId + 1);
                }
            }

            return 0;
        }

        /// <summary>
        /// For a specific Plane Location and Measurement Set/Analysis return the PlaneSegmentation object
        /// </summary>
        /// <param name="connection">Database Connection handle</param>
        /// <param name="planeLocation">Location from which to retrieve PlaneSegmentation</param>
        /// <param name="measurementSetId">Measurement Set ID to query PlaneSegmentation</param>
        /// <returns>PlaneSegmentation object from the Database or null if one does not exist or no tables exists</returns>
        public static PlaneSegmentation GetPlaneSegmentation(DbConnection connection,
            PlaneLocation planeLocation,
            int measurementSetId)
        {
            // If tables do not exist, return null
            if (!DoesTableExist(connection, DbConstants.GetSegmentationTableName(measurementSetId)) ||
                !DoesTableExist(connection, DbConstants.GetSegmentationBlobTableName(measurementSetId)))
            {
                return null;
            }

            // Builds a three-way join: plane info to segmentation on plane info id, then
            // segmentation to blob on blob id, filtered by all four steps of the requested
            // location. The unique plane location index keeps this to at most one plane info row.
            StringBuilder getPlaneSegmentationSql = new StringBuilder();
            getPlaneSegmentationSql.AppendFormat(
                CultureInfo.InvariantCulture,
                "SELECT p.[{0}],b.[{1}] FROM {2} p\n",
                DbConstants.PlaneInfoId.Name,
                DbConstants.SegmentationBlob.Name,
                DbConstants.PlaneInfoTable);
            getPlaneSegmentationSql.AppendFormat(CultureInfo.InvariantCulture,
                "JOIN {0} s ON p.{1} = s.{1}\n",
                DbConstants.GetSegmentationTableName(measurementSetId),
                DbConstants.PlaneInfoId.Name);

            getPlaneSegmentationSql.AppendFormat(
                CultureInfo.InvariantCulture,
                "JOIN {0} b ON s.{1} = b.{1}\n",
                DbConstants.GetSegmentationBlobTableName(measurementSetId),
                DbConstants.SegmentationBlobID.Name);

            getPlaneSegmentationSql.AppendFormat(
                CultureInfo.InvariantCulture,
                "WHERE (p.[{0}] = {1}) AND (p.[{2}] = {3}) AND (p.[{4}] = {5}) AND (p.[{6}] = {7})\n",
                DbConstants.ZStep.Name,
                planeLocation.ZStep,
                DbConstants.TimeStep.Name,
                planeLocation.TimeStep,
                DbConstants.StagePositionStep.Name,
                planeLocation.StageStep,
                DbConstants.ChannelStep.Name,
                planeLocation.ChannelStep);

            DataTable queryResults;
            try
            {
                // Only MeasurementFailureException is caught, which is how
                // ExecuteQueryWithTableResult reports query failures. It is wrapped again with a
                // message naming PlaneSegmentation.
                queryResults = ExecuteQueryWithTableResult(connection, getPlaneSegmentationSql.ToString());
            }
            catch (MeasurementFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Error);
                throw new MeasurementFailureException("Unable to retrieve the PlaneSegmentation object from the database",
                    ex);
            }

            if (queryResults.Rows.Count < 1)
            {
                // Empty rows = no information for the planeSegmentation so return null instead of an exception
                return null;
            }

            // Multiple rows - this should not happen due to indices
            if (queryResults.Rows.Count > 1)
            {
                throw new MeasurementFailureException(
                    "Multiple SegmentationBlob's exist in database for a single PlaneLocation");
            }

            // The blob is expected to hold XML that PlaneSegmentation.Create can read.
            byte[] planeSegmentationBlob = (byte[])queryResults.Rows[0][DbConstants.SegmentationBlob.Name];
            if (planeSegmentationBlob == null)
            {
                throw new MeasurementFailureException("Unable to retrieve the PlaneSegmentation object from the database");
            }

            try
            {
                // The blob is read through a MemoryStream and XmlReader that are disposed once the
                // element has been loaded, and the element is handed to PlaneSegmentation.Create.
                using (MemoryStream msSmBlob = new MemoryStream(planeSegmentationBlob))
                using (XmlReader xrSmBlob = XmlReader.Create(msSmBlob))
                {
                    XElement smXml = XElement.Load(xrSmBlob);
                    PlaneSegmentation planeSeg = PlaneSegmentation.Create(smXml);
                    return planeSeg;
                }
            }
            catch (ArgumentNullException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Error);
                throw new MeasurementFailureException("Unable to retrieve the PlaneSegmentation object from the database", ex);
            }
            catch (CoreUtilitiesFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Error);
                throw new MeasurementFailureException("Unable to retrieve the PlaneSegmentation object from the XML blob",
                    ex);
            }

        }

        /// <summary>
        /// Retrieves measurement inputs table for a measurement set
        /// </summary>
        public static DataTable GetMeasurementInputsTable(DbConnection connection, long measurementSetId)
        {
            // Returns every row of the set's inputs table, or null when the set has none, as for
            // id 0 or sets created without inputs.
            string inputsTableName = DbConstants.GetMeasurementInputsTableName(measurementSetId);

            // Check that the inputs table exists first
            if (!DoesTableExist(connection, inputsTableName))
            {
                // return null as this is entirely optional
                return null;
            }

            string queryText = string.Format(
                 CultureInfo.InvariantCulture,
                "SELECT * FROM {0}",
                inputsTableName);
            return ExecuteQueryWithTableResult(connection, queryText);
        }

        /// <summary>
        /// Returns id, transform name, custom name, description and timestamp for every measurement
        /// set, including the id-0 plane info row.
        /// </summary>
        public static DataTable GetAllMeasurementSets(DbConnection connection)
        {
            string queryText = string.Format(
                CultureInfo.InvariantCulture,
                "SELECT {0}, {1}, {2}, {3}, {4} FROM {5}",
                DbConstants.MeasurementSetId.Name,
                DbConstants.MeasurementSetTransformName.Name,
                DbConstants.MeasurementSetCustomName.Name,
                DbConstants.Description.Name,
                DbConstants.Timestamp.Name,
                DbConstants.MeasurementSetTable);

            return ExecuteQueryWithTableResult(connection, queryText);
        }

        /// <summary>
        /// Shared query runner. It validates its arguments, fills a DataTable, and rejects a result
        /// with no columns. A SELECT that matches nothing still returns its columns, so an empty
        /// row set is returned normally.
        /// </summary>
        public static DataTable ExecuteQueryWithTableResult(DbConnection connection, string queryText)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (queryText == null)
            {
                throw new ArgumentNullException("queryText");
            }

            if (queryText.Length == 0)
            {
                throw new ArgumentException("Query text cannot be empty", "queryText");
            }

            try
            {
                DataTable table = _QueryToDataTable(connection, queryText);
                // A table with no columns means the statement produced no result set at all, which
                // is reported as a failure instead of being returned.
                if (table.Columns.Count == 0)
                {
                    throw new MeasurementFailureException("No data columns were returned from the query");
                }
                else
                {
                    return table;
                }
            }
            catch (DbException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Error);
                throw new MeasurementFailureException("Query failure.", ex);
            }

        }
        #endregion Database Creation

        #region Measurement Set Queries

        /// <summary>
        /// For Data table columns where only the names are known (i.e. MeasurementInputs and Measurement)
        /// Query them from the Database and store them in a datatable
        /// </summary>
        static void _FillDataTableWithColumnInfo(
            DbConnection connection, string sourceTableName,
            DataTable table, IList<string> columnsToIgnore, string typeToIgnore)
        {
            // The restriction array supplies only the third schema restriction, the table name, so
            // the schema rows describe that table's columns. Each row provides COLUMN_NAME and
            // DATA_TYPE. A column is copied unless its name is in columnsToIgnore or its DATA_TYPE
            // equals typeToIgnore exactly. A null typeToIgnore therefore excludes no type. The
            // target table must be shaped like _CreateColumnInfoTable, because values are written
            // to positions 0 and 1.
            var columns =
                connection.GetSchema("Columns", new[] { null, null, sourceTableName });
            for (int i = 0; i < columns.Rows.Count; i++)
            {
                if (!columnsToIgnore.Contains(columns.Rows[i]["COLUMN_NAME"] as string) &&
                    (typeToIgnore != (string)columns.Rows[i]["DATA_TYPE"]))
                {
                    DataRow row = table.NewRow();
                    row[0] = columns.Rows[i]["COLUMN_NAME"];
                    row[1] = columns.Rows[i]["DATA_TYPE"];
                    table.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Builds the two-column shape, ColumnName and Type, that _FillDataTableWithColumnInfo
        /// writes into and _GetColumnNameTypeDictionary reads by name.
        /// </summary>
        static DataTable _CreateColumnInfoTable(string tableName)
        {
            var table = new DataTable(tableName)
            {
                Locale = CultureInfo.InvariantCulture
            };
            table.Columns.Add("ColumnName", typeof(string));
            table.Columns.Add("Type", typeof(string));

            return table;
        }

        /// <summary>
        /// Set 0 has no inputs table, so the info table comes back with no rows. Any other id lists
        /// every column of the set's inputs table.
        /// </summary>
        static DataTable _GetMeasurementInputColumns(DbConnection connection, int measurementSetId)
        {
            var measurementInputsTable =
                _CreateColumnInfoTable("MeasurementInputColumns");

            if (measurementSetId != 0)
            {
                string measurementInputsTableName =
                    DbConstants.GetMeasurementInputsTableName(measurementSetId);
                _FillDataTableWithColumnInfo(
                    connection,
                    measurementInputsTableName,
                    measurementInputsTable,
                    s_columnsToIgnoreEmpty,
                    null);
            }

            return measurementInputsTable;
        }

        /// <summary>
        /// Lists measurement table columns except the key columns and except those whose DATA_TYPE
        /// is "boolean". Boolean columns are offered as classifications instead. For set 0 the list
        /// is empty.
        /// </summary>
        static DataTable _GetMeasurementColumns(
            DbConnection connection, int measurementSetId)
        {
            var measurementsTable =
                _CreateColumnInfoTable("MeasurementColumns");

            if (measurementSetId != 0)
            {
                string measurementsTableName =
                    DbConstants.GetMeasurementTableName(measurementSetId);
                _FillDataTableWithColumnInfo(
                    connection,
                    measurementsTableName,
                    measurementsTable,
                    s_columnsToIgnoreMeasurements,
                    "boolean");
            }

            return measurementsTable;
        }

        /// <summary>
        /// Lists every plane info column except its id. It then adds each calculated column for
        /// which at least one of its dependency columns exists. Any single dependency is enough,
        /// because the test uses Any. Each calculated column added also increments s_columnCount.
        /// </summary>
        static DataTable _GetPlaneInfoColumns(DbConnection connection)
        {
            DataTable planeInfoTable = _CreateColumnInfoTable("PlaneInfoColumns");

            string tableName = DbConstants.PlaneInfoTable;
            _FillDataTableWithColumnInfo(
                connection,
                tableName,
                planeInfoTable,
                s_columnsToIgnorePlaneInfo,
                null);

            //Add calculated columns if requsite plane location info is present
            var columnNames =
                (from DataRow row in connection.GetSchema("Columns", new[] { null, null, tableName }).AsEnumerable() select
                     row.Field<string>("COLUMN_NAME")).ToList();
            foreach (var calculatedColumn in DbConstants.CalculatedPlaneInfoColumns)
            {
                var dependentColumns = DbConstants.CalculatedColumnDependencies[calculatedColumn.Name];
                if (dependentColumns.Any(columnNames.Contains))
                {
                    var row = planeInfoTable.NewRow();
                    row[0] = calculatedColumn.Name;
                    row[1] = calculatedColumn.DataType;
                    planeInfoTable.Rows.Add(row);
                    s_columnCount++;
                }
            }

            return planeInfoTable;
        }

        /// <summary>
        /// Lists measurement table columns whose DATA_TYPE is not "double", except the key columns
        /// and ObjectId. For example, with Area as double and IsMitotic as boolean, Area appears
        /// only among the measurement columns and IsMitotic only here.
        /// </summary>
        static DataTable _GetClassificationColumns(
            DbConnection connection, int measurementSetId)
        {
            var classificationTable =
                _CreateColumnInfoTable("MeasurementColumns");

            if (measurementSetId != 0)
            {
                string measurementTableName =
                    DbConstants.GetMeasurementTableName(measurementSetId);
                _FillDataTableWithColumnInfo(
                    connection,
                    measurementTableName,
                    classificationTable,
                    s_columnsToIgnoreClassifications,
                    "double");
            }

            return classificationTable;
        }

        /// <summary>
        /// Gathers the four column catalogues, plus the plane info list which includes calculated
        /// columns, and wraps them in a MeasurementSetQuery for the given set. For set 0 only the
        /// plane info catalogue has entries. The returned query decides which columns are enabled
        /// when it is later passed to RunQuery.
        /// </summary>
        public static MeasurementSetQuery GetMeasurementSetQuery(
            DatasetMeasurementManager datasetMeasurementManager,
            DbConnection connection,
            int measurementSetId)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (datasetMeasurementManager == null)
            {
                throw new ArgumentNullException("datasetMeasurementManager");
            }

            DataTable measurementInputsTable =
                _GetMeasurementInputColumns(connection, measurementSetId);

            DataTable measurementsTable =
                _GetMeasurementColumns(connection, measurementSetId);

            DataTable planeInfoTable =
                _GetPlaneInfoColumns(connection);

            DataTable classificationTable =
                _GetClassificationColumns(connection,
                measurementSetId);

            var query = new MeasurementSetQuery(
                datasetMeasurementManager,
                measurementSetId,
                "measurement-query",
                measurementInputsTable,
                measurementsTable,
                planeInfoTable,
                classificationTable);

            return query;
        }

        /// <summary>
        /// Appends the SELECT list in a fixed order: inputs under alias i, measurements under m,
        /// plane info under p, then classifications under m, because they live in the measurement
        /// table. This order defines the result column positions that s_columnCount and the
        /// hidden-column list depend on. The ArgumentException for no columns is turned into
        /// NoColumnsEnabledException by _GenerateQuerySql.
        /// </summary>
        static void _AddColumnSelection(
            StringBuilder sql,
            ICollection<string> inputs,
            ICollection<string> measurements,
            ICollection<string> planeInfo,
            ICollection<string> classifications)
        {
            int totalColumns = inputs.Count + measurements.Count + planeInfo.Count + classifications.Count;
            if (totalColumns <= 0)
            {
                throw new ArgumentException("No columns requested");
            }

            // SELECT i.Input, m.Width, p.X,
            foreach (string columnName in inputs)
            {
                // Every name passes through _QuoteIdentifier, so names with spaces or quotes still
                // form valid identifiers.
                sql.AppendFormat("i.{0},", _QuoteIdentifier(columnName));
            }

            foreach (string columnName in measurements)
            {
                sql.AppendFormat("m.{0},", _QuoteIdentifier(columnName));
            }

            foreach (string columnName in planeInfo)
            {
                sql.AppendFormat("p.{0},", _QuoteIdentifier(columnName));
            }

            foreach (string columnName in classifications)
            {
                sql.AppendFormat("m.{0},", _QuoteIdentifier(columnName));
            }

            // We always generate the selection clause - remove the last comma
            sql.Remove(sql.Length - 1, 1);
            sql.Append("\n");
        }

        /// <summary>
        /// ElapsedTime is the only calculated column that is understood. Any other name throws
        /// MeasurementFailureException, which the ArgumentException handler in _GenerateQuerySql
        /// does not catch.
        /// </summary>
        static void _AddCalculatedColumns(
            StringBuilder sql,
            MeasurementSetQuery query,
            IEnumerable<string> calculatedColumns)
        {
            foreach (string name in calculatedColumns)
            {
                if (name == DbConstants.ElapsedTime.Name)
                {
                    _AddCalculatedElapsedTime(sql, query);
                }
                else
                {
                    throw new MeasurementFailureException("Unknown calculated column");
                }
            }
        }

        /// <summary>
        /// Appends the CreationTime plane info column cast to double, minus the manager's reference
        /// time, under the ElapsedTime name. For example, a creation time of 1500 with a reference
        /// of 1000 gives 500. The leading comma relies on the selection list already having been
        /// written. Nothing is added when the reference time is null.
        /// </summary>
        static void _AddCalculatedElapsedTime(
            StringBuilder sql,
            MeasurementSetQuery query)
        {
            var referenceTime = query.MeasurementManager.ReferenceTime;
            if (referenceTime != null)
            {
                sql.AppendFormat(
                    ", (CAST(p.[{0}] as DOUBLE) - {1}) [{2}]",
                    "CreationTime",
                    referenceTime,
                    DbConstants.ElapsedTime.Name);
            }
        }

        /// <summary>
        /// Set 0 reads only the plane info table as p. Other sets read their measurement table as m
        /// and join plane info on the plane info id only when plane info columns are wanted. The
        /// inputs table is joined with ON 1=1, a cross join, so each of its rows is paired with
        /// every measurement row.
        /// </summary>
        static void _AddFromPhrase(
            int measurementSetId,
            StringBuilder sql,
            ICollection<string> inputs,
            ICollection<string> planeInfo)
        {
            // FROM Measurement m JOIN PlaneInfo p ON m.PlaneInfoId = p.PlaneInfoId JOIN Measurement0001 i ON 1=1
            if (measurementSetId == 0)
            {
                sql.AppendFormat(CultureInfo.InvariantCulture,
                    "FROM {0} p\n", DbConstants.PlaneInfoTable);
            }
            else
            {
                sql.AppendFormat(CultureInfo.InvariantCulture,
                    "FROM {0} m\n", DbConstants.GetMeasurementTableName(measurementSetId));
                if (planeInfo.Count > 0)
                {
                    sql.AppendFormat(CultureInfo.InvariantCulture,
                        "JOIN {0} p ON m.{1} = p.{1}\n",
                        DbConstants.PlaneInfoTable, DbConstants.PlaneInfoId.Name);
                }
            }

            if (inputs.Count > 0)
            {
                sql.AppendFormat(CultureInfo.InvariantCulture,
                    "JOIN {0} i ON 1=1\n", DbConstants.GetMeasurementInputsTableName(measurementSetId));
            }
        }

        /// <summary>
        /// Wraps a name in double quotes and doubles any quote inside it; null becomes an empty
        /// quoted name. For example, a"b becomes "a""b".
        /// </summary>
        static string _QuoteIdentifier(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Maps a filter's column source to its table alias, using m for both measurements and
        /// classifications as _AddColumnSelection does. Any other source yields an empty string.
        /// </summary>
        static string _GetQuotedColumnSql(string columnName, ColumnSource columnSource)
        {
            switch (columnSource)
            {
                case ColumnSource.Input:
                    {
                        return string.Format(
                            CultureInfo.InvariantCulture, "i.{0}",
                            _QuoteIdentifier(columnName));
                    }

                case ColumnSource.Measurement:
                case ColumnSource.Classification:
                    {
                        return string.Format(
                            CultureInfo.InvariantCulture, "m.{0}",
                            _QuoteIdentifier(columnName));
                    }

                case ColumnSource.PlaneInfo:
                    {
                        return string.Format(
                            CultureInfo.InvariantCulture, "p.{0}",
                            _QuoteIdentifier(columnName));
                    }
            }

            return string.Empty;
        }

        /// <summary>
        /// Turns one SimpleFilter into a WHERE fragment; any other filter type yields an empty
        /// string. The branch is chosen in this order: min only, max only, match, min and max,
        /// non-null. So a filter holding min, max and match is treated as a match. Values are
        /// formatted with the invariant culture. For example, MinValue 5 with UseInclusiveRange
        /// true on measurement column Area gives m."Area"  &gt;= 5.
        /// </summary>
        static string _GetFilterSql(ParameterSuite filter, ICollection<string> classifications)
        {
            StringBuilder sql = new StringBuilder();

            var simpleFilter = filter as SimpleFilter;
            if (simpleFilter == null)
            {
                return sql.ToString();
            }

            string columnName =
                _GetQuotedColumnSql(simpleFilter.ColumnName.GetValue(), simpleFilter.ColumnSource);

            ValueParameter minValueParameter = null;
            IParameterBase basePar;
            // Each optional setting is read by key, and a value that is not a ValueParameter
            // counts as absent.
            if (filter.TryGetValue("MinValue", out basePar))
            {
                minValueParameter = basePar as ValueParameter;
            }

            ValueParameter maxValueParameter = null;
            if (filter.TryGetValue("MaxValue", out basePar))
            {
                maxValueParameter = basePar as ValueParameter;
            }

            ValueParameter matchValueParameter = null;
            if (filter.TryGetValue("MatchValue", out basePar))
            {
                matchValueParameter = basePar as ValueParameter;
            }

            ValueParameter useInclusiveRangeParameter = null;
            if (filter.TryGetValue("UseInclusiveRange", out basePar))
            {
                useInclusiveRangeParameter = basePar as ValueParameter;
            }

            ValueParameter nonNullDataFilter = null;
            if (filter.TryGetValue("NonNullData", out basePar))
            {
                nonNullDataFilter = basePar as ValueParameter;
            }

            // At most one of minRange, maxRange and minMaxRange can be true, because each requires
            // a different presence pattern of the two bounds.
            bool minRange = minValueParameter != null && maxValueParameter == null;

            bool maxRange = minValueParameter == null && maxValueParameter != null;

            bool minMaxRange = minValueParameter != null && maxValueParameter != null;

            bool matchRange = matchValueParameter != null;

            bool inclusiveRange = useInclusiveRangeParameter != null;

            bool nonNullData = nonNullDataFilter != null;

            if (minRange)
            {
                sql.AppendFormat("{0} ", columnName);
                // A range is inclusive only when the UseInclusiveRange parameter exists and its
                // value is true; otherwise strict comparisons are used.
                if (inclusiveRange && (bool)useInclusiveRangeParameter.Value)
                {
                    sql.Append(" >= ");
                }
                else
                {
                    sql.Append(" > ");
                }

                sql.AppendFormat(CultureInfo.InvariantCulture, "{0}", minValueParameter.Value);
            }
            else if (maxRange)
            {
                sql.AppendFormat("{0} ", columnName);
                if (inclusiveRange && (bool)useInclusiveRangeParameter.Value)
                {
                    sql.Append(" <= ");
                }
                else
                {
                    sql.Append(" < ");
                }

                sql.AppendFormat(CultureInfo.InvariantCulture, "{0}", maxValueParameter.Value);
            }
            else if (matchRange)
            {
                // A boolean match becomes a bare predicate, prefixed with NOT for false. A
                // classification column is written as the quoted name without its m. alias. Both
                // cases give, for example, NOT "IsMitotic".
                if (matchValueParameter.Value is bool)
                {
                    if (!((bool)matchValueParameter.Value))
                    {
                        sql.Append("NOT ");
                    }

                    if (classifications.Contains(simpleFilter.ColumnName.Value))
                    {
                        // quote the the classification name
                        sql.Append(_QuoteIdentifier(simpleFilter.ColumnName.GetValue()));
                    }
                    else
                    {
                        sql.AppendFormat("{0}", columnName);
                    }
                }
                else
                {
                    // Other match values use equality. Strings are single-quoted with embedded
                    // quotes doubled, so O'Neil becomes 'O''Neil'; all other values are written
                    // with the invariant culture.
                    sql.AppendFormat("{0} = ", columnName);
                    object matchValue = matchValueParameter.Value;
                    string matchText = matchValue as string;
                    if (matchText != null)
                    {
                        sql.AppendFormat("'{0}'", matchText.Replace("'", "''"));
                    }
                    else
                    {
                        sql.AppendFormat(CultureInfo.InvariantCulture, "{0}", matchValue);
                    }
                }
            }
            else if (minMaxRange)
            {
                sql.AppendFormat("{0} ", columnName);
                if (inclusiveRange && (bool)useInclusiveRangeParameter.Value)
                {
                    sql.Append(" >= ");
                }
                else
                {
                    sql.Append(" > ");
                }

                sql.AppendFormat(CultureInfo.InvariantCulture, "{0}", minValueParameter.Value);

                sql.Append(" AND ");
                sql.AppendFormat("{0} ", columnName);
                if (inclusiveRange && (bool)useInclusiveRangeParameter.Value)
                {
                    sql.Append(" <= ");
                }
                else
                {
                    sql.Append(" < ");
                }

                sql.AppendFormat(CultureInfo.InvariantCulture, "{0}", maxValueParameter.Value);
            }
            else if (nonNullData)
            {
                // NonNullData true selects rows where the column has a value, and false selects
                // rows where it is NULL.
                sql.AppendFormat((bool)nonNullDataFilter.Value ?
                    "{0} IS NOT NULL" : "{0} IS NULL",
                    columnName);
            }

            return sql.ToString();
        }

        /// <summary>
        /// Wraps each filter fragment in parentheses and joins them with AND. For example,
        /// fragments a and b give WHERE (a) AND (b). With no filters, no WHERE clause is written.
        /// </summary>
        static void _AddWherePhrase(
            StringBuilder sql, ICollection<QueryFilter> filters, ICollection<string> classifications)
        {
            List<string> whereClauses = new List<string>(filters.Count);
            whereClauses.AddRange(filters.Select(filter => _GetFilterSql(filter, classifications)));

            if (whereClauses.Count > 0)
            {
                string fullClause = string.Join(") AND (", whereClauses.ToArray());
                sql.AppendFormat("WHERE ({0})", fullClause);
            }
        }

        /// <summary>
        /// Builds the full SQL for a query. It collects the enabled columns per source and appends
        /// hidden standard columns, recording their positions in the static list. It writes SELECT
        /// with any calculated columns, then FROM with the needed joins, then WHERE. The static
        /// counter and list describe only the most recent call, which RunQuery reads immediately
        /// afterwards.
        /// </summary>
        static string _GenerateQuerySql(
            int measurementSetId,
            MeasurementSetQuery query)
        {
            // Clear the hidden column index list
            s_listOfHiddenColumnIndex.Clear();
            // Trace with 2 enabled inputs and 3 enabled measurements when neither standard
            // measurement column is enabled: the count becomes 2, then 5, then ObjectId and
            // SegmentationObjectId are appended at positions 5 and 6, leaving 7. Those positions
            // match where _AddColumnSelection writes them.
            s_columnCount = 0;

            // Get all the Input column that is enabled.
            var inputs = query.MeasurementInputColumns.Where(column => column.GetValue()).Select(column => column.ID).ToList();
            s_columnCount += inputs.Count();

            // Get all Measurement columns that are enabled.
            var measurements = query.MeasurementColumns.Where(column => column.GetValue()).Select(column => column.ID).ToList();
            s_columnCount += measurements.Count;
            // The test is on the set's available measurement columns, not on the enabled ones. So
            // the standard id columns are forced in even when the user enabled none, but not for
            // set 0, which has no measurement columns.
            if (query.MeasurementColumns.Count > 0)
            {
                _ReConfigureQueryList(measurements, s_standardMeasurementQueryColumnNames);
            }

            // Calculated plane info columns are split off because they have no real column to
            // select. _AddCalculatedColumns writes them after everything else, and they are not
            // counted in s_columnCount.
            var calculatedNames = DbConstants.CalculatedPlaneInfoColumns.Select(c => c.Name);

            // Get all PlaneInfo columns that are enabled.
            var planeInfos = query.PlaneInfoColumns.Where(
                c => (!calculatedNames.Contains(c.ID)) && (c.GetValue())).Select(
                    c => c.ID).ToList();
            var calculatedPInfos = query.PlaneInfoColumns.Where(
                c => (calculatedNames.Contains(c.ID)) && (c.GetValue()))
                    .Select(c => c.ID).ToList();
            s_columnCount += planeInfos.Count;
            // Same forcing of the standard plane info step columns, recorded as hidden at
            // positions following the enabled plane info columns.
            if (query.PlaneInfoColumns.Count > 0)
            {
                _ReConfigureQueryList(planeInfos, s_standardPlanInfoQueryColumnNames);
            }

            // Get all the normalized classification columns that are enabled.
            var classifications = query.ClassificationColumns.Where(column => column.GetValue()).Select(column => column.ID).ToList();
            s_columnCount += classifications.Count;
            var sql = new StringBuilder();
            // SELECT
            sql.Append("SELECT ");
            // An ArgumentException from the selection, meaning no columns are enabled, is reported
            // and rethrown as NoColumnsEnabledException.
            try
            {
                _AddColumnSelection(sql, inputs, measurements, planeInfos, classifications);
                _AddCalculatedColumns(sql, query, calculatedPInfos);
            }
            catch (ArgumentException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Error);
                throw new NoColumnsEnabledException("No Columns enabled in Measurement Set Query.", ex);

            }

            // Make sure all columns in filters are selected in the output
            var filters = query.Filters.OfType<SimpleFilter>();
            // The SELECT list has already been written at this point, so the additions below only
            // change the FROM clause. They ensure the p or i alias used by a filter is joined when
            // no column from that table was selected.
            foreach (var filter in filters)
            {
                if (filter.ColumnSource == ColumnSource.PlaneInfo && planeInfos.Count == 0)
                {
                    // Include the filter's planeInfo column in the results
                    planeInfos.Add(filter.ColumnName.GetValue());
                }

                if (filter.ColumnSource == ColumnSource.Input && inputs.Count == 0)
                {
                    // Include the filter's input column in the results
                    inputs.Add(filter.ColumnName.GetValue());
                }
            }

            // FROM must follow the complete SELECT list and precede WHERE. The classification
            // names are passed on so that boolean filters on classification columns are written
            // without an alias.
            _AddFromPhrase(measurementSetId, sql, inputs, planeInfos);
            _AddWherePhrase(sql, query.Filters.ToList(), classifications);

            return sql.ToString();
        }

        /// <summary>
        /// Appends each standard column not already in the list and records its zero-based SELECT
        /// position from s_columnCount before incrementing it. Columns the user already enabled are
        /// left visible and are not recorded.
        /// </summary>
        static void _ReConfigureQueryList(ICollection<string> columnList, IEnumerable<string> standardQueryList)
        {
            var columnsNotInTheList = standardQueryList.Where(name => !columnList.Contains(name));
            foreach (var name in columnsNotInTheList)
            {
                columnList.Add(name);
                s_listOfHiddenColumnIndex.Add(s_columnCount);
                s_columnCount++;
            }
        }

        /// <summary>
        /// Converts the query's plane locations into filters first, so they take part in the WHERE
        /// clause. It then generates the SQL, runs it, and marks the recorded hidden positions on
        /// the result columns.
        /// </summary>
        public static DataTable RunQuery(
            DbConnection connection, MeasurementSetQuery measurementSetQuery)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            measurementSetQuery.ConvertPlaneLocationsToFilters();
            string sqlQuery =
                _GenerateQuerySql(measurementSetQuery.MeasurementSetId, measurementSetQuery);

            try
            {
                var measuregmentQueryTable = _QueryToDataTable(connection, sqlQuery);
                // Positions follow the SELECT order, so Columns[loop] is the column that
                // _ReConfigureQueryList recorded. Calculated columns come after s_columnCount and
                // are never marked.
                for (int loop = 0; loop < s_columnCount; loop++)
                {
                    if (s_listOfHiddenColumnIndex.Contains(loop))
                    {
                        measuregmentQueryTable.Columns[loop].ExtendedProperties.Add(
                            DataTableColumnProperty.IsHidden, true);
                    }
                }
                return measuregmentQueryTable;
            }
            catch (MeasurementFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Error);
                throw new MeasurementFailureException("Query Failed", ex);
            }
        }

        /// <summary>
        /// Runs a SELECT through a facade-created adapter and returns the filled table with the
        /// invariant culture. The command and adapter are disposed before returning. Database
        /// errors during Fill are reported and rethrown as MeasurementFailureException.
        /// </summary>
        static DataTable _QueryToDataTable(DbConnection connection, string query)
        {
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = query;

                using (DbDataAdapter adapter = DatabaseModule.Facade.CreateDbDataAdapter())
                {
                    adapter.SelectCommand = command;

                    var table =
                        new DataTable()
                            {
                                Locale = CultureInfo.InvariantCulture
                            };
                    try
                    {
                        adapter.Fill(table);
                    }
                    catch (DbException ex)
                    {
                        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Error);
                        throw new MeasurementFailureException("_QueryToDataTable Failed", ex);
                    }

                    return table;
                }
            }
        }

        #endregion Measurement Set Queries

        #region Measurement Set Definitions
        /// <summary>
        /// Finds a numbered name for a new set: it takes the highest number already used after
        /// displayName among rows with the same transform name, plus one. For example, Cell Count 1
        /// and Cell Count 3 give Cell Count 4, and no matches give Cell Count 1. AddMeasurementSet
        /// passes its uniqueId as transformName, the same value _AddMeasurementSet stores in that
        /// column, so numbering is counted per uniqueId.
        /// </summary>
        static string _GenerateCustomName(
            DbConnection connection,
            string transformName,
            string displayName)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (string.IsNullOrEmpty(transformName))
            {
                throw new ArgumentException(
                    "transformName must be a valid string", "transformName");
            }

            if (string.IsNullOrEmpty(displayName))
            {
                throw new ArgumentException(
                    "displayName must be a valid string", "displayName");
            }

            // GLOB is case-sensitive and requires the display name, a space and then a digit.
            // Single quotes in both values are doubled so they stay inside the SQL literals.
            string getMatchingNames = string.Format(
                CultureInfo.InvariantCulture,
                "SELECT {0} FROM {1} WHERE {2} = '{3}' AND {0} GLOB '{4} [0-9]*'",
                DbConstants.MeasurementSetCustomName.Name,
                DbConstants.MeasurementSetTable,
                DbConstants.MeasurementSetTransformName.Name,
                transformName.Replace("'", "''"),
                displayName.Replace("'", "''"));

            DataTable nameTable = ExecuteQueryWithTableResult(connection, getMatchingNames);

            // Determine the unique number to append
            int idScore = 1;
            if (nameTable.Rows.Count > 0)
            {
                // The display name is regex-escaped so its characters match literally, and the id
                // group captures the digits after the space.
                string pattern = Regex.Escape(displayName) + " (?<id>[0-9]*)";
                Regex regEx = new Regex(pattern);
                var matches =
                     (
                     from row in nameTable.Rows.Cast<DataRow>()
                     where row[0] is string select regEx.Match((string)row[0]));
                foreach (var id in matches.Where(match => match.Success).Select(match => match.Groups["id"].Value))
                {
                    try
                    {
                        // Numbers that fail to parse or overflow Int32 are logged as non-fatal and
                        // skipped, so one bad name does not stop the numbering.
                        int currentId = Convert.ToInt32(id, CultureInfo.InvariantCulture);
                        if (currentId >= idScore)
                        {
                            idScore = currentId + 1;
                        }
                    }
                    catch (FormatException ex)
                    {
                        ExceptionReporter.Reporter.HandleException(
                            ex, ExceptionStatus.NonFatal);
                    }
                    catch (OverflowException ex)
                    {
                        ExceptionReporter.Reporter.HandleException(
                            ex, ExceptionStatus.NonFatal);
                    }
                }
            }

            return displayName + " " + idScore;
        }

        /// <summary>
        /// Produces "name: " followed by the timestamp converted to local time and formatted with
        /// the current culture. The text therefore follows the user's regional settings.
        /// </summary>
        static string _GenerateMeasurementSetDescription(string customName, DateTime timestamp)
        {
            if (customName == null)
            {
                throw new ArgumentNullException("customName");
            }

            StringBuilder description = new StringBuilder();

            description.Append(customName);
            description.Append(": ");
            description.Append(
                timestamp.ToLocalTime().ToString(CultureInfo.CurrentCulture));

            return description.ToString();
        }

        /// <summary>
        /// Builds the five columns in the order that _AddMeasurementSet and UpdateDatasetMetadata
        /// pass row values: id, transform name, custom name, description, timestamp.
        /// </summary>
        static DataTable _CreateMeasurementSetDataTable()
        {
            var measurementSetTable =
                new DataTable()
                    {
                        Locale = CultureInfo.InvariantCulture
                    };
            measurementSetTable.Columns.Add(
                DbConstants.MeasurementSetId.Name,
                DbConstants.MeasurementSetId.DataType);
            measurementSetTable.Columns.Add(
                DbConstants.MeasurementSetTransformName.Name,
                DbConstants.MeasurementSetTransformName.DataType);
            measurementSetTable.Columns.Add(
                DbConstants.MeasurementSetCustomName.Name,
                DbConstants.MeasurementSetCustomName.DataType);
            measurementSetTable.Columns.Add(
                DbConstants.Description.Name,
                DbConstants.Description.DataType);
            measurementSetTable.Columns.Add(
                DbConstants.Timestamp.Name,
                DbConstants.Timestamp.DataType);

            return measurementSetTable;
        }

        /// <summary>
        /// Registers a new measurement set and returns its id, which is one more than the largest
        /// existing id. For example, ids 0, 1 and 2 give 3. Deleting the highest set lets its id be
        /// reused, while deleting a lower one leaves a gap. The uniqueId is stored as the transform
        /// name. Name and description are generated when not supplied, so transformDisplayName is
        /// required only when no name is given.
        /// </summary>
        public static long AddMeasurementSet(
            DbConnection connection,
            string uniqueId,
            string transformDisplayName,
            string desiredMeasurementName,
            string description)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (string.IsNullOrEmpty(uniqueId))
            {
                throw new ArgumentException("uniqueId must be a valid string", "uniqueId");
            }

            if (string.IsNullOrEmpty(desiredMeasurementName) &&
                string.IsNullOrEmpty(transformDisplayName))
            {
                throw new ArgumentException(
                    "transformDisplayName must be a valid string " +
                    "if desiredMeasurementName is not specified",
                    "transformDisplayName");
            }

            lock (s_lock)
            {
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = string.Format(
                        CultureInfo.InvariantCulture,
                        "SELECT MAX({0}) MaxId FROM {1}",
                        DbConstants.MeasurementSetId.Name,
                        DbConstants.MeasurementSetTable);
                    // MAX over an empty measurement set table yields DBNull rather than a long. So
                    // a set can only be added after UpdateDatasetMetadata has inserted the id-0
                    // row.
                    object maxId = command.ExecuteScalar();
                    if (!(maxId is long))
                    {
                        throw new MeasurementFailureException(
                            "Assays cannot be run before the Plane Info data is available.");
                    }

                    long uniqueMeasurementSetId = (long)maxId + 1;
                    DateTime now = DateTime.Now;

                    // The name is generated inside the lock, so two callers in this process cannot
                    // both pick the same number for the same uniqueId.
                    if (string.IsNullOrEmpty(desiredMeasurementName))
                    {
                        desiredMeasurementName = _GenerateCustomName(
                            connection, uniqueId, transformDisplayName);
                    }

                    if (string.IsNullOrEmpty(description))
                    {
                        description =
                            _GenerateMeasurementSetDescription(desiredMeasurementName, now);
                    }

                    _AddMeasurementSet(
                        connection,
                        uniqueMeasurementSetId, uniqueId,
                        desiredMeasurementName, description,
                        now);

                    return uniqueMeasurementSetId;
                }
            }
        }

        /// <summary>
        /// Validates its arguments again because it inserts directly. It builds a one-row table and
        /// inserts it into the measurement set table through the facade. Facade exceptions are not
        /// wrapped here.
        /// </summary>
        static void _AddMeasurementSet(DbConnection connection,
            long measurementSetId, string uniqueId,
            string desiredMeasurementName, string description, DateTime timestamp)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (string.IsNullOrEmpty(uniqueId))
            {
                throw new ArgumentException(
                    "uniqueId must be a valid string",
                    "uniqueId");
            }

            if (string.IsNullOrEmpty(desiredMeasurementName))
            {
                throw new ArgumentException(
                    "desiredMeasurementName must be a valid string.", "desiredMeasurementName");
            }

            DataTable measurementSetTable = _CreateMeasurementSetDataTable();
            measurementSetTable.Rows.Add(
                measurementSetId, uniqueId, desiredMeasurementName, description, timestamp);

            DatabaseModule.Facade.InsertDataTable(
                connection, DbConstants.MeasurementSetTable, measurementSetTable);
        }
        #endregion Measurement Set Definitions
    }
}
