/*
 * Runs the imaging logic against process-wide static state. Each test instance makes its own
 * temporary save folder. The constructor swaps the experiment folder and name prefixes in and
 * starts the cache and image I/O. Dispose shuts those down, puts the saved values back and deletes
 * the folder. The tests cover naming and reloading experiments, applying experiment settings, the
 * order in which the cache strategy hands out ids, the memory limit split, duration text, recovery
 * after a failed data load, and two empty-input cases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelleRo.CacheManager;
using BelleRo.ExperimentManager;
using BelleRo.FileEngine;
using BelleRo.Globals;
using BelleRo.NX.Logic;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The imaging application logic that runs without hardware or WPF: experiments and their
    /// datasets in a temporary save folder, the experiment settings, the cache load order and the
    /// memory limits.
    /// </summary>
    [Collection("BaseTypesAppContext")]
    public class NXLogicTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, and the Guid suffix gives each instance its
        /// own folder under the system temp path.
        /// </summary>
        private readonly string _folder;
        /// <summary>
        /// The static values found before the test starts; Dispose puts them back so later tests in
        /// the shared collection see them unchanged.
        /// </summary>
        private readonly string _savedFolder;
        private readonly string _savedExperimentPrefix;
        private readonly string _savedDatasetPrefix;

        public NXLogicTests()
        {
            _folder = Path.Combine(Path.GetTempPath(), "nxlogic_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            _savedFolder = Experiment.ExperimentSaveFolderPath;
            _savedExperimentPrefix = Experiment.ExperimentNamePrefix;
            _savedDatasetPrefix = Experiment.DatasetNamePrefix;
            // From here on, every experiment the test creates or loads is placed under the
            // temporary folder.
            Experiment.ExperimentSaveFolderPath = _folder;
            Cache.Initialize();
            // The experiment settings set the file format preferences of the loaded formats.
            string formatFolder = Path.Combine(_folder, "ImageFormats");
            Directory.CreateDirectory(formatFolder);
            ImageIO.Initialize(formatFolder);
        }

        public void Dispose()
        {
            // The shutdowns come first, then the statics are restored. Directory.Delete with
            // recursive set to true removes the folder and all that the test wrote into it.
            ImageIO.Shutdown();
            Cache.Shutdown();
            Experiment.ExperimentSaveFolderPath = _savedFolder;
            Experiment.ExperimentNamePrefix = _savedExperimentPrefix;
            Experiment.DatasetNamePrefix = _savedDatasetPrefix;
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void NewExperimentsAndDatasetsAreNamedFromThePrefixesAndLoadBack()
        {
            // The prefixes are static, so they apply to every experiment and dataset made below
            // until Dispose restores them.
            Experiment.ExperimentNamePrefix = "Run";
            Experiment.DatasetNamePrefix = "Scan";
            string experimentFile;
            using (var experiment = Experiment.CreateExperiment())
            {
                experimentFile = experiment.FullPath;
                Assert.True(File.Exists(experimentFile));
                // The file sits two levels down: save folder, then a folder named after the
                // experiment, then the file. The next assertion checks the folder name against
                // experiment.Name.
                Assert.Equal(_folder, Path.GetDirectoryName(Path.GetDirectoryName(experimentFile)));
                Assert.StartsWith("Run", experiment.Name);
                Assert.Equal(experiment.Name, Path.GetFileName(Path.GetDirectoryName(experimentFile)));

                var channels = new List<Channel> { new Channel(0, "DAPI", 460) };
                // Both datasets use the same channel list, and each keeps the "Scan" prefix. The
                // test expects their names to differ.
                IDataset first = experiment.CreateNewDataset(channels, 1, 1, true, false);
                IDataset second = experiment.CreateNewDataset(channels, 1, 1, true, false);
                Assert.StartsWith("Scan", first.Name);
                Assert.NotEqual(first.Name, second.Name);
                Assert.StartsWith("Scan", second.Name);

                // The folder of the first experiment is taken, so the next one gets another name.
                Assert.NotEqual(experimentFile, Experiment.NextExperimentFilePath.GetValue());
            }

            // The using block has disposed the first experiment, so this reload reads only what
            // was written to the file.
            using (var loaded = Experiment.LoadExperiment(experimentFile))
            {
                Assert.Equal(2, loaded.DatasetCount);
                Assert.StartsWith("Scan", loaded.GetDatasetByIndex(0).Name);
            }
        }

        [Fact]
        public void TheSaveFolderIsMadeWhenMissingAndAMissingFileDoesNotLoad()
        {
            // A two-level folder that does not exist yet; the writability check is expected to
            // create it, as the following assertion shows.
            Experiment.ExperimentSaveFolderPath = Path.Combine(_folder, "new", "experiments");
            Assert.True(Experiment.IsExperimentSaveFolderPathWritable);
            Assert.True(Directory.Exists(Experiment.ExperimentSaveFolderPath));

            // Assert.Throws matches the exact type, so a plain file system exception or a derived
            // type would fail this check.
            Assert.Throws<ExperimentManagerFailureException>(() => Experiment.LoadExperiment(Path.Combine(_folder, "none", "Experiment.xml")));
        }

        [Fact]
        public void ApplyingTheSettingsSetsTheExperimentFolderAndPrefixes()
        {
            // Values staged in component.Settings reach the static Experiment properties only when
            // ApplyConfiguration runs.
            var component = new ExperimentComponent();
            string saveFolder = Path.Combine(_folder, "saved");
            Directory.CreateDirectory(saveFolder);
            component.Settings.ExperimentSaveDirectoryPath.SetValue(saveFolder);
            component.Settings.ExperimentNamePrefix.SetValue("Plate");
            component.Settings.DatasetNamePrefix.SetValue("Well");

            component.ApplyConfiguration(ExceptionHandling.ReportExceptionUnchanged);

            Assert.Equal(saveFolder, Experiment.ExperimentSaveFolderPath);
            Assert.Equal("Plate", Experiment.ExperimentNamePrefix);
            Assert.Equal("Well", Experiment.DatasetNamePrefix);
        }

        [Fact]
        public void AnIllegalSaveFolderIsRefusedAndNothingIsApplied()
        {
            var component = new ExperimentComponent();
            // A relative path is staged together with a new dataset prefix.
            component.Settings.ExperimentSaveDirectoryPath.SetValue("relative" + Path.DirectorySeparatorChar + "folder");
            component.Settings.DatasetNamePrefix.SetValue("Well");

            // The whole apply must fail with ArgumentException.
            Assert.Throws<ArgumentException>(() => component.ApplyConfiguration(ExceptionHandling.ReportExceptionUnchanged));
            // The folder from the constructor is still in place, and so is the old dataset prefix.
            // Nothing staged is applied once the folder is refused.
            Assert.Equal(_folder, Experiment.ExperimentSaveFolderPath);
            Assert.NotEqual("Well", Experiment.DatasetNamePrefix);
        }

        [Fact]
        public void TheCacheLoadsIntermediateRequestsFirstThenActiveHintsByPriority()
        {
            // The priority function gives DisplayedImage hints 1 and every other request type 0.
            var strategy = new StandardPrioritizationStrategy(type => type == CacheRequestType.DisplayedImage ? 1 : 0);
            var background = new ApplicationHint(CacheRequestType.NavigationImage);
            var displayed = new ApplicationHint(CacheRequestType.DisplayedImage);
            var inactive = new ApplicationHint(CacheRequestType.DisplayedImage);
            strategy.RegisterNewHint(background, true);
            strategy.RegisterNewHint(displayed, true);
            // The third hint is registered as inactive; its request still loads, but only after
            // those of active hints.
            strategy.RegisterNewHint(inactive, false);

            // Requests arrive as 30 (inactive hint), 10 (active, priority 0) and 20 (active,
            // priority 1). The id 20 comes out first because its hint ranks highest.
            strategy.ProcessCacheHint(30, inactive);
            strategy.ProcessCacheHint(10, background);
            strategy.ProcessCacheHint(20, displayed);
            object intermediateHint;
            // The out parameter yields a hint for requests made while item 20 loads; id 40 is then
            // requested with it.
            Assert.Equal(20, strategy.GetIdOfNextItemToLoad(out intermediateHint));
            // An item requested while another one loads comes next.
            strategy.ProcessCacheHint(40, intermediateHint);

            var order = new List<long>();
            // Draws ids until the strategy returns -1, which it does once nothing is left to load.
            for (long id = strategy.GetIdOfNextItemToLoad(out intermediateHint); id != -1; id = strategy.GetIdOfNextItemToLoad(out intermediateHint))
            {
                order.Add(id);
            }
            // 40 came through the intermediate hint and goes ahead of everything. Next comes 10
            // from the remaining active hint, and 30 from the inactive hint is last.
            Assert.Equal(new long[] { 40, 10, 30 }, order);

            // A hint never registered is refused, and so is registering the same hint twice; both
            // throw ArgumentException.
            Assert.Throws<ArgumentException>(() => strategy.ProcessCacheHint(50, new ApplicationHint(CacheRequestType.DisplayedImage)));
            Assert.Throws<ArgumentException>(() => strategy.RegisterNewHint(displayed, true));
        }

        [Fact]
        public void TheMemoryAlgorithmSplitsItsLimitBetweenCacheAndDisplay()
        {
            // The arguments are 6000 and 1000. The Nice numbers below split the 1000 as 600 and
            // 400, and the Greedy numbers split the 6000 as 3600 and 2400, 60 to 40 both times.
            var settings = new MemoryUsageSettings(6000, 1000);
            // Nice is the default algorithm; the cache gets 60 percent of its limit.
            Assert.Equal(600, settings.CacheMaximumMemoryUsageLimitMB.GetValue());
            Assert.Equal(400, settings.DisplayMaximumMemoryUsageLimitMB.GetValue());
            // A limit that an algorithm computes can't be edited by the user.
            Assert.False(settings.CacheMaximumMemoryUsageLimitMB.GetIsModifiable());

            settings.MaximumMemoryUsageAlgorithm.SetValue((int)MaximumMemorySizeAlgorithm.Greedy);
            Assert.Equal(3600, settings.CacheMaximumMemoryUsageLimitMB.GetValue());
            Assert.Equal(2400, settings.DisplayMaximumMemoryUsageLimitMB.GetValue());

            // A specified limit keeps the last numbers and lets the user change them.
            settings.MaximumMemoryUsageAlgorithm.SetValue((int)MaximumMemorySizeAlgorithm.Specified);
            Assert.Equal(3600, settings.CacheMaximumMemoryUsageLimitMB.GetValue());
            Assert.True(settings.CacheMaximumMemoryUsageLimitMB.GetIsModifiable());
        }

        [Fact]
        public void DurationsShowTheTwoLargestUnits()
        {
            // 2 days 3 hours 40 minutes keeps only days and hours, so the 40 minutes are dropped.
            // One hour gives the singular unit, and 20 seconds, under a minute, reads as 0
            // minutes.
            Assert.Equal("2 days 3 hours", TimeSpanAsText.GetTimeSpanAsDuration(new TimeSpan(2, 3, 40, 0)));
            Assert.Equal("1 hour", TimeSpanAsText.GetTimeSpanAsDuration(TimeSpan.FromHours(1)));
            Assert.Equal("0 minutes", TimeSpanAsText.GetTimeSpanAsDuration(TimeSpan.FromSeconds(20)));
        }

        [Fact]
        public void AFailedLoadLetsTheNextQueuedRequestRun()
        {
            // Initialize and Shutdown bracket the test with try/finally, so the static
            // responsiveness logic is shut down even when an assertion fails.
            ApplicationLogic.ResponsivenessLogic.Initialize(null);
            try
            {
                // The plane answers RequestPixelData by calling the callback in args[0] at once,
                // with no plane, no pixels and an IOException.
                var plane = new Fake<IPlane>().Answer("RequestPixelData", args =>
                {
                    ((Action<IPlane, Pixels, Exception>)args[0])(null, null, new IOException("unreadable"));
                    return null;
                });
                var failing = new AsyncRequiredDataMonitor((monitor, reset) => { });
                failing.AddDataRequest("DAPI", new Channel(0, "DAPI", 460), plane.Object);
                // The IOException from the callback surfaces as a LogicFailureException thrown by
                // LoadRequestedData.
                Assert.Throws<LogicFailureException>(() => failing.LoadRequestedData());

                bool loaded = false;
                // A second monitor must still run its callback, which shows the failed request did
                // not block later ones.
                new AsyncRequiredDataMonitor((monitor, reset) => loaded = true).LoadRequestedData();
                Assert.True(loaded);
            }
            finally
            {
                ApplicationLogic.ResponsivenessLogic.Shutdown();
            }
        }

        [Fact]
        public void TheRowIdRangeOfAMissingSummaryIsNaN()
        {
            // A null summary gives NaN, not an exception, for both the minimum and the maximum of
            // the Row ID column.
            Assert.True(double.IsNaN(MeasurementQueryData.GetMinimumByColumnName(null, "Row ID")));
            Assert.True(double.IsNaN(MeasurementQueryData.GetMaximumByColumnName(null, "Row ID")));
        }

        [Fact]
        public void ASeriesWithoutMetadataResetsTheDisplay()
        {
            // The display is built with -1 and fed a series of two channels; after the update it
            // holds two channel entries.
            var display = new AcquisitionDisplaySeriesData(-1);
            display.UpdateFromData(new SingleImageChannelSeriesData(2, -1, true, false));
            Assert.Equal(2, display.ChannelData.Count);
        }
    }
}
