using System;
using System.Data;
using System.Data.Common;

namespace BelleRo.Globals
{
    /// <summary>
    /// Database access over ADO.NET base types, so callers use a DbConnection and DbDataAdapter
    /// rather than a fixed provider.
    /// </summary>
    public interface IDatabaseFacade
    {
        /// <summary>
        /// Open a database connection without specifying a particular user that
        /// this system does not want to use.
        /// </summary>
        /// <param name="pathToDatabase">path to the database</param>
        /// <returns>A typed connection</returns>
        DbConnection OpenDatabase(string pathToDatabase);

        /// <summary>
        /// Inserts the rows of a DataTable into the named table on the given connection.
        /// </summary>
        void InsertDataTable(DbConnection connection, String tableName, DataTable dataTable);

        DbDataAdapter CreateDbDataAdapter();

        /// <summary>
        /// The checks below take an open connection from OpenDatabase.
        /// </summary>
        bool IsDatabaseEmpty(DbConnection connection);

        bool DoesTableExist(DbConnection connection, string tableName);

        bool DoesIndexExist(DbConnection connection, string indexName);
    }
}
