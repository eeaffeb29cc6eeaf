/*
 * Each test gets its own temporary folder and an initialized Cache; Dispose shuts the cache down
 * and then deletes the folder. Datasets come from Dataset.Create with the ExperimentDataset type.
 * Planes can be added only between StartAddTimeStep and EndAddTimeStep, and afterwards they are
 * found by location. Disposing a dataset leaves an info file, and the other Create overload loads
 * the dataset back from it. Plane pixels and metadata arrive through cache callbacks, which
 * _Request waits on. The collection attribute keeps these tests from running in parallel with
 * others in the same collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelleRo.CacheManager;
using BelleRo.ExperimentManager;
using BelleRo.FileEngine;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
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
            // The GUID in "N" form keeps each test's folder apart from those of other tests and
            // runs.
            _folder = Path.Combine(Path.GetTempPath(), "experiment_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            // Started per test, since each test registers planes with the shared cache.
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
                // An empty file is enough for adding a plane; the dataset moves it under its
                // location name.
                File.WriteAllText(imageFile, string.Empty);
                // The channel is the third location index, and the others stay 0.
                dataset.AddPlaneInTimeStep(new PlaneLocation(0, 0, channel, 0), imageFile, null);
            }
            // Closes the time step; only then are the planes counted and found below.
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
                // The second index set to 1 matches no added plane.
                Assert.False(dataset.HasPlane(new SinglePlaneLocation(0, 1, 0, 0)));

                IPlane plane = dataset.GetPlaneByLocation(0, 0, 1, 0);
                Assert.Equal(1, plane.Location.ChannelStep);
                // The dataset moves each image under a name of its location.
                Assert.Equal("t0s0z0c1.tif", Path.GetFileName(plane.GetPlaneFileName(plane.Location)));
                Assert.True(File.Exists(Path.Combine(_DataDirectory, "t0s0z0c1.tif")));
                // The NoThrow lookup returns null for the absent channel 5 where
                // GetPlaneByLocation would throw.
                Assert.Null(dataset.GetPlaneByLocationNoThrow(new SinglePlaneLocation(0, 0, 5, 0)));
            }
        }

        [Fact]
        public void TheInfoFileBringsBackChannelsAndPlanes()
        {
            // The dataset is disposed at once; its info file stays in the data directory.
            _CreateTwoChannelDataset().Dispose();
            Assert.True(File.Exists(Path.Combine(_DataDirectory, Dataset.DefaultInfoFileName)));

            // This overload takes an info file name and loads the existing dataset instead of
            // creating a new one.
            using (var loaded = Dataset.Create(typeof(ExperimentDataset), _DataDirectory, _ThumbnailDirectory, "Dataset 1", Dataset.DefaultInfoFileName))
            {
                // Channels are keyed by step, and their names come back in step order.
                Assert.Equal(new[] { "DAPI", "FITC" }, loaded.Channels.Values.Select(c => c.Name).ToArray());
                Assert.Equal(535, loaded.Channels[1].Wavelength);
                Assert.Equal(2, loaded.NumberOfPlanesInDataset);
                // The renamed plane files are still found after the reload.
                Assert.Equal("t0s0z0c0.tif", Path.GetFileName(loaded.GetPlaneByLocation(0, 0, 0, 0).GetPlaneFileName(new SinglePlaneLocation(0, 0, 0, 0))));
            }
        }

        /// <summary>Requests a plane's data and waits for the cache worker to deliver it.</summary>
        private static T _Request<T>(Action<Action<IPlane, T, Exception>, object> request)
        {
            // Item2 carries any exception the worker reports; the test fails on one before
            // returning Item1.
            var delivered = CacheManagerTests.Request(request);
            Assert.Null(delivered.Item2);
            return delivered.Item1;
        }

        [Fact]
        public void SixteenBitChannelsWrittenAsTiffPlanesReadBackTheSamePixels()
        {
            string savedFolder = AnalysisExperiment.AnalysisSaveFolderPath;
            // The save folder is static, so it points into the temporary folder for this test and
            // is restored in finally.
            AnalysisExperiment.AnalysisSaveFolderPath = _folder;
            // As at the program's start, the file engine takes its formats from the ImageFormats
            // folder that the build lays beside it; the test runner may shadow-copy the dll
            // elsewhere, so the folder goes along.
            string dllFolder = Path.GetDirectoryName(typeof(ImageIO).Assembly.Location);
            if (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ImageFormats")))
            {
                Directory.CreateDirectory(Path.Combine(dllFolder, "ImageFormats"));
            }
            // The engine must be running for the experiment to write and read TIFF planes; it is
            // shut down in finally.
            ImageIO.Initialize();
            try
            {
                var channels = new List<Channel> { new Channel(0, "DAPI", 460), new Channel(1, "FITC", 535) };
                var written = new List<Pixels>();
                var metadata = new List<PlaneMetadata>();
                foreach (Channel channel in channels)
                {
                    // An odd width pads each row; values above 255 show the byte order.
                    var pixels = (Pixels16)Pixels.Factory(5, 3, 16);
                    for (int y = 0; y < 3; y++)
                        for (int x = 0; x < 5; x++)
                            pixels.SetPixelValue(x, y, (ushort)((channel.Step + 1) * 20011 + y * 1009 + x * 257));
                    written.Add(pixels);
                    metadata.Add(new PlaneMetadata(new Dictionary<string, object> { { "Wavelength", channel.Wavelength }, { "SiteX", 2 } }));
                }

                using (var experiment = new AnalysisExperiment())
                {
                    // Writes one plane per channel from the pixel list and the metadata list,
                    // which are matched by position.
                    IDataset dataset = experiment.CreateSourceDataset("Source", written, metadata, channels);
                    for (int channel = 0; channel < 2; channel++)
                    {
                        IPlane plane = dataset.GetPlaneByLocation(0, 0, channel, 0);
                        // Pixels come through the cache worker; the 16-bit depth makes them
                        // Pixels16.
                        var read = (Pixels16)_Request<Pixels>(plane.RequestPixelData);
                        Assert.Equal(new[] { 5, 3, 16 }, new[] { read.Width, read.Height, read.BitDepth });
                        for (int y = 0; y < 3; y++)
                            for (int x = 0; x < 5; x++)
                                Assert.Equal(((Pixels16)written[channel]).GetPixelValue(x, y), read.GetPixelValue(x, y));

                        PlaneMetadata readMetadata = _Request<PlaneMetadata>(plane.RequestMetadata);
                        // The boxed comparison also checks the type, so the wavelength must come
                        // back as an int, not a double.
                        Assert.Equal<object>(channels[channel].Wavelength, readMetadata.Data["Wavelength"]);
                        Assert.Equal<object>(2, readMetadata.Data["SiteX"]);
                    }
                }
            }
            finally
            {
                ImageIO.Shutdown();
                AnalysisExperiment.AnalysisSaveFolderPath = savedFolder;
            }
        }

        [Fact]
        public void AddModeRulesRefuseNestedOrUnopenedTimeSteps()
        {
            var channels = new List<Channel> { new Channel(0, "DAPI", 460) };
            using (var dataset = Dataset.Create(typeof(ExperimentDataset), _DataDirectory, _ThumbnailDirectory, "Dataset 1", channels, 1, 1))
            {
                // With no time step open, neither adding a plane nor ending a step is allowed.
                Assert.Throws<ExperimentManagerFailureException>(() => dataset.AddPlaneInTimeStep(new PlaneLocation(0, 0, 0, 0), "a.tif", null));
                Assert.Throws<ExperimentManagerFailureException>(() => dataset.EndAddTimeStep(false));

                dataset.StartAddTimeStep(0);
                // A time step is already open, so another start, a stage-step start and a plane at
                // (0, 1, 0, 0) are all refused.
                Assert.Throws<ExperimentManagerFailureException>(() => dataset.StartAddTimeStep(1));
                Assert.Throws<ExperimentManagerFailureException>(() => dataset.StartAddStageStep(0));
                Assert.Throws<ExperimentManagerFailureException>(() => dataset.AddPlaneInTimeStep(new PlaneLocation(0, 1, 0, 0), "a.tif", null));
            }

            // A second dataset may not be created over the info file of the first.
            Assert.Throws<ArgumentException>(() => Dataset.Create(typeof(ExperimentDataset), _DataDirectory, _ThumbnailDirectory, "Dataset 1", channels, 1, 1));
        }
    }
}
