/*
 * Exercises the measurement database end to end. A faked two-plane dataset feeds a
 * DatasetMeasurementManager, which writes each plane's metadata into the plane information set, id
 * 0. A DataInserter then adds object measurements as further sets, and catalog reads, queries,
 * deletions and CSV exports read them back. Most tests start from _OpenWithOneMeasurementSet,
 * which waits for the manager to go idle before it inserts. Each test prepares SQLite and the
 * database module in the constructor, and Dispose shuts that module down and removes the test's
 * temp folder; every export starts and stops the static ThreadManager around itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using BelleRo.Globals;
using BelleRo.Measurement;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using Xunit;

namespace Program.Tests
{
    // The exports run on the static ThreadManager, which UtilitiesCoreTests starts and stops too.
    [Collection("ThreadManager")]
    public class MeasurementTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own GUID-named folder
        /// and database file; nothing is created here, the folder only appears once something
        /// writes into it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "MeasurementTests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs before each test: the native SQLite library is put in place first, then the
        /// database module is initialised, before any manager opens its database.
        /// </summary>
        public MeasurementTests()
        {
            DataSqliteTests.EnsureNativeSqlite();
            DataSqliteTests.InitializeDatabaseModule();
        }

        /// <summary>
        /// The database module is shut down before the folder holding its database file is deleted;
        /// the recursive delete is skipped when no test wrote anything there.
        /// </summary>
        public void Dispose()
        {
            DatabaseModule.Shutdown();
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        // A dataset of one z, time and stage step and two channels whose planes hand back their
        // metadata at once.
        // One z, time and stage step and two channels, stored in the given database.
        private static IDataset _Dataset(string databasePath)
        {
            // Each GetPlaneByLocation call builds a fresh TestPlane at the asked location, so two
            // channels and one step in every other dimension give exactly the two planes that the
            // plane count reports.
            var dataset = new Fake<IDataset>()
                .Answer("get_DatabasePath", databasePath)
                .Answer("get_NumberOfZSteps", 1)
                .Answer("get_NumberOfTimeSteps", 1)
                .Answer("get_NumberOfChannelSteps", 2)
                .Answer("get_NumberOfStageSteps", 1)
                .Answer("get_NumberOfPlanesInDataset", 2)
                .Answer("GetPlaneByLocation", args => new TestPlane((SinglePlaneLocation)args[0]));
            // The fake keeps no state of its own: when the manager links itself through
            // SetMeasurementManager, the getter is re-answered with that manager, which is what
            // lets _OpenWithOneMeasurementSet pass Assert.Same on dataset.MeasurementManager.
            dataset.Answer("SetMeasurementManager", args =>
            {
                dataset.Answer("get_MeasurementManager", args[0]);
                return null;
            });
            return dataset.Object;
        }

        /// <summary>
        /// A plane without files whose only real behaviour is handing back metadata.
        /// </summary>
        private class TestPlane : IPlane
        {
            public TestPlane(SinglePlaneLocation location)
            {
                Location = location;
            }

            public bool UnableToLoad { get { return false; } }
            public SinglePlaneLocation Location { get; private set; }
            public string DatasetDirectory { get { return string.Empty; } }

            public string GetPlaneFileName(SinglePlaneLocation location)
            {
                return string.Empty;
            }

            public void RequestPixelData(Action<IPlane, Pixels, Exception> callback, object hint)
            {
            }

            public void RequestMetadata(Action<IPlane, PlaneMetadata, Exception> callback, object hint)
            {
                // Calls back at once on the caller's thread with Exposure 100 plus the channel
                // step, so channel 0 stores 100.0 and channel 1 stores 101.0, the values the plane
                // information query expects.
                callback(this, new PlaneMetadata(new Dictionary<string, object> { { "Exposure", 100.0 + Location.ChannelStep } }), null);
            }
        }

        /// <summary>
        /// Polls through ApexRemotingTests.WaitFor with a limit of 30 and then asserts the
        /// condition itself, so a timeout fails the test here instead of letting it run on against
        /// a manager that is not ready.
        /// </summary>
        private static void _WaitFor(Func<bool> condition)
        {
            ApexRemotingTests.WaitFor(condition, 30);
            Assert.True(condition());
        }

        // Opens a manager that writes the metadata of both planes, then stores two objects of
        // channel 0 in a new measurement set.
        private DatasetMeasurementManager _OpenWithOneMeasurementSet(out int measurementSetId)
        {
            var dataset = _Dataset(Path.Combine(_folder, "measurements.db"));
            var manager = (DatasetMeasurementManager)DatasetMeasurementManager.CreateAndLinkManager(dataset, null, true);
            Assert.Same(manager, dataset.MeasurementManager);
            // Waits until the metadata is written and the manager is idle, so the plane
            // information set is complete before a second set is started.
            _WaitFor(() => manager.DatasetMetadataAvailable && DatasetMeasurementManager.IsIdle);

            using (DataInserter inserter = manager.GetDataInserter())
            {
                // The calls nest as set, plane, measurements, end plane, end set; the returned id
                // is cast to int for the catalog and query calls.
                measurementSetId = (int)inserter.StartMeasurementSet("set-1", "Count Nuclei", "Nuclei", "two nuclei");
                inserter.StartPlane(0, 0, 0, 0);
                // Two objects on plane (0,0,0,0): object 1 with Area 10.5 and object 2 with Area
                // 20.25; the first header carries the object id column name.
                inserter.AddObjectMeasurements(
                    new[] { new ObjectMeasurementHeader(DbConstants.ObjectId.Name, false), new ObjectMeasurementHeader("Area", false) },
                    new[] { new[] { 1.0, 10.5 }, new[] { 2.0, 20.25 } });
                inserter.EndPlane();
                inserter.EndMeasurementSet();
            }
            return manager;
        }

        [Fact]
        public void DatasetMeasurementManager_StoresPlaneMetadataAndAMeasurementSetAndQueriesThem()
        {
            int setId;
            using (DatasetMeasurementManager manager = _OpenWithOneMeasurementSet(out setId))
            {
                MeasurementCatalog catalog = manager.GetMeasurementCatalog();
                // The catalog lists the plane information set 0 first and the new set after it.
                Assert.Equal(new[] { 0, setId }, catalog.Select(item => item.MeasurementSetId.GetValue()).ToArray());
                Assert.Equal("Nuclei", catalog.Single(item => item.MeasurementSetId.GetValue() == setId).CustomName.GetValue());

                MeasurementSetQuery planeInfoQuery = manager.GetMeasurementSetQuery(0);
                planeInfoQuery.EnableAllColumns();
                DataTable planeInfo = manager.RunQuery(planeInfoQuery);
                // Row order is not fixed, so the exposures are sorted before they are compared
                // with 100 for channel 0 and 101 for channel 1.
                Assert.Equal(new[] { 100.0, 101.0 }, planeInfo.Rows.Cast<DataRow>().Select(row => Convert.ToDouble(row["Exposure"])).OrderBy(v => v).ToArray());

                MeasurementSetQuery query = manager.GetMeasurementSetQuery(setId);
                // A lower bound of 15 on Area drops object 1 (10.5) and keeps object 2 (20.25).
                query.AddMinFilter("Area", 15.0, false);
                DataTable result = manager.RunQuery(query);
                Assert.Equal(new[] { 20.25 }, result.Rows.Cast<DataRow>().Select(row => Convert.ToDouble(row["Area"])).ToArray());
            }
        }

        [Fact]
        public void RunQuery_FiltersOnAFractionalBoundUnderACommaDecimalCulture()
        {
            int setId;
            using (DatasetMeasurementManager manager = _OpenWithOneMeasurementSet(out setId))
            {
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // Under de-DE the decimal separator is a comma, so bounds formatted with the
                // thread culture would read 10,75 and 20,5; the query still has to treat them as
                // numbers.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    MeasurementSetQuery query = manager.GetMeasurementSetQuery(setId);
                    // A lower bound of 10.75 excludes 10.5 and an upper bound of 20.5 keeps 20.25,
                    // so exactly one row survives only when both fractional bounds are read
                    // correctly.
                    query.AddMinFilter("Area", 10.75, false);
                    query.AddMaxFilter("Area", 20.5, true);
                    DataTable result = manager.RunQuery(query);
                    // Cast straight to double, since the Area column comes back typed as double
                    // here and not as text.
                    Assert.Equal(new[] { 20.25 }, result.Rows.Cast<DataRow>().Select(row => (double)row["Area"]).ToArray());
                }
                finally
                {
                    // Restored in finally so that a failed assertion cannot leave the German
                    // culture on the test thread for later tests.
                    Thread.CurrentThread.CurrentCulture = culture;
                }
            }
        }

        [Fact]
        public void DeleteMeasurementSet_RemovesTheSetButRefusesThePlaneInformationSet()
        {
            int setId;
            using (DatasetMeasurementManager manager = _OpenWithOneMeasurementSet(out setId))
            {
                // Set 0 holds the plane information and cannot be deleted; the manager throws
                // ArgumentOutOfRangeException for it.
                Assert.Throws<ArgumentOutOfRangeException>(() => manager.DeleteMeasurementSet(0));

                manager.DeleteMeasurementSet(setId);
                // After the delete only set 0 is left, so the manager reports no sets other than
                // the plane information.
                Assert.Equal(new[] { 0 }, manager.GetMeasurementCatalog().Select(item => item.MeasurementSetId.GetValue()).ToArray());
                Assert.False(manager.AreNonPlaneInfoMeasurementSetsAvailable);
            }
        }

        [Fact]
        public void DataInserter_RefusesAPlaneTheDatasetDoesNotHave()
        {
            int setId;
            using (DatasetMeasurementManager manager = _OpenWithOneMeasurementSet(out setId))
            using (DataInserter inserter = manager.GetDataInserter())
            {
                inserter.StartMeasurementSet("set-2", "Count Nuclei");
                // No dimension of the dataset has more than two steps, so a step index of 5 is
                // outside every count and StartPlane raises MeasurementFailureException.
                Assert.Throws<MeasurementFailureException>(() => inserter.StartPlane(0, 0, 5, 0));
            }
        }

        [Fact]
        public void DataInserter_WritesASecondSetIntoItsOwnTable()
        {
            var dataset = _Dataset(Path.Combine(_folder, "measurements.db"));
            using (var manager = (DatasetMeasurementManager)DatasetMeasurementManager.CreateAndLinkManager(dataset, null, true))
            {
                _WaitFor(() => manager.DatasetMetadataAvailable && DatasetMeasurementManager.IsIdle);
                var setIds = new List<int>();
                using (DataInserter inserter = manager.GetDataInserter())
                {
                    // One inserter writes two sets in a row with one object each; the areas 10.5
                    // and 30.75 tell them apart.
                    foreach (var area in new[] { 10.5, 30.75 })
                    {
                        setIds.Add((int)inserter.StartMeasurementSet("set-" + area, "Count Nuclei", "Nuclei", "one nucleus"));
                        inserter.StartPlane(0, 0, 0, 0);
                        inserter.AddObjectMeasurements(
                            new[] { new ObjectMeasurementHeader(DbConstants.ObjectId.Name, false), new ObjectMeasurementHeader("Area", false) },
                            new[] { new[] { 1.0, area } });
                        inserter.EndPlane();
                        inserter.EndMeasurementSet();
                    }
                }

                // The second set is queried first, so each query has to return only its own set's
                // row whatever the order of the calls.
                DataTable second = manager.RunQuery(manager.GetMeasurementSetQuery(setIds[1]));
                Assert.Equal(new[] { 30.75 }, second.Rows.Cast<DataRow>().Select(row => Convert.ToDouble(row["Area"])).ToArray());
                DataTable first = manager.RunQuery(manager.GetMeasurementSetQuery(setIds[0]));
                Assert.Equal(new[] { 10.5 }, first.Rows.Cast<DataRow>().Select(row => Convert.ToDouble(row["Area"])).ToArray());
            }
        }

        [Fact]
        public void FileMeasurementExporter_WritesTheQueryResultAsCsv()
        {
            int setId;
            using (DatasetMeasurementManager manager = _OpenWithOneMeasurementSet(out setId))
            {
                MeasurementSetQuery query = manager.GetMeasurementSetQuery(setId);
                // Starting from no columns and enabling just the object id and Area makes the
                // header exactly those two names.
                query.DisableAllColumns();
                query.SetColumnEnableState(DbConstants.ObjectId.Name, true);
                query.SetColumnEnableState("Area", true);
                DataTable result = manager.RunQuery(query);

                string[] lines = _ExportToCsv("export.csv", result);
                // A header plus two object rows; the last line is object 2, written with a point
                // as the decimal separator.
                Assert.Equal(3, lines.Length);
                Assert.Equal("ObjectID,Area", lines[0]);
                Assert.Equal("2,20.25", lines[2]);
            }
        }

        [Fact]
        public void FileMeasurementExporter_QuotesCsvValuesHoldingACommaOrAQuote()
        {
            // The table is built by hand with an invariant locale, so no manager or database is
            // involved.
            var table = new DataTable("Objects") { Locale = CultureInfo.InvariantCulture };
            table.Columns.Add("ObjectID", typeof(int));
            table.Columns.Add("Class", typeof(string));
            table.Rows.Add(1, "round, bright");
            table.Rows.Add(2, "\"dim\" cell");

            // This test opens no database, so it creates the folder the export writes into.
            Directory.CreateDirectory(_folder);

            // Standard CSV quoting: a value holding a comma is wrapped in quotes, and a quote
            // inside a value is doubled and the whole value quoted.
            Assert.Equal(new[] { "ObjectID,Class", "1,\"round, bright\"", "2,\"\"\"dim\"\" cell\"" }, _ExportToCsv("classes.csv", table));
        }

        [Fact]
        public void FileMeasurementExporter_ExportsAgainAfterAFailedWrite()
        {
            var table = new DataTable("Objects") { Locale = CultureInfo.InvariantCulture };
            table.Columns.Add("ObjectID", typeof(int));
            // 2000 one-column rows; the final export below expects 2001 lines, the header
            // included.
            for (int id = 1; id <= 2000; id++)
            {
                table.Rows.Add(id);
            }

            // /dev/full opens but fails every write, as a full disk does.
            var parameters = new FileMeasurementExportParameters();
            parameters.Path.SetValue("/dev/full");
            parameters.FileType.EnumValue = DataExportFileType.Csv;
            // The ThreadManager is started for this export and shut down in finally, so the second
            // export starts it afresh.
            ThreadManager.Initialize();
            try
            {
                var exporter = new FileMeasurementExporter();
                exporter.AsynchronousExportToFile(parameters, new[] { table });
                _WaitFor(() => !exporter.IsBusy);
                // The failed write shows up as the exporter's Error and not as an exception thrown
                // into the test.
                Assert.NotNull(exporter.Error);
            }
            finally
            {
                ThreadManager.Shutdown();
            }

            Directory.CreateDirectory(_folder);

            // The same table now exports in full, 2000 rows plus the header, so the earlier
            // failure left nothing behind that blocks a new export.
            Assert.Equal(2001, _ExportToCsv("after.csv", table).Length);
        }

        /// <summary>
        /// Exports the table to a CSV file of that name in the test folder through the file
        /// exporter's worker, and returns the file's lines.
        /// </summary>
        private string[] _ExportToCsv(string fileName, DataTable table)
        {
            string csvPath = Path.Combine(_folder, fileName);
            var parameters = new FileMeasurementExportParameters();
            parameters.Path.SetValue(csvPath);
            parameters.FileType.EnumValue = DataExportFileType.Csv;

            // The exporter runs its write on the static ThreadManager, so it is started here and
            // shut down in finally even when an assertion fails.
            ThreadManager.Initialize();
            try
            {
                var exporter = new FileMeasurementExporter();
                exporter.AsynchronousExportToFile(parameters, new[] { table });
                // AsynchronousExportToFile returns at once; the file is read only after IsBusy
                // turns false, and a non-null Error fails the export.
                _WaitFor(() => !exporter.IsBusy);
                Assert.Null(exporter.Error);
            }
            finally
            {
                ThreadManager.Shutdown();
            }
            return File.ReadAllLines(csvPath);
        }
    }
}
