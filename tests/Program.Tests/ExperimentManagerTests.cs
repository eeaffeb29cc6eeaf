using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelleRo.CacheManager;
using BelleRo.ExperimentManager;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Datasets built in a temporary folder: planes added by time step, looked up by location and
    /// read back from the dataset's info file. Planes register with the shared cache.
    /// </summary>
    [Collection("BaseTypesAppContext")]
    public class ExperimentManagerTests : IDisposable
    {
        private readonly string _folder;

        public ExperimentManagerTests()
        {
            _folder = Path.Combine(Path.GetTempPath(), "experiment_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            Cache.Initialize();
        }

        public void Dispose()
        {
            Cache.Shutdown();
            Directory.Delete(_folder, true);
        }

        private string _DataDirectory { get { return Path.Combine(_folder, "Dataset 1"); } }

        private string _ThumbnailDirectory { get { return Path.Combine(_folder, "Thumbnails"); } }

        /// <summary>
        /// A dataset of two channels, one Z and one stage step, with the planes of time step 0
        /// added from two image files in the data folder.
        /// </summary>
        private Dataset _CreateTwoChannelDataset()
        {
            var channels = new List<Channel> { new Channel(0, "DAPI", 460), new Channel(1, "FITC", 535) };
            var dataset = Dataset.Create(typeof(ExperimentDataset), _DataDirectory, _ThumbnailDirectory, "Dataset 1", channels, 1, 1);
            dataset.StartAddTimeStep(0);
            for (int channel = 0; channel < 2; channel++)
            {
                string imageFile = Path.Combine(_DataDirectory, "c" + channel + ".tif");
                File.WriteAllText(imageFile, string.Empty);
                dataset.AddPlaneInTimeStep(new PlaneLocation(0, 0, channel, 0), imageFile, null);
            }
            dataset.EndAddTimeStep(false);
            return dataset;
        }

        [Fact]
        public void PlanesAddedInATimeStepAreFoundByTheirLocation()
        {
            using (var dataset = _CreateTwoChannelDataset())
            {
                Assert.Equal(2, dataset.NumberOfPlanesInDataset);
                Assert.Equal(2, dataset.NumberOfChannelSteps);
                Assert.Equal(1, dataset.NumberOfTimeSteps);
                Assert.True(dataset.HasPlane(new SinglePlaneLocation(0, 0, 1, 0)));
                Assert.False(dataset.HasPlane(new SinglePlaneLocation(0, 1, 0, 0)));

                IPlane plane = dataset.GetPlaneByLocation(0, 0, 1, 0);
                Assert.Equal(1, plane.Location.ChannelStep);
                // The dataset moves each image under a name of its location.
                Assert.Equal("t0s0z0c1.tif", Path.GetFileName(plane.GetPlaneFileName(plane.Location)));
                Assert.True(File.Exists(Path.Combine(_DataDirectory, "t0s0z0c1.tif")));
                Assert.Null(dataset.GetPlaneByLocationNoThrow(new SinglePlaneLocation(0, 0, 5, 0)));
            }
        }

        [Fact]
        public void TheInfoFileBringsBackChannelsAndPlanes()
        {
            _CreateTwoChannelDataset().Dispose();
            Assert.True(File.Exists(Path.Combine(_DataDirectory, Dataset.DefaultInfoFileName)));

            using (var loaded = Dataset.Create(typeof(ExperimentDataset), _DataDirectory, _ThumbnailDirectory, "Dataset 1", Dataset.DefaultInfoFileName))
            {
                Assert.Equal(new[] { "DAPI", "FITC" }, loaded.Channels.Values.Select(c => c.Name).ToArray());
                Assert.Equal(535, loaded.Channels[1].Wavelength);
                Assert.Equal(2, loaded.NumberOfPlanesInDataset);
                Assert.Equal("t0s0z0c0.tif", Path.GetFileName(loaded.GetPlaneByLocation(0, 0, 0, 0).GetPlaneFileName(new SinglePlaneLocation(0, 0, 0, 0))));
            }
        }

        [Fact]
        public void AddModeRulesRefuseNestedOrUnopenedTimeSteps()
        {
            var channels = new List<Channel> { new Channel(0, "DAPI", 460) };
            using (var dataset = Dataset.Create(typeof(ExperimentDataset), _DataDirectory, _ThumbnailDirectory, "Dataset 1", channels, 1, 1))
            {
                Assert.Throws<ExperimentManagerFailureException>(() => dataset.AddPlaneInTimeStep(new PlaneLocation(0, 0, 0, 0), "a.tif", null));
                Assert.Throws<ExperimentManagerFailureException>(() => dataset.EndAddTimeStep(false));

                dataset.StartAddTimeStep(0);
                Assert.Throws<ExperimentManagerFailureException>(() => dataset.StartAddTimeStep(1));
                Assert.Throws<ExperimentManagerFailureException>(() => dataset.StartAddStageStep(0));
                Assert.Throws<ExperimentManagerFailureException>(() => dataset.AddPlaneInTimeStep(new PlaneLocation(0, 1, 0, 0), "a.tif", null));
            }

            // A second dataset may not be created over the info file of the first.
            Assert.Throws<ArgumentException>(() => Dataset.Create(typeof(ExperimentDataset), _DataDirectory, _ThumbnailDirectory, "Dataset 1", channels, 1, 1));
        }
    }
}
