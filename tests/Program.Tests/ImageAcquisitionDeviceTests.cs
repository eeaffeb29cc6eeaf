using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ImageAcquisitionInterface;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.PluginsFrameworkManager;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Lays the simulator out as the analysis logic expects it, in Plugins\ImageAcquisitionSimulatorPlugIn\
    /// of a temp folder, and loads it from there through the plug-in loader by its category. The
    /// device scans its sample images once, on its first creation, in the folder that it names by
    /// appending @"\SampleImages\" to its own folder (a sibling folder of that name on Linux).
    /// </summary>
    public sealed class SimulatorPluginFixture : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "ImageAcquisitionDeviceTests_" + Guid.NewGuid().ToString("N"));

        public SimulatorPluginFixture()
        {
            string folder = Path.Combine(_root, "Plugins", "ImageAcquisitionSimulatorPlugIn");
            Directory.CreateDirectory(folder);
            Directory.CreateDirectory(folder + @"\SampleImages\");
            string bin = Path.GetDirectoryName(new Uri(typeof(SimulatorPluginFixture).Assembly.CodeBase).LocalPath);
            File.Copy(Path.Combine(bin, "GALRARIX.ImageAcquisitionDevice.dll"), Path.Combine(folder, "GALRARIX.ImageAcquisitionDevice.dll"));

            Factories = PluginManagerFactory.OfType<IImageAcquisitionInterface>().LoadPlugins("ImageAcquisitionDevice", folder, "*.dll").ToList();
        }

        public List<IPluginFactory<IImageAcquisitionInterface>> Factories { get; private set; }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }
    }

    // The simulator decodes its TIFF files with WPF (TiffBitmapDecoder, PixelFormat), which does
    // not run under Mono: these tests cover its loading, its listening start/stop and the errors of
    // its replay, never reaching a decode. No test names a type of the plug-in itself, so that it
    // is loaded only from its plug-in folder.
    [Collection("PluginManagerFactory")]
    public class ImageAcquisitionDeviceTests : IClassFixture<SimulatorPluginFixture>
    {
        private readonly SimulatorPluginFixture _fixture;

        public ImageAcquisitionDeviceTests(SimulatorPluginFixture fixture)
        {
            _fixture = fixture;
        }

        private IImageAcquisitionInterface Device()
        {
            return _fixture.Factories.Single().CreatePluginInstance();
        }

        private static ImageTag Tag(double emissionWavelength)
        {
            return new ImageTag(10, new ImageDescription { Channel = new ChannelInfo { EmissionWavelength = emissionWavelength }, SiteInfo = new WellSite() });
        }

        /// <summary>
        /// Runs the device on the tags and collects the errors it reports within the given time.
        /// </summary>
        private static List<IComponentError> Errors(IImageAcquisitionInterface device, int milliseconds, bool stopAtOnce, params ImageTag[] tags)
        {
            var errors = new List<IComponentError>();
            GALRARIX.ImageAcquisitionInterface.CommunicationError handler = (s, e) => { lock (errors) errors.Add(e.Error); };
            device.DeviceErrorEvent += handler;
            try
            {
                Assert.True(device.StartListeningMode(new CameraDeviceTests.DeviceConfig { Tags = tags }));
                if (stopAtOnce)
                {
                    device.EndListeningMode();
                }
                Thread.Sleep(milliseconds);
                device.EndListeningMode();
                Thread.Sleep(100);
            }
            finally
            {
                device.DeviceErrorEvent -= handler;
            }
            lock (errors) return errors.ToList();
        }

        [Fact]
        public void TheLoaderFindsTheSimulatorByCategoryAndItsFactoryKeepsOneDevice()
        {
            var factory = Assert.Single(_fixture.Factories);

            Assert.Equal("ImageAcquisitionDevice", factory.Metadata);
            Assert.Equal("GALRARIX.ImageAcquisitionDevice.ImageAcquisitionDevice", factory.CreatePluginInstance().GetType().FullName);
            Assert.Same(factory.CreatePluginInstance(), factory.CreatePluginInstance());
        }

        [Fact]
        public void ListeningNeedsAConfigWithImageTags()
        {
            var device = Device();

            Assert.Throws<ArgumentNullException>(() => device.StartListeningMode(null));
            Assert.Throws<ArgumentException>(() => device.StartListeningMode(new CameraDeviceTests.DeviceConfig()));
        }

        [Fact]
        public void AWavelengthWithoutSampleImagesIsReportedAsARegisteredErrorAndEndsTheRun()
        {
            var device = Device();

            var errors = Errors(device, 1700, false, Tag(600), Tag(600));

            var error = Assert.Single(errors);
            Assert.Equal("GALRARIX.ImageAcquisitionDevice", error.ComponentID);
            Assert.Equal(-1, error.ErrorID); // AssemblyErrorCodes.ImageReadingError
            Assert.Equal("No simulated image files for 600 nm emission wavelength", error.ErrorArgs.Single());
            Assert.Contains("Error occurred during simulated imaging acquisition.\nReason: No simulated image files for 600 nm emission wavelength",
                         ErrorManager.GetErrorDescription(error, false));
        }

        [Fact]
        public void ATagWithoutAnImageDescriptionIsReported()
        {
            var device = Device();

            var errors = Errors(device, 1200, false, new ImageTag(10, "not a description"));

            Assert.Equal("Could not cast ImageTag.AssignedData to ImageDescription", Assert.Single(errors).ErrorArgs.Single());
        }

        [Fact]
        public void EndingListeningBeforeTheFirstTickReplaysNothing()
        {
            var device = Device();

            Assert.Empty(Errors(device, 1200, true, Tag(600)));
            // A new start replays from the first tag again.
            Assert.Single(Errors(device, 1200, false, Tag(600)));
        }
    }
}
