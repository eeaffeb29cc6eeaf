/*
 * Exercises the bridge that publishes multi-mode reader devices as reader models. A fixture copies
 * the bridge assembly into a temporary Readers folder and compiles a driver plug-in from source
 * beside it. The test builds a device model manager over that folder and drives the one model it
 * publishes. The compiled SimDevice records each command, raises StatusChanged whenever its Status
 * is set, and accepts only COM5. The test expects the model's names, initialization, commands,
 * temperature, image and events to come from that device through the bridge.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceDetection;
using GALRARIX.DeviceInterface;
using GALRARIX.PluginsFrameworkManager;
using SoftMaxPro.MultiModeReadersInterfaces;
using SoftMaxPro.ReaderInterface;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Lays out, once, a Readers folder with the bridge plug-in (SoftMaxProReader.dll) and a
    /// compiled multi-mode driver plug-in: one "MultiModeReader.ReaderDevice" that knows the
    /// instrument "SimMultiMode" (initializes only on COM5, records its commands) and one whose
    /// factory fails.
    /// </summary>
    public sealed class SimReaderDeviceFixture : IDisposable
    {
        /// <summary>
        /// C# source compiled by the constructor; doubled quotes are how the verbatim string holds
        /// a quote. The factories are linked by their metadata: both device factories share the
        /// ReaderDevice category, and GetInstrument is keyed by "SimUnique", the value
        /// SimDevice.GetUniqueName returns. GetClasses is keyed by "SimMultiMode", the instrument's
        /// name. The names the test later reads, "SimMultiMode" and "Sim multi-mode", come from
        /// that descriptor. SimClasses simply casts the device, because SimDevice itself implements
        /// IRead, IReadSettings and IReaderModelGeneral.
        /// </summary>
        private const string PluginSource = @"
using System;
using System.Collections.Generic;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;
using SoftMaxPro.MultiModeReadersInterfaces;
using SoftMaxPro.ReaderInterface;

namespace ReaderBridgeTests
{
    public class SimDevice : IReaderDevice, IRead, IReadSettings, IReaderModelGeneral
    {
        private ReaderStatus _status = ReaderStatus.NotInitialized;
        private string _port;

        public List<DeviceCommand> Commands = new List<DeviceCommand>();

        public event EventHandler<StatusChangedEventArgs> StatusChanged;
        public event EventHandler<StartReadEventArgs> ReaderStarted;
        public event EventHandler ReadCompleted;
        public event EventHandler<DataReadyEventArgs> DataReady;
        public event EventHandler<TemperatureChangedEventArgs> TemperatureChanged;
        public event EventHandler<ReaderMessageEventArgs> ReaderMessage;
        public event EventHandler<ReaderMessageEventArgs> ConfirmReaderMessage;
        public event EventHandler<ReaderModelChangedEventArgs> ReaderModelChanged;
        public event EventHandler<CalibrationCompleteEventArgs> CalibrationCompleteEvent;
        public event EventHandler<DiagnosticsModeEventArgs> DiagnosticsModeChanged;

        public string GetName() { return ""SimDevice""; }
        public string GetFamilyName() { return ""SimFamily""; }
        public string DisplayName() { return ""Sim device""; }
        public string Uninitialize() { return _port; }
        public bool IsDeviceConnected(out ConnectedDevice[] connectedDevices) { connectedDevices = new ConnectedDevice[0]; return false; }

        public bool IsSimulated { get; set; }
        public string FirmwareVersion { get { return ""2.0""; } }
        public ReaderStatus Status
        {
            get { return _status; }
            set { var old = _status; _status = value; if (StatusChanged != null) StatusChanged(this, new StatusChangedEventArgs(value, old)); }
        }
        public string Temperature { get { return ""25.0""; } }
        public DrawerStatus DrawerStatus { get { return DrawerStatus.Ready; } }
        public bool CanStartRead { get { return _status == ReaderStatus.ReadyWithLampOn; } }
        public bool IsOnline { get { return _port != null; } }
        public string CommPort { get { return _port; } }
        public string GetUniqueName() { return ""SimUnique""; }
        public IEnumerable<IInstrumentDescriptor> GetSupportedDevices() { return new IInstrumentDescriptor[0]; }

        public bool Initialize(string communicationName)
        {
            if (communicationName != ""COM5"")
                return false;
            _port = communicationName;
            Status = ReaderStatus.ReadyWithLampOn;
            return true;
        }

        public void UninitializeDevice() { Status = ReaderStatus.NotConnected; }
        public object GetReaderConfigUI() { return null; }
        public bool ApplyReaderConfig(object configUI) { return false; }
        public IInternalReaderCommandsList GetCommandsList() { return null; }

        public string LastErrorMessage { get { return string.Empty; } }

        public CommandResponse ExecuteCommand(DeviceCommand command, object parameters)
        {
            Commands.Add(command);
            if (command == DeviceCommand.StartRead)
            {
                Status = ReaderStatus.Reading;
                if (DataReady != null) DataReady(this, new DataReadyEventArgs(null));
            }
            if (command == DeviceCommand.StopRead)
            {
                Status = ReaderStatus.ReadyWithLampOn;
                if (ReadCompleted != null) ReadCompleted(this, EventArgs.Empty);
            }
            return new CommandResponse { Result = CommandResult.Success };
        }

        public double GetMaximumTemperature() { return 42; }
        public double GetMinimumTemperature() { return 18; }
        public object GetReaderCalibrationUI() { return null; }
        public void SetSimulatedReadRunTime(int runTimeInMilliseconds) { }
        public IReadSpaceRequirements GetReadSpaceRequirements(ReaderSettingsBase settings) { return null; }
        public bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings) { return true; }
        public void SetReaderSettings(ReaderSettingsBase settingsBase) { }

        public IEnumerable<IReaderSettingsFactory> GetSettingsFactories() { return new IReaderSettingsFactory[0]; }
        public ReaderSettingsBase GenerateReadSettings() { return null; }
        public ReaderSettingsBase GetReaderSettings() { return null; }
        public ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify) { return null; }
        public ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify, IPlateInfo info) { return null; }
        public bool ImportPlateType(string fileName) { return false; }
        public void OneTimeIntialize() { }
        public ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X) { return null; }

        public Uri GetReaderConnectedImageUri() { return new Uri(""file:///readers/sim.png""); }
    }

    public class SimClasses : IReaderClassesFactory
    {
        public IRead GenerateRead(IReaderDevice device) { return device as IRead; }
        public IReadSettings GenerateSettings(IReaderDevice device) { return device as IReadSettings; }
        public IReaderModelGeneral GenerateModel(IReaderDevice device) { return device as IReaderModelGeneral; }
        public bool IsCartridgeSupported(string cartridge) { return true; }
    }

    [Plugin(Category = ""MultiModeReader.ReaderDevice"")]
    public static class SimDevicePlugins
    {
        [PluginFactory(Metadata = ""MultiModeReader.ReaderDevice"")]
        public static IReaderDevice GetReaderDevice() { return new SimDevice(); }

        [PluginFactory(Metadata = ""MultiModeReader.ReaderDevice"")]
        public static IReaderDevice GetBrokenReaderDevice() { throw new InvalidOperationException(""no driver""); }

        [PluginFactory(Metadata = ""SimUnique"")]
        public static IInstrumentDescriptor GetInstrument() { return new InstrumentDescription(""SimMultiMode"", ""Sim multi-mode"", ""SimFamily""); }

        [PluginFactory(Metadata = ""SimMultiMode"")]
        public static IReaderClassesFactory GetClasses() { return new SimClasses(); }
    }
}";

        /// <summary>
        /// Runs once for the test class through IClassFixture, so the plug-in is compiled once and
        /// every test in the class shares the same folder.
        /// </summary>
        public SimReaderDeviceFixture()
        {
            // A new GUID-named folder under the temp path keeps repeated runs from meeting files
            // left by an earlier run.
            Folder = Path.Combine(Path.GetTempPath(), "ReaderBridgeTests_" + Guid.NewGuid().ToString("N"));
            ReadersFolder = Path.Combine(Folder, "Readers");
            Directory.CreateDirectory(ReadersFolder);
            // the bridge is laid out in the Readers folder as the program does, not loaded from here
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SoftMaxProReader.dll"), Path.Combine(ReadersFolder, "SoftMaxProReader.dll"));

            // The referenced assemblies are located through types defined in them, so the compiled
            // source binds to the same plug-in framework, device-interface and reader-interface
            // assemblies that the test process has loaded.
            PluginFolderFixture.Compile(PluginSource, Path.Combine(ReadersFolder, "ReaderBridgeSim.SoftMaxPro.Devices.dll"),
                new[] { typeof(PluginAttribute), typeof(IReaderModelPlugin), typeof(ReaderStatus), typeof(IReaderDevice) }
                    .Select(type => type.Assembly.Location).ToArray());
        }

        /// <summary>
        /// Root of the temporary tree; Dispose deletes it.
        /// </summary>
        public string Folder { get; private set; }

        /// <summary>
        /// The Readers subfolder holding the bridge and the driver; the test hands it to the
        /// plug-in directory.
        /// </summary>
        public string ReadersFolder { get; private set; }

        public void Dispose()
        {
            try
            {
                // The recursive delete removes the copied bridge and the compiled plug-in
                // together.
                Directory.Delete(Folder, true);
            }
            catch (UnauthorizedAccessException)
            {
                // the loaded plug-in assemblies may stay locked until the process ends
            }
        }
    }

    /// <summary>
    /// Shares the PluginManagerFactory collection with the other tests that clear the process-wide
    /// plug-in cache, so xUnit does not run them in parallel with each other.
    /// </summary>
    [Collection("PluginManagerFactory")]
    public class ReaderBridgeTests : IClassFixture<SimReaderDeviceFixture>
    {
        private readonly SimReaderDeviceFixture _fixture;

        public ReaderBridgeTests(SimReaderDeviceFixture fixture)
        {
            _fixture = fixture;
            // the reader loader answers from the plug-in cache shared by the whole process
            PluginManagerFactory.ClearCache();
        }

        [Fact]
        public void BridgePublishesTheCollectedReaderDeviceAsAReaderModel()
        {
            // The model manager is built directly over the fixture's Readers folder.
            var modelManager = PluginBasedDeviceModelManagerFactory.Build(new DevicePluginDirectory(_fixture.ReadersFolder));

            // the device whose factory fails is skipped
            Assert.Equal(new[] { "SimMultiMode" }, new DeviceManager(modelManager).SupportedModelNames());
            // The manager is expected to report a single plug-in, the copied bridge at its path in
            // the Readers folder.
            Assert.Equal(Path.Combine(_fixture.ReadersFolder, "SoftMaxProReader.dll"), modelManager.GetPluginData().Single().NameAndLocation);

            // IsAssignableFrom fails the test unless NewDeviceModel returns a version-2 reader
            // model, and it returns that model already cast.
            var model = Assert.IsAssignableFrom<IReaderModelVersion2>(modelManager.NewDeviceModel("SimMultiMode"));
            // The handlers are attached before Initialize, so the status change raised by a
            // successful initialization is recorded too.
            var statuses = new List<ReaderStatus>();
            var data = new List<DataReadyEventArgs>();
            model.StatusChanged += (sender, e) => statuses.Add(e.NewReaderStatus);
            model.DataReady += (sender, e) => data.Add(e);

            Assert.Equal("SimMultiMode", model.GetName());
            Assert.Equal("Sim multi-mode", model.DisplayName());
            // COM1 is refused because SimDevice accepts only COM5; a refused port leaves Status
            // untouched, so it adds nothing to the expected status list below.
            Assert.False(model.Initialize("COM1"));
            Assert.True(model.Initialize("COM5"));
            // CanStartRead is true only once Status is ReadyWithLampOn, which the COM5
            // initialization set.
            Assert.True(model.CanStartRead);
            // StartRead sets SimDevice to Reading and raises one DataReady with null data; that is
            // the single data event checked at the end.
            Assert.Equal(CommandResult.Success, model.ExecuteCommand(DeviceCommand.StartRead, null).Result);
            // 42 is SimDevice's maximum temperature, read through the model.
            Assert.Equal(42, model.GetMaximumTemperature());
            // OriginalString gives back the URI text exactly as SimDevice built it.
            Assert.Equal("file:///readers/sim.png", model.GetReaderConnectedImageUri().OriginalString);
            // SimDevice.Uninitialize returns the port that Initialize stored.
            Assert.Equal("COM5", model.Uninitialize());

            // The expected changes are ReadyWithLampOn from the COM5 initialization, Reading from
            // StartRead, then NotConnected. Only SimDevice.UninitializeDevice sets NotConnected;
            // SimDevice.Uninitialize changes no status.
            Assert.Equal(new List<ReaderStatus> { ReaderStatus.ReadyWithLampOn, ReaderStatus.Reading, ReaderStatus.NotConnected }, statuses);
            // Only StartRead raised DataReady; no StopRead was sent.
            Assert.Single(data);
        }
    }
}
