/*
 * Tests the SQLite database facade against real database files, taking it from a MEF container
 * built over the facade's assembly. xUnit makes a new instance for each test, so each test opens
 * its databases under its own temp folder, and Dispose deletes that folder. The constructor first
 * makes sure the native interop library sits beside the managed SQLite dll. EnsureNativeSqlite and
 * InitializeDatabaseModule are internal and static so that other test classes can share this
 * setup.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Data;
using System.Data.Common;
using System.IO;
using BelleRo.Data.Sqlite;
using BelleRo.Globals;
using BelleRo.Measurement;
using Xunit;

namespace Program.Tests
{
    public class DataSqliteTests : IDisposable
    {
        /// <summary>
        /// Serializes callers from test classes running in parallel, so only one of them copies; a
        /// second File.Copy onto the same target would throw.
        /// </summary>
        private static readonly object s_nativeSqliteLock = new object();
        /// <summary>
        /// Set only after the copy step succeeds, so if File.Copy throws the flag stays false and
        /// the next caller tries again.
        /// </summary>
        private static bool s_nativeSqliteReady;

        /// <summary>
        /// The folder is not created here; the facade creates it when a test opens a database under
        /// it, which is why Dispose checks that it exists.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "DataSqliteTests-" + Guid.NewGuid().ToString("N"));

        public DataSqliteTests()
        {
            EnsureNativeSqlite();
        }

        /// <summary>
        /// The build lays the native SQLite.Interop.dll beside System.Data.SQLite.dll; the test
        /// runner may shadow-copy the dll elsewhere, so the native library goes along. Done once,
        /// whichever test class asks first.
        /// </summary>
        internal static void EnsureNativeSqlite()
        {
            lock (s_nativeSqliteLock)
            {
                if (s_nativeSqliteReady)
                {
                    return;
                }

                // Assembly.Location is the folder the managed dll was actually loaded from, which
                // differs from the base directory when the runner shadow-copies it.
                var dllFolder = Path.GetDirectoryName(typeof(System.Data.SQLite.SQLiteConnection).Assembly.Location);
                var nativeCopy = Path.Combine(dllFolder, "SQLite.Interop.dll");
                // BaseDirectory normally ends with a separator and GetDirectoryName does not,
                // hence the TrimEnd; when the folders match or a copy exists, nothing is copied.
                if (dllFolder != AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) && !File.Exists(nativeCopy))
                {
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SQLite.Interop.dll"), nativeCopy);
                }

                s_nativeSqliteReady = true;
            }
        }

        /// <summary>
        /// The program hands the database module its MEF container, which holds the SQLite facade.
        /// </summary>
        internal static void InitializeDatabaseModule()
        {
            DatabaseModule.Initialize(_SqliteContainer());
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        private static CompositionContainer _SqliteContainer()
        {
            // Each call builds a new container, so parts such as the facade are created anew and
            // not shared between tests.
            return new CompositionContainer(new AssemblyCatalog(typeof(SqliteFacade).Assembly));
        }

        // The program takes the facade from its MEF container, as DatabaseModule does.
        private static IDatabaseFacade _ImportFacade()
        {
            return _SqliteContainer().GetExportedValue<IDatabaseFacade>();
        }

        private static DataTable _MeasurementTable()
        {
            // Both rows get a null Id, so the DataTable fills in its own AutoIncrement values 0
            // and 1; the tests expect the database to number rows instead.
            var table = new DataTable("Measurements");
            DataColumn id = table.Columns.Add("Id", typeof(long));
            id.AutoIncrement = true;
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Value", typeof(double));
            table.Rows.Add(null, "A1", 1.5);
            table.Rows.Add(null, "B2", 2.25);
            return table;
        }

        [Fact]
        public void OpenDatabase_InsertDataTable_CreatesTheFileAndTableAndTheDatabaseNumbersTheRows()
        {
            IDatabaseFacade facade = _ImportFacade();
            // Neither the temp folder nor "sub folder" exists yet, and the name has a space, so
            // OpenDatabase must create the missing folders and the file.
            string path = Path.Combine(_folder, "sub folder", "measurements.db");

            using (DbConnection connection = facade.OpenDatabase(path))
            {
                Assert.True(File.Exists(path));
                Assert.True(facade.IsDatabaseEmpty(connection));
                Assert.False(facade.DoesTableExist(connection, "Measurements"));

                facade.InsertDataTable(connection, "Measurements", _MeasurementTable());
                // A second insert uses the table that now exists.
                facade.InsertDataTable(connection, "Measurements", _MeasurementTable());

                Assert.False(facade.IsDatabaseEmpty(connection));
                Assert.True(facade.DoesTableExist(connection, "Measurements"));

                var read = new DataTable();
                DbDataAdapter adapter = facade.CreateDbDataAdapter();
                using (DbCommand select = connection.CreateCommand())
                {
                    select.CommandText = "SELECT Id, Name, Value FROM Measurements ORDER BY Id";
                    adapter.SelectCommand = select;
                    adapter.Fill(read);
                }

                // Two inserts of two rows give 4 rows, with ids 1 to 4 although each table carried
                // local ids 0 and 1; SQLite returns them as long.
                Assert.Equal(4, read.Rows.Count);
                Assert.Equal(new object[] { 1L, "A1", 1.5 }, read.Rows[0].ItemArray);
                Assert.Equal(new object[] { 4L, "B2", 2.25 }, read.Rows[3].ItemArray);
            }
        }

        [Fact]
        public void DoesIndexExist_FindsOnlyAnIndexOfThatName()
        {
            IDatabaseFacade facade = _ImportFacade();

            using (DbConnection connection = facade.OpenDatabase(Path.Combine(_folder, "index.db")))
            {
                facade.InsertDataTable(connection, "Measurements", _MeasurementTable());
                using (DbCommand command = connection.CreateCommand())
                {
                    // The index is made with raw SQL outside the facade, so DoesIndexExist is
                    // checked against an object the facade did not create.
                    command.CommandText = "CREATE INDEX NameIndex ON Measurements (Name)";
                    command.ExecuteNonQuery();
                }

                Assert.True(facade.DoesIndexExist(connection, "NameIndex"));
                // An index name is not taken for a table nor the reverse, so each lookup must
                // filter by object type as well as name.
                Assert.False(facade.DoesIndexExist(connection, "Measurements"));
                Assert.False(facade.DoesTableExist(connection, "NameIndex"));
            }
        }

        [Fact]
        public void InsertDataTable_CreatesATableWhoseAutoIncrementColumnIsAnInt()
        {
            IDatabaseFacade facade = _ImportFacade();

            using (DbConnection connection = facade.OpenDatabase(Path.Combine(_folder, "int.db")))
            {
                var table = new DataTable("Wells");
                // Local AutoIncrement values would be 0 and 1; A2 is expected to get 2 from the
                // database, read back as 2L.
                table.Columns.Add("Id", typeof(int)).AutoIncrement = true;
                table.Columns.Add("Name", typeof(string));
                table.Rows.Add(null, "A1");
                table.Rows.Add(null, "A2");

                facade.InsertDataTable(connection, "Wells", table);

                using (DbCommand select = connection.CreateCommand())
                {
                    select.CommandText = "SELECT Id FROM Wells WHERE Name = 'A2'";
                    Assert.Equal(2L, select.ExecuteScalar());
                }
            }
        }

        [Fact]
        public void InsertDataTable_RefusesBadTablesAndWrapsWhatTheDatabaseRejects()
        {
            IDatabaseFacade facade = _ImportFacade();

            using (DbConnection connection = facade.OpenDatabase(Path.Combine(_folder, "refused.db")))
            {
                // A DataTable with no columns can't make a table and is refused with the facade's
                // own exception.
                Assert.Throws<DatabaseFacadeFailureException>(() => facade.InsertDataTable(connection, "Empty", new DataTable()));

                var table = new DataTable();
                table.Columns.Add("Amount", typeof(decimal));
                // The test expects a decimal column to be refused with an ArgumentException whose
                // ParamName is "type", not with a facade failure.
                var ex = Assert.Throws<ArgumentException>(() => facade.InsertDataTable(connection, "Amounts", table));
                Assert.Equal("type", ex.ParamName);

                Assert.True(facade.IsDatabaseEmpty(connection));

                // The existing table has no column "Unit", so the database rejects the insert.
                facade.InsertDataTable(connection, "Measurements", _MeasurementTable());
                DataTable other = _MeasurementTable();
                other.Columns.Add("Unit", typeof(string));
                var failure = Assert.Throws<DatabaseFacadeFailureException>(() => facade.InsertDataTable(connection, "Measurements", other));
                // The provider's DbException is kept as the InnerException of the facade
                // exception.
                Assert.IsAssignableFrom<DbException>(failure.InnerException);
            }
        }
    }
}
