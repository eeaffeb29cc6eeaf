/*
 * Tests device detection over reader plug-ins. A class fixture compiles a fake reader plug-in into
 * a temp Readers folder once for the test class. Each test clears the process-wide plug-in cache,
 * then builds a device model manager from a plug-in folder and a DeviceManager over it. The tests
 * check the model names offered, what AutoDetect finds and keeps, and that uninitializing reaches
 * the detected models. A second class feeds DeviceManager its models through a fake model manager
 * to see that a failing probe ends detection early.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceDetection;
using GALRARIX.DeviceInterface;
using GALRARIX.PluginsFrameworkManager;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Compiles, once, a fake reader family plug-in ("*SoftMaxPro*" as the reader loader asks)
    /// into a Readers subfolder of a temp folder. Family "Fake" has FakeA and FakeB: FakeA's probe
    /// reports itself on COM3, FakeB also on COM3 and a model without plug-in on COM4; FakeB's
    /// probe would report FakeB on COM5. Family "Quiet" finds nothing.
    /// </summary>
    public sealed class FakeReaderFamilyFixture : IDisposable
    {
        /// <summary>
        /// Compiled as C# source, so doubled quotes are escaped quotes of a verbatim string; each
        /// DescriptorBuilder pairs a description with a factory making a fresh FakeModel.
        /// </summary>
        private const string PluginSource = @"
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;

namespace DeviceDetectionTests
{
    public class FakeConnection : ConnectedDevice
    {
        private readonly string _model;
        private readonly string _port;

        public FakeConnection(string model, string port) { _model = model; _port = port; }

        public override string ReaderModel { get { return _model; } }
        public override string Communication { get { return _port; } }
    }

    public class FakeModel : DeviceModelBase
    {
        private readonly string _name;
        private readonly string _family;

        public FakeModel(string name, string family) { _name = name; _family = family; }

        public bool Uninitialized { get; private set; }

        public override string GetName() { return _name; }
        public override string GetFamilyName() { return _family; }
        public override string DisplayName() { return _name + "" display""; }
        public override string Uninitialize() { Uninitialized = true; return string.Empty; }

        public override bool IsDeviceConnected(out ConnectedDevice[] connectedDevices)
        {
            if (_family == ""Quiet"")
            {
                connectedDevices = new ConnectedDevice[0];
                return false;
            }
            connectedDevices = _name == ""FakeA""
                ? new ConnectedDevice[] { new FakeConnection(""FakeA"", ""COM3""), new FakeConnection(""FakeB"", ""COM3""), new FakeConnection(""Unknown"", ""COM4"") }
                : new ConnectedDevice[] { new FakeConnection(""FakeB"", ""COM5"") };
            return true;
        }
    }

    [Plugin(Category = ""SoftMaxPro.ReaderModelPlugin"")]
    public static class FakeReaderModelPluginFactory
    {
        [PluginFactory(Metadata = ""SoftMaxProPlugin"")]
        public static IReaderModelPlugin Create()
        {
            return new ReaderModelPlugin(new[] { Builder(""FakeA"", ""Fake""), Builder(""FakeB"", ""Fake""), Builder(""Quiet1"", ""Quiet"") });
        }

        private static DescriptorBuilder Builder(string name, string family)
        {
            return new DescriptorBuilder(new InstrumentDescription(name, name + "" display"", family), () => new FakeModel(name, family));
        }
    }
}";

        public FakeReaderFamilyFixture()
        {
            // A new folder for each fixture, so separate runs don't share files.
            Folder = Path.Combine(Path.GetTempPath(), "DeviceDetectionTests_" + Guid.NewGuid().ToString("N"));
            // Empty holds no Readers folder, so a manager built over it finds no plug-ins.
            EmptyFolder = Path.Combine(Folder, "Empty");
            Directory.CreateDirectory(Path.Combine(Folder, "Readers"));
            Directory.CreateDirectory(EmptyFolder);

            // The two references are the plug-in framework and device interface assemblies the
            // source uses.
            PluginFolderFixture.Compile(PluginSource, Path.Combine(Folder, "Readers", "DeviceDetectionFake.SoftMaxPro.Readers.dll"),
                typeof(PluginAttribute).Assembly.Location, typeof(IReaderModelPlugin).Assembly.Location);
        }

        public string Folder { get; private set; }

        public string EmptyFolder { get; private set; }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (UnauthorizedAccessException)
            {
                // the loaded plug-in assembly may stay locked until the process ends
            }
        }
    }

    /// <summary>
    /// xUnit does not run tests of one collection in parallel, so clearing the shared cache can't
    /// race other classes in this collection.
    /// </summary>
    [Collection("PluginManagerFactory")]
    public class DeviceDetectionTests : IClassFixture<FakeReaderFamilyFixture>
    {
        private readonly FakeReaderFamilyFixture _fixture;

        public DeviceDetectionTests(FakeReaderFamilyFixture fixture)
        {
            _fixture = fixture;
            // the reader loader answers from the plug-in cache shared by the whole process
            PluginManagerFactory.ClearCache();
        }

        [Fact]
        public void AutoDetectProbesEachFamilyOnceThroughTheReaderPlugins()
        {
            var modelManager = PluginBasedDeviceModelManagerFactory.Build(new DevicePluginDirectory(_fixture.Folder));
            var deviceManager = new DeviceManager(modelManager);

            // Sorted, since the test does not rely on the order the manager gives.
            Assert.Equal(new[] { "FakeA", "FakeB", "Quiet1" }, deviceManager.SupportedModelNames().OrderBy(n => n));
            Assert.Equal("FakeB display", deviceManager.SupportedDisplayNameModelNameMap().Single(d => d.GetName() == "FakeB").GetDisplayName());
            Assert.Equal("FakeA", modelManager.NewDeviceModel("FakeA").GetName());
            // No plug-in offers a model named Unknown, so no model is made.
            Assert.Null(modelManager.NewDeviceModel("Unknown"));

            deviceManager.AutoDetect();

            // FakeA alone probes family Fake, keeps COM3 against FakeB, and the model without plug-in on COM4 is skipped
            var detected = Assert.Single(deviceManager.DeviceConnectionNames.ToList());
            Assert.Equal("COM3", detected.CommunicationName);
            Assert.Equal("FakeA", detected.Device.GetName());

            deviceManager.UninitializeAllDevices();
            // FakeModel exists only in the compiled assembly, so its Uninitialized flag is read by
            // reflection.
            Assert.True((bool)detected.Device.GetType().GetProperty("Uninitialized").GetValue(detected.Device));
        }

        [Fact]
        public void NoReaderPluginsMeansNoModelsAndNothingDetected()
        {
            var deviceManager = new DeviceManager(PluginBasedDeviceModelManagerFactory.Build(new DevicePluginDirectory(_fixture.EmptyFolder)));

            // Before any detection there are no connections, and uninitializing with nothing
            // detected must not throw.
            Assert.Empty(deviceManager.DeviceConnectionNames);
            deviceManager.UninitializeAllDevices();

            deviceManager.AutoDetect();

            // Even after AutoDetect, no plug-ins mean no models to probe and nothing found.
            Assert.Empty(deviceManager.SupportedModelNames());
            Assert.Empty(deviceManager.DeviceConnectionNames);
        }

        [Fact]
        public void TheProgramsEmaxPlusPluginOffersItsModelUnderTheNamesOfItsStringTable()
        {
            // the EmaxPlus plug-in as the program lays it out, alone in a Readers folder: its
            // factory names the model from its string table when the plug-in is loaded
            var folder = Path.Combine(Path.GetTempPath(), "DeviceDetectionTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Readers"));
            try
            {
                // A copy of the program's own plug-in, so the temp folder holds it alone and no
                // other plug-in is loaded.
                File.Copy(Path.Combine(PluginManagerTests.ProgramFolder, "Readers", "SoftMaxPro.ReadersEmaxPlus.dll"), Path.Combine(folder, "Readers", "SoftMaxPro.ReadersEmaxPlus.dll"));

                var deviceManager = new DeviceManager(PluginBasedDeviceModelManagerFactory.Build(new DevicePluginDirectory(folder)));

                var model = Assert.Single(deviceManager.SupportedDisplayNameModelNameMap());
                // The expected names come from the model class itself; the last check shows the
                // reported name is not the plain name.
                Assert.Equal(SoftMaxPro.ReadersEmaxPlus.EMaxPlusModel.GetModelName(), model.GetName());
                Assert.Equal(SoftMaxPro.ReadersEmaxPlus.EMaxPlusModel.GetDisplayName(), model.GetDisplayName());
                Assert.NotEqual("EmaxPlus", model.GetName());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }

    /// <summary>
    /// The detector over models given directly, without plug-ins: family "Good" reports itself on
    /// COM3, and the probe of family "Broken", asked next, fails.
    /// </summary>
    public class DeviceDetectorTests
    {
        /// <summary>
        /// A connection that reports only the model name and port it was built with.
        /// </summary>
        private class Connection : ConnectedDevice
        {
            private readonly string _model;
            private readonly string _port;

            public Connection(string model, string port) { _model = model; _port = port; }

            public override string ReaderModel { get { return _model; } }
            public override string Communication { get { return _port; } }
        }

        /// <summary>
        /// Each model is its own family, its name doubling as family and display name; a null port
        /// makes its probe throw instead of reporting.
        /// </summary>
        private class ProbeModel : DeviceModelBase
        {
            private readonly string _name;
            private readonly string _port;

            public ProbeModel(string name, string port) { _name = name; _port = port; }

            public override string GetName() { return _name; }
            public override string GetFamilyName() { return _name; }
            public override string DisplayName() { return _name; }
            public override string Uninitialize() { return string.Empty; }

            public override bool IsDeviceConnected(out ConnectedDevice[] connectedDevices)
            {
                if (_port == null)
                {
                    throw new InvalidOperationException("The probe of " + _name + " failed.");
                }
                connectedDevices = new ConnectedDevice[] { new Connection(_name, _port) };
                return true;
            }
        }

        [Fact]
        public void AFailingProbeEndsDetectionWithTheDevicesFoundBeforeIt()
        {
            var models = new[] { new ProbeModel("Good", "COM3"), new ProbeModel("Broken", null) };
            // The fake answers by member name, so the DeviceNames property is answered through its
            // getter get_DeviceNames; NewDeviceModel returns the listed model matching its first
            // argument.
            var modelManager = new Fake<IDeviceModelManager>()
                .Answer("get_DeviceNames", models.Select(m => m.GetName()).ToList())
                .Answer("NewDeviceModel", args => models.Single(m => m.GetName() == (string)args[0]));
            var deviceManager = new DeviceManager(modelManager.Object);

            // Times AutoDetect alone, for the check against a long wait below.
            var stopwatch = Stopwatch.StartNew();
            deviceManager.AutoDetect();

            // The failure ends the wait at once, not after the detector's two-minute timeout.
            Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(60));
            // Good's connection on COM3, found before the failure, is kept.
            var detected = Assert.Single(deviceManager.DeviceConnectionNames.ToList());
            Assert.Equal("COM3", detected.CommunicationName);
            Assert.Equal("Good", detected.Device.GetName());
        }
    }
}
