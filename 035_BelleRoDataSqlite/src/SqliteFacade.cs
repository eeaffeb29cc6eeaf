/*
 * Implements IDatabaseFacade on SQLite as a MEF export, with a new instance per import.
 * OpenDatabase creates the database file and its folder when missing and returns an open
 * connection, which the caller passes to every other method. InsertDataTable asks sqlite_master
 * whether the target table exists, builds and runs a CREATE TABLE from the DataTable's columns if
 * not, then inserts all rows in one transaction through a reused parameterized command. A static
 * lock shared by all instances serializes these create-then-insert sequences. Existence and
 * emptiness checks run COUNT(*) queries through one helper that parses the first value as an int.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Data.Sqlite
{
    /// <summary>
    /// NonShared gives each importer its own instance, but the static lock below still spans all of
    /// them.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IDatabaseFacade))]
    public class SqliteFacade : IDatabaseFacade
    {
        #region Fields

        /// <summary>
        /// Static, so InsertDataTable calls on any instance run one at a time and the table-exists
        /// check cannot race with another call's CREATE TABLE.
        /// </summary>
        private static readonly object s_lock = new object();
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(SqliteFacade));

        #endregion

        #region IDatabaseFacade Members

        /// <summary>
        /// A bare file name yields an empty directory, so only the file is created. The caller owns
        /// the returned open connection and must dispose it.
        /// </summary>
        public DbConnection OpenDatabase(string pathToDatabase)
        {
            if (!File.Exists(pathToDatabase))
            {
                string directory = Path.GetDirectoryName(pathToDatabase);
                if (!string.IsNullOrWhiteSpace(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                SQLiteConnection.CreateFile(pathToDatabase);
            }

            // Quoting the path keeps it as one value in the connection string.
            string connectionString = string.Format(CultureInfo.InvariantCulture, "Data Source=\"{0}\"", pathToDatabase);
            var connection = new SQLiteConnection(connectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// An empty table only logs a warning: the table is still created if missing, but no rows
        /// are inserted. Table creation runs outside the insert transaction, so a table created
        /// here stays even if the insert then fails.
        /// </summary>
        public void InsertDataTable(DbConnection connection, string tableName, DataTable dataTable)
        {
            if (connection == null) { throw new ArgumentNullException("connection"); }
            if (tableName == null) { throw new ArgumentNullException("tableName"); }
            if (String.IsNullOrEmpty(tableName)) { throw new ArgumentException("Table name must not be empty", "tableName"); }
            if (dataTable == null) { throw new ArgumentNullException("dataTable"); }
            if (dataTable.Columns.Count == 0) { throw new DatabaseFacadeFailureException("DataTable to be inserted must have at least one column"); }
            if (dataTable.Rows.Count == 0) { s_log.Warn("InsertDataTable called with empty table"); }

            // The lock covers both the existence check and the insert, so the pair acts as one
            // step for all callers.
            lock (s_lock)
            {
                try
                {
                    s_log.DebugFormat(CultureInfo.InvariantCulture, "Inserting DataTable {0} into database", tableName);
                    if (!DoesTableExist(connection, tableName))
                    {
                        // If table doesn't exist, create it first.
                        s_log.Debug("Table did not exist - creating a new one.");

                        // Create it based on the column types and names of the source DataTable
                        string sql = _GenerateCreateTableSqlFromDataTable(tableName, dataTable);

                        s_log.Debug("Create command=" + sql);

                        //  Build the command object using the above string
                        using (DbCommand cmd = connection.CreateCommand())
                        {
                            cmd.CommandText = sql;
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (DbException dbException)
                {
                    // The error is reported, then wrapped with the original DbException kept as
                    // the inner exception. Other exception types, such as the ArgumentException
                    // for an unmapped column type, are not caught and propagate unwrapped.
                    BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(dbException, ExceptionStatus.Error);
                    throw new DatabaseFacadeFailureException("Failure while creating table.", dbException);
                }

                // And insert the data
                try
                {
                    s_log.InfoFormat(CultureInfo.InvariantCulture, "Inserting data into table {0}.", tableName);
                    _InsertTableData(connection, tableName, dataTable);
                }
                catch (DbException dbException)
                {
                    BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(dbException, ExceptionStatus.Error);
                    throw new DatabaseFacadeFailureException("Failure while inserting table data.", dbException);
                }
            }
        }

        /// <summary>
        /// Auto-increment columns are left out so SQLite assigns them. Example: columns Id (auto),
        /// Name, Age and table People give "INSERT INTO [People]([Name],[Age]) VALUES(?,?)". The
        /// separator is empty for the first column and a comma after it.
        /// </summary>
        private static string _GetSqlInsertCommand(DataTable table, string tableName)
        {
            var sbCommand = new StringBuilder();
            var sbCommandValues = new StringBuilder();

            string separator = string.Empty;
            IEnumerable<DataColumn> columns = table.Columns.Cast<DataColumn>();
            foreach (DataColumn column in columns.Where(column => !column.AutoIncrement))
            {
                sbCommand.AppendFormat(CultureInfo.InvariantCulture,"{0}[{1}]", separator, column.ColumnName);
                sbCommandValues.Append(separator).Append('?');
                separator = ",";
            }

            string command = string.Format(CultureInfo.InvariantCulture, "INSERT INTO [{0}]({1}) VALUES({2})", tableName, sbCommand, sbCommandValues);
            return command;
        }

        /// <summary>
        /// Does nothing for zero rows. Values bind by position, so the parameter order must match
        /// the placeholder order from _GetSqlInsertCommand.
        /// </summary>
        private static void _InsertTableData(DbConnection connection, string tableName, DataTable table)
        {
            //  And now the SQLite code...
            if (table.Rows.Count > 0)
            {
                //  Wrap all inserts inside the same transaction -
                //  this speeds up SQLite by a massive amount since it otherwise have
                //  to sync the synchronous engine after each insert since it is not instructed
                //  to consider multiple operations as a single transaction.
                using (DbTransaction transaction = connection.BeginTransaction())
                {
                    //  Now build the command object for the inserts -
                    //  we declare the command outside the loop to avoid
                    //  the overhead of creating it and getting rid of it
                    //  for each insert
                    using (DbCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = _GetSqlInsertCommand(table, tableName);
                        IEnumerable<DataColumn> columns = table.Columns.Cast<DataColumn>().Where(column => !column.AutoIncrement);
                        // The Select is used only to create one unnamed parameter per
                        // non-auto-increment column, in the same column order as the placeholders.
                        foreach (DbParameter parameter in columns.Select(column => cmd.CreateParameter()))
                        {
                            cmd.Parameters.Add(parameter);
                        }

                        //  Now loop through the rows and add the values
                        //  to the command object.
                        foreach (DataRow row in table.Rows)
                        {
                            // Skip primary key / autoincrement columns
                            int paramIndex = 0;
                            // paramIndex advances only on non-auto-increment columns. With Id
                            // (auto), Name, Age: colIndex 1 fills parameter 0 and colIndex 2 fills
                            // parameter 1.
                            for (int colIndex = 0; colIndex < table.Columns.Count; colIndex++)
                            {
                                if (!table.Columns[colIndex].AutoIncrement)
                                {
                                    cmd.Parameters[paramIndex++].Value = row[colIndex];
                                }
                            }

                            cmd.ExecuteNonQuery();
                        }
                    }
                    // Commits only after every row succeeds. An exception before this leaves the
                    // transaction uncommitted, and disposing it rolls back all rows.
                    transaction.Commit();
                }
            }
        }

        //  This function gets SQLite to dynamically create a table
        //  based on the contents of a DataTable object - used for
        //  copying the contents of one DataTable to another.
        //  Uses the types of the fields to create SQLite types
        //  e.g. a string field will be a NVARCHAR etc.
        private static string _GenerateCreateTableSqlFromDataTable(string tableName, DataTable table)
        {
            var command = new StringBuilder();
            // Table and column names are wrapped in square brackets so SQLite reads them as
            // identifiers.
            command.AppendFormat("CREATE TABLE [{0}] (\n", tableName);

            foreach (DataColumn column in table.Columns)
            {
                // Auto-increment columns are always INTEGER whatever their DataType, because
                // SQLite allows AUTOINCREMENT only on an INTEGER PRIMARY KEY.
                command.AppendFormat("[{0}] {1}", column.ColumnName, column.AutoIncrement ? "INTEGER" : _SQLGetType(column.DataType, column.MaxLength));
                if (column.AutoIncrement)
                {
                    command.Append(" PRIMARY KEY ASC ON CONFLICT ABORT AUTOINCREMENT");
                }

                command.Append(",\n");
            }

            // Drops the ",\n" after the last column. InsertDataTable guarantees at least one
            // column, so this never trims the opening "(\n".
            command.Remove(command.Length - 2, 2); //  Get rid of the trailing comma

            command.Append("\n)\n");

            return command.ToString();
        }

        //  This function returns the appropriate column type for
        //  a given .NET type - used when generating the creation
        //  SQL for a table.
        private static string _SQLGetType(Type type, int columnMaxSize)
        {
            // Matches on the full type name. Unlisted types such as System.Decimal throw
            // ArgumentException.
            switch (type.ToString())
            {
                case "System.String":
                    // A DataColumn MaxLength of -1 means no limit and maps to NVARCHAR(255); a
                    // MaxLength of 50 gives NVARCHAR(50).
                    return "NVARCHAR(" + ((columnMaxSize == -1) ? 255 : columnMaxSize) + ")";
                case "System.Double":
                // Single is widened to DOUBLE.
                case "System.Single":
                    return "DOUBLE";
                case "System.Int64":
                    return "INTEGER";
                case "System.Int16":
                    return "SMALLINT";
                case "System.Int32":
                    return "INT";
                case "System.Boolean":
                    return "BOOLEAN";
                case "System.DateTime":
                    return "DATETIME";
                case "System.Byte[]":
                    return "BLOB";
                default:
                    throw new ArgumentException("Requested type not implemented in _SQLGetType.", "type");
            }
        }

        /// <summary>
        /// Returns an unconfigured adapter; the caller sets its commands and connection.
        /// </summary>
        public DbDataAdapter CreateDbDataAdapter()
        {
            return new SQLiteDataAdapter();
        }

        public bool IsDatabaseEmpty(DbConnection connection)
        {
            // The database counts as empty when sqlite_master lists no tables; indexes alone do
            // not make it non-empty.
            int count = _RunQueryReturnInt(connection, "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'");
            return count == 0;
        }

        public bool DoesTableExist(DbConnection connection, string tableName)
        {
            if (tableName == null) { throw new ArgumentNullException("tableName", "Value cannot be null"); }
            if (String.IsNullOrEmpty(tableName)) { throw new ArgumentException("Value cannot be empty", "tableName"); }
            return (_DoesEntityExist(connection, "table", tableName));
        }

        public bool DoesIndexExist(DbConnection connection, string indexName)
        {
            if (indexName == null) { throw new ArgumentNullException("indexName", "Value cannot be null"); }
            if (String.IsNullOrEmpty(indexName)) { throw new ArgumentException("Value cannot be empty", "indexName"); }
            return (_DoesEntityExist(connection, "index", indexName));
        }

        private bool _DoesEntityExist(DbConnection connection, string entityTypeName, string entityName)
        {
            // LIKE in SQLite ignores case for ASCII letters and treats _ and % as wildcards, so
            // one name can match several entries. Any count other than exactly 1 returns false.
            const string sql = "SELECT COUNT(*) FROM sqlite_master WHERE type LIKE ? AND name LIKE ?";
            int count = _RunQueryReturnInt(connection, sql, entityTypeName, entityName);
            return count == 1;
        }

        /// <summary>
        /// Binds parameterValues in order to the ? placeholders and returns the first column of the
        /// first row, or 0 when the query returns no rows.
        /// </summary>
        private int _RunQueryReturnInt(DbConnection connection, string sql, params object[] parameterValues)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                foreach (object parameterValue in parameterValues)
                {
                    DbParameter parameter = command.CreateParameter();
                    parameter.Value = parameterValue;
                    command.Parameters.Add(parameter);
                }

                using (DbDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        // Going through ToString and int.Parse converts the count whatever integer
                        // type the provider returns for COUNT(*).
                        string value = reader.GetValue(0).ToString();
                        return int.Parse(value, CultureInfo.InvariantCulture);
                    }

                    return 0;
                }
            }
        }
        #endregion
    }
}
