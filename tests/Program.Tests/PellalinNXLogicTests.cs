/*
 * Tests three parts of the imaging add-on's logic. The region utilities split a rectangle in well
 * pixels into one region per site it overlaps, with each origin local to its site, and join such
 * regions back into their bounding rectangle. The well analysis manager starts a well on an engine
 * with its expected site count and queues each site, and a recording engine captures those calls
 * and the completion callback. Building an experiment turns image lists into well datasets backed
 * by the SQLite database module and the cache, and its arguments are checked before the disk is
 * touched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using BelleRo.CacheManager;
using BelleRo.Measurement;
using BelleRo.Utilities;
using GALRARIX.CommonComponents.ErrorHandling;
using Pellalin.Analysis.Logic;
using ErrorEventArgs = Pellalin.Analysis.Logic.ErrorEventArgs;
using Pellalin.NX.Logic;
using Pellalin.Transforms;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The imaging add-on's helpers (116): regions of interest between well and site coordinates,
    /// experiments built from image lists (and the checks made before any disk work), and the
    /// per-well analysis handed to an analysis engine.
    /// </summary>
    public class PellalinNXLogicTests
    {
        [Fact]
        public void WellRoi_IsSplitIntoTheSitesItCoversAndJoinedBackToItsBounds()
        {
            // 2 x 2 sites of 100 x 100 px; the region covers the middle of all four.
            var rois = RegionUtilities.WellRoiToSiteRoi(new Rect(50, 60, 100, 80), 2, 2, 100, 100);

            // Each region is flattened to host site X and Y, origin X and Y within that site,
            // width and height, so every expected row reads as those six numbers.
            var found = rois.Select(r => new[] { r.HostSiteX.GetValue(), r.HostSiteY.GetValue(), r.OriginX.GetValue(), r.OriginY.GetValue(), r.Width.GetValue(), r.Height.GetValue() }).ToList();
            // The rectangle spans x 50 to 150 and y 60 to 140. Site (0,0) gets x 50 to 100 and y
            // 60 to 100, which is origin (50,60) and size 50 x 40. Site (1,1) gets x 100 to 150
            // and y 100 to 140, which is origin (0,0) and size 50 x 40. The rows are compared in
            // order, X outer and Y inner.
            Assert.Equal(new[]
            {
                new[] { 0, 0, 50, 60, 50, 40 },
                new[] { 0, 1, 50, 0, 50, 40 },
                new[] { 1, 0, 0, 60, 50, 40 },
                new[] { 1, 1, 0, 0, 50, 40 },
            }, found);

            // Joining the four regions with the same 100 px site size must give back the original
            // rectangle exactly.
            Assert.Equal(new Rect(50, 60, 100, 80), RegionUtilities.SiteRoiToWellRoi(rois, 100, 100));
        }

        [Fact]
        public void RegionsOutsideEverySite_GiveOneEmptyRoi_AndEmptyRoisGiveAnEmptyRect()
        {
            // The rectangle starts at 300,300, which is beyond the 200 x 200 pixels that 2 x 2
            // sites of 100 px cover.
            var rois = RegionUtilities.WellRoiToSiteRoi(new Rect(300, 300, 20, 20), 2, 2, 100, 100);

            // The split gives a single region marked empty, rather than an empty list.
            var roi = Assert.Single(rois);
            Assert.True(roi.IsEmpty);
            // Joining only that empty region gives a zero rectangle at the origin.
            Assert.Equal(new Rect(0, 0, 0, 0), RegionUtilities.SiteRoiToWellRoi(rois, 100, 100));
        }

        /// <summary>
        /// Stands in for an analysis engine. It records each start and each queued site as text,
        /// keeps the completion callback so the test can call it later, and lets the test raise the
        /// error event.
        /// </summary>
        private class RecordingEngine : IAnalysisEngine
        {
            public readonly List<string> Calls = new List<string>();
            public Action<DataTable, int> Completed;

            public event EventHandler<ErrorEventArgs> ErrorEvent;

            public void StartWellAnalysis(WellDataset dataset, int expectedSites, Action<DataTable, int> handleWellAnalysisCompleted)
            {
                Calls.Add("start " + expectedSites);
                Completed = handleWellAnalysisCompleted;
            }

            public void QueueSiteProcessing(WellDataset dataset, int siteX, int siteY)
            {
                Calls.Add(siteX + "," + siteY);
            }

            public void RaiseError()
            {
                // The event is invoked directly, so it throws if nothing has subscribed; the test
                // only calls this after AnalyzeWell.
                ErrorEvent(this, new ErrorEventArgs(null));
            }
        }

        [Fact]
        public void AnalyzeWell_QueuesEverySite_AndDropsResultsAfterAnError()
        {
            // A fresh folder under the temporary path for each run; the finally block removes it
            // even when an assertion fails.
            var folder = Path.Combine(Path.GetTempPath(), "nxlogic-" + Guid.NewGuid().ToString("N"));
            try
            {
                // The expected calls below show this well as six sites, X 0 to 1 by Y 0 to 2.
                var well = WellDataset.Create(Path.Combine(folder, "data"), Path.Combine(folder, "thumbs"), "A01",
                    new List<Channel> { new Channel(0, "DAPI", 460) }, 1, 6, 2, 3);
                var engine = new RecordingEngine();
                var reports = new List<string>();
                // Each report writes the table's name, or "error" when no table is passed,
                // followed by the id, so the list shows which path reached the callback.
                Action<DataTable, WellDataset, int, IComponentError> report = (table, dataset, id, error) => reports.Add((table == null ? "error" : table.TableName) + " " + id);

                WellAnalysisManager.AnalyzeWell(engine, well, report);

                // The start comes first with the site count 6, then each site is queued with Y
                // running fastest.
                Assert.Equal(new[] { "start 6", "0,0", "0,1", "0,2", "1,0", "1,1", "1,2" }, engine.Calls);
                // Finishing the first well by hand reports the results table with id 7.
                engine.Completed(new DataTable("results"), 7);
                // An error of the engine's next well reaches that well only, not the finished one.
                WellAnalysisManager.AnalyzeWell(engine, well, report);
                // The error is raised after a second AnalyzeWell on the same engine, so it belongs
                // to that second well.
                engine.RaiseError();
                engine.Completed(new DataTable("late"), 8);
                // The error arrives as a null table with id 0, and the late table completed after
                // the error is never reported.
                Assert.Equal(new[] { "results 7", "error 0" }, reports);
            }
            finally
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void ExperimentFromImages_BuildsOneWellDatasetPerImageList()
        {
            // As in MeasurementTests: the SQLite facade from the module's MEF container, with the
            // native SQLite.Interop.dll beside a shadow-copied System.Data.SQLite.dll.
            DataSqliteTests.EnsureNativeSqlite();
            // The database module and the cache are started here and shut down in the finally
            // block, with the cache going first.
            DataSqliteTests.InitializeDatabaseModule();
            Cache.Initialize();
            var folder = Path.Combine(Path.GetTempPath(), "nxlogic-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // One image list of two 16-byte files, as many as 2 x 1 sites with one channel
                // need.
                var images = new[] { "s0.tif", "s1.tif" }.Select(n => Path.Combine(folder, n)).ToList();
                images.ForEach(p => File.WriteAllBytes(p, new byte[16]));

                var experiment = DatasetUtilities.ExperimentFromImages(folder, 2, 1, new[] { 488.0 }, images);

                Assert.Equal(1, experiment.DatasetCount);
                var well = (WellDataset)experiment.GetDatasetByIndex(0);
                // The single well is named after its index, its channel is named after the
                // wavelength 488, and it counts two stage steps.
                Assert.Equal("well0", well.Name);
                Assert.Equal("488", well.Channels[0].Name);
                Assert.Equal(2, well.NumberOfStageSteps);
                // Cleaning up the experiment clears the well's measurement manager.
                DatasetUtilities.CleanupExperiment(experiment);
                Assert.Null(well.MeasurementManager);
            }
            finally
            {
                // The cache is shut down before the database module, the reverse of the start
                // order.
                Cache.Shutdown();
                DatabaseModule.Shutdown();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ExperimentFromImages_RejectsBadArgumentsBeforeCreatingAnything()
        {
            var folder = Path.Combine(Path.GetTempPath(), "nxlogic-" + Guid.NewGuid().ToString("N"));
            var twoImages = new[] { "a.tif", "b.tif" };

            // An empty folder path is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => DatasetUtilities.ExperimentFromImages("", 1, 1, new[] { 488.0 }, twoImages));
            // Zero sites in X is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => DatasetUtilities.ExperimentFromImages(folder, 0, 1, new[] { 488.0 }, twoImages));
            // An empty wavelength array is out of range as well.
            Assert.Throws<ArgumentOutOfRangeException>(() => DatasetUtilities.ExperimentFromImages(folder, 1, 1, new double[0], twoImages));
            // 2 x 1 sites with 2 channels need 4 images per list.
            var mismatch = Assert.Throws<ArgumentException>(() => DatasetUtilities.ExperimentFromImages(folder, 2, 1, new[] { 488.0, 0.0 }, twoImages));
            // The size mismatch is reported against the imageLists parameter.
            Assert.Equal("imageLists", mismatch.ParamName);
            // None of these calls created the folder, so these checks run before any disk work.
            Assert.False(Directory.Exists(folder));
        }
    }
}
