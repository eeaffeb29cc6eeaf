/*
 * Tests the reader framework against a reader plug-in compiled at test time. ReaderManager finds
 * the plug-in's two models in the fixture's Readers folder, and each test drives the reader object
 * the manager hands out. The compiled SimReader records every command with its parameter in a
 * public Commands list, which the Commands helper reads by reflection. Recorder is a RealProxy
 * over a document's data-access interface that logs each call as text, so a test can compare
 * exactly what the framework wrote. Before each test, the constructor clears the shared plug-in
 * cache, resets the manager's folder and installs in-memory settings persistence.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DocumentModelInterface;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;
using GALRARIX.PluginsFrameworkManager;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ReaderFramework.ReadEvents;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Compiles, once, a simulated reader plug-in ("*SoftMaxPro*" as the reader loader asks) into a
    /// Readers folder: models SimReader and SimReaderPlus, which initialize only on COM7, record
    /// the commands they get, and answer a read with a status text and, once they have settings,
    /// one data point of a cuvette (data set 1, two wavelengths).
    /// </summary>
    public sealed class SimReaderPluginFixture : IDisposable
    {
        /// <summary>
        /// Source compiled by the constructor. StartRead sets Reading and raises a status-text
        /// DataReady; once SetReaderSettings has stored non-null settings, it also raises
        /// SimCuvetteData. SetTemperature succeeds only up to GetMaximumTemperature, 45, and
        /// GetDrawerStatus always answers Failed. SimSettings keeps the SettingsType it was built
        /// with and reports ReadType Endpoint. SimCuvetteData gives 0.5 × (wavelength index + 1) at
        /// time 12 and temperature 30, so wavelength 0 reads 0.5 and wavelength 1 reads 1.
        /// </summary>
        private const string PluginSource = @"
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ReadDataTypes;

namespace ReaderFrameworkTests
{
    public class SimReader : ReaderModelBase
    {
        private readonly string _name;
        private ReaderSettingsBase _settings;

        public SimReader(string name) { _name = name; Status = ReaderStatus.NotInitialized; Temperature = ""25.0""; }

        public List<KeyValuePair<DeviceCommand, object>> Commands = new List<KeyValuePair<DeviceCommand, object>>();

        public override string GetName() { return _name; }
        public override string GetFamilyName() { return ""Sim""; }
        public override string DisplayName() { return _name + "" display""; }
        public override string Uninitialize() { return string.Empty; }
        public override bool IsDeviceConnected(out ConnectedDevice[] connectedDevices) { connectedDevices = new ConnectedDevice[0]; return false; }

        public override string FirmwareVersion { get { return ""1.0""; } }
        public override Assembly ReaderAssembly { get { return GetType().Assembly; } }
        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories() { return new IReaderSettingsFactory[] { new SimSettingsFactory() }; }
        public override ReaderStatus Status { get; protected set; }
        public override string Temperature { get; protected set; }
        public override DrawerStatus DrawerStatus { get; protected set; }

        public override bool Initialize(Communication communication) { return Initialize(communication.Name); }

        public override bool Initialize(string communicationName)
        {
            Status = communicationName == ""COM7"" ? ReaderStatus.ReadyWithLampOn : ReaderStatus.NotInitialized;
            return Status == ReaderStatus.ReadyWithLampOn;
        }

        public override CommandResponse ExecuteCommand(DeviceCommand command, object parameters)
        {
            Commands.Add(new KeyValuePair<DeviceCommand, object>(command, parameters));
            var response = new CommandResponse { Result = CommandResult.Success };
            switch (command)
            {
                case DeviceCommand.StartRead:
                    SetStatus(ReaderStatus.Reading);
                    OnDataReady(new DataReadyEventArgs(new SimStatus(""Reading"")));
                    if (_settings != null)
                        OnDataReady(new DataReadyEventArgs(new SimCuvetteData()));
                    break;
                case DeviceCommand.StopRead:
                    SetStatus(ReaderStatus.ReadyWithLampOn);
                    OnReadCompleted(EventArgs.Empty);
                    break;
                case DeviceCommand.SetTemperature:
                    response.Result = (double)parameters <= GetMaximumTemperature() ? CommandResult.Success : CommandResult.Failed;
                    break;
                case DeviceCommand.GetTemperature:
                    response.Response = Temperature;
                    break;
                case DeviceCommand.GetDrawerStatus:
                    response.Result = CommandResult.Failed;
                    break;
            }
            return response;
        }

        private void SetStatus(ReaderStatus status)
        {
            var old = Status;
            Status = status;
            OnStatusChanged(new StatusChangedEventArgs(status, old));
        }

        public override Uri GetReaderConnectedImageUri() { return null; }
        public override double GetMinimumTemperature() { return 15; }
        public override double GetMaximumTemperature() { return 45; }
        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType) { return SimSettings.Build(settingsType); }
        public override ReaderSettingsBase GetReaderSettings() { return _settings; }
        public override void SetReaderSettings(ReaderSettingsBase inReaderSettings) { _settings = inReaderSettings; }
        public override ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify) { return null; }
        public override bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings) { return true; }
        public override object GetReaderConfigUI() { return null; }
        public override object GetReaderCalibrationUI() { return null; }
        public override void SetSimulatedReadRunTime(int runTimeInMilliseconds) { }
    }

    // Endpoint settings of a plate or cuvette set; every other member answers its default.
    public class SimSettings : RealProxy
    {
        private readonly SettingsType _type;

        private SimSettings(SettingsType type) : base(typeof(ReaderSettingsBase)) { _type = type; }

        public static ReaderSettingsBase Build(SettingsType type) { return (ReaderSettingsBase)new SimSettings(type).GetTransparentProxy(); }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            object result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            if (call.MethodName == ""get_SettingsType"") result = _type;
            if (call.MethodName == ""get_ReadType"") result = ReadType.Endpoint;
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    public class SimSettingsFactory : IReaderSettingsFactory
    {
        public string FullTypeName { get { return ""ReaderFrameworkTests.SimSettings""; } }
        public ReaderSettingsBase Build() { return SimSettings.Build(SettingsType.Plate); }
    }

    public class SimStatus : IStatusUpdateData
    {
        public SimStatus(string status) { Status = status; }
        public string Status { get; private set; }
    }

    public class SimCuvetteData : AcquiredData
    {
        public override SettingsType GetAcquisitionType() { return SettingsType.Cuvette; }
        public override int GetNumberOfWavelengths() { return 2; }
        public override ReadData GetValue(int wavelengthIndex, int rowIndex, int columnIndex) { return new ReadData { Value = 0.5 * (wavelengthIndex + 1), Time = 12 }; }
        public override int GetDataSetIndex() { return 1; }
        public override float GetReadTemperature() { return 30; }
        public override ChecksumResult GetChecksumResult() { return ChecksumResult.Pass; }
        public override RowColumnBase[] GetWellsWithData() { return null; }
        public override int GetStartingWavelength() { return 0; }
        public override string ReadItems() { return ""Cuvette=1""; }
        public override object AcquiredDataContainer { get { return null; } }
    }

    [Plugin(Category = ""SoftMaxPro.ReaderModelPlugin"")]
    public static class SimReaderModelPluginFactory
    {
        [PluginFactory(Metadata = ""SoftMaxProPlugin"")]
        public static IReaderModelPlugin Create()
        {
            return new ReaderModelPlugin(new[] { Builder(""SimReader""), Builder(""SimReaderPlus"") });
        }

        private static DescriptorBuilder Builder(string name)
        {
            return new DescriptorBuilder(new InstrumentDescription(name, name + "" display"", ""Sim""), () => new SimReader(name));
        }
    }
}";

        /// <summary>
        /// Runs once for the test class, so every test in it shares the one compiled plug-in.
        /// </summary>
        public SimReaderPluginFixture()
        {
            // A GUID-named folder under the temp path, so runs never share a tree.
            Folder = Path.Combine(Path.GetTempPath(), "ReaderFrameworkTests_" + Guid.NewGuid().ToString("N"));
            ReadersFolder = Path.Combine(Folder, "Readers");
            Directory.CreateDirectory(ReadersFolder);

            // The output name contains "SoftMaxPro" so the reader loader finds it. RowColumnBase's
            // assembly is referenced because SimCuvetteData's overrides use RowColumnBase arrays.
            PluginFolderFixture.Compile(PluginSource, Path.Combine(ReadersFolder, "ReaderFrameworkSim.SoftMaxPro.Readers.dll"),
                new[] { typeof(PluginAttribute), typeof(IReaderModelPlugin), typeof(ReaderModelBase), typeof(RowColumnBase) }
                    .Select(type => type.Assembly.Location).ToArray());
        }

        /// <summary>
        /// Root of the temporary tree that Dispose deletes.
        /// </summary>
        public string Folder { get; private set; }

        /// <summary>
        /// The folder each test assigns to ReaderManager.ReadersFolder.
        /// </summary>
        public string ReadersFolder { get; private set; }

        public void Dispose()
        {
            try
            {
                // The recursive delete removes the compiled plug-in with its folders.
                Directory.Delete(Folder, true);
            }
            catch (UnauthorizedAccessException)
            {
                // the loaded plug-in assembly may stay locked until the process ends
            }
        }
    }

    /// <summary>
    /// Same collection as the bridge tests: both clear the process-wide plug-in cache, so xUnit
    /// runs them one after another, never in parallel.
    /// </summary>
    [Collection("PluginManagerFactory")]
    public class ReaderFrameworkTests : IClassFixture<SimReaderPluginFixture>
    {
        /// <summary>
        /// Shared fixture whose Readers folder the constructor hands to ReaderManager.
        /// </summary>
        private readonly SimReaderPluginFixture _fixture;

        public ReaderFrameworkTests(SimReaderPluginFixture fixture)
        {
            _fixture = fixture;
            // the reader loader answers from the plug-in cache shared by the whole process
            PluginManagerFactory.ClearCache();
            // setting the folder drops the manager of an earlier test, saving its reader to that
            // test's settings; this test starts with none saved
            ReaderManager.ReadersFolder = _fixture.ReadersFolder;
            // A fresh MemorySettings per test holds whatever the managers in that test save, so
            // only a later manager within the same test can read it back.
            SettingsUtility.SetSettingsPersistence(new MemorySettings());
        }

        [Fact]
        public void ManagerFindsTheReaderPluginsAndRemembersTheReaderInUse()
        {
            var manager = ReaderManager.Instance;

            // Order is ignored here, since only the set of model names from the plug-in is
            // checked.
            Assert.Equal(new[] { "SimReader", "SimReaderPlus" }, manager.SupportedModelNames().OrderBy(name => name));
            // the plug-in's settings factories are registered when the manager starts
            Assert.Equal(SettingsType.Plate, ReaderManager.BuildReaderSettings("ReaderFrameworkTests.SimSettings").SettingsType);

            // nothing remembered yet: the first model on the default port, which does not answer
            manager.InitializeInstrumentConnection(false);
            Assert.Equal("SimReader", manager.CurrentReaderModelName);
            // The default port is not COM7, and SimReader initializes only on COM7, so the manager
            // is expected to report "Offline".
            Assert.Equal("Offline", manager.CurrentComPortName);

            // COM7 is the one port SimReader accepts, so this switch is expected to leave
            // SimReaderPlus ready with lamp on.
            manager.SetNewPortAndReaderModel("COM7", "SimReaderPlus");
            Assert.Equal("COM7", manager.CurrentComPortName);
            // SimReader.DisplayName and the plug-in's descriptor both give the model name followed
            // by " display".
            Assert.Equal("SimReaderPlus display", manager.GetConnectedReaderModelDisplayName());
            Assert.Equal(ReaderStatus.ReadyWithLampOn, manager.GetCurrentReaderObject().Status);

            // changing the folder drops the manager and saves the reader in use
            ReaderManager.ReadersFolder = _fixture.ReadersFolder;
            // Instance is read after the folder assignment, so it is expected to be a new manager.
            var restarted = ReaderManager.Instance;
            restarted.InitializeInstrumentConnection(false);

            // A different instance shows the old manager was dropped, so the restored port and
            // model can only come from what it saved into MemorySettings.
            Assert.NotSame(manager, restarted);
            Assert.Equal("COM7", restarted.CurrentComPortName);
            Assert.Equal("SimReaderPlus", restarted.CurrentReaderModelName);
            // The restored reader is initialized again on COM7, so it is ready with lamp on.
            Assert.Equal(ReaderStatus.ReadyWithLampOn, restarted.GetCurrentReaderObject().Status);
        }

        [Fact]
        public void UnknownModelsAndSettingsTypesAreRefused()
        {
            var manager = ReaderManager.Instance;
            // Start from a working reader, so the refusal below can be seen to keep this model.
            manager.SetNewPortAndReaderModel("COM7", "SimReaderPlus");

            // an unsupported model keeps the current model, offline
            manager.SetNewPortAndReaderModel("COM7", "NoSuchReader");
            Assert.Equal("SimReaderPlus", manager.CurrentReaderModelName);
            Assert.Equal("Offline", manager.CurrentComPortName);
            // SimReader's Initialize does not go through ExecuteCommand, so GoOffline, sent when
            // the unknown model was refused, is the only command on record.
            Assert.Equal(DeviceCommand.GoOffline, Commands(manager.GetCurrentReaderObject()).Single().Key);

            // An offline reader object for a named model, built without a port.
            var offline = manager.GetNewOfflineReaderObject("SimReader");
            // ModelName is expected to hold the display text, not the bare model name.
            Assert.Equal("SimReader display", offline.ModelName);
            Assert.Equal(ReaderStatus.NotInitialized, offline.Status);
            // It stays NotInitialized, and GoOffline is the one command it was sent.
            Assert.Equal(DeviceCommand.GoOffline, Commands(offline).Single().Key);

            // A settings type name that no registered settings factory offers is expected to throw
            // ApplicationException.
            Assert.Throws<ApplicationException>(() => ReaderManager.BuildReaderSettings("NoSuchSettings"));
        }

        [Fact]
        public void ReaderPluginRunsTheReaderAndRelaysItsEvents()
        {
            var manager = ReaderManager.Instance;
            manager.SetNewPortAndReaderModel("COM7", "SimReader");
            var reader = manager.GetCurrentReaderObject();
            var statuses = new List<ReaderStatus>();
            var data = new List<ReadEventArgs>();
            ReadCompletedEventArgs completed = null;
            reader.StatusChanged += (sender, e) => statuses.Add(e.NewReaderStatus);
            reader.DataReady += (sender, e) => data.Add(e);
            reader.ReadCompleted += (sender, e) => completed = e;
            // Data-set offset 0; this same object is expected to reach the model as StartRead's
            // parameter, as the command list below checks.
            var args = new ReadArgs(0);

            // No data access and no settings yet, so SimReader sends only the status-text
            // DataReady.
            Assert.True(reader.StartRead(null, 0, args));
            reader.StopRead();
            // StartShake is expected to succeed; the model answers every command without its own
            // case with Success.
            Assert.True(reader.StartShake());
            reader.OpenDrawer(true, 10, 20, false);

            // Only StartRead and StopRead change SimReader's status; StartShake and OpenDrawer
            // leave it as it is.
            Assert.Equal(new List<ReaderStatus> { ReaderStatus.Reading, ReaderStatus.ReadyWithLampOn }, statuses);
            // The single data event is a ReadDataEventArgs whose ReadDataObject is expected to be
            // the status text as an IProgressStatusUpdate.
            var status = Assert.IsAssignableFrom<IProgressStatusUpdate>(Assert.IsType<ReadDataEventArgs>(Assert.Single(data)).ReadDataObject());
            Assert.Equal("Reading", status.Status);
            // Completion after StopRead is expected to count as canceled.
            Assert.True(completed.Canceled);
            // Flattened as command, parameter pairs. StartRead gets the ReadArgs object, and
            // StopRead and StartShake get null. OpenDrawer's four arguments are expected as one
            // space-separated string, with booleans written "True" and "False".
            Assert.Equal(new object[] { DeviceCommand.StartRead, args, DeviceCommand.StopRead, null, DeviceCommand.StartShake, null, DeviceCommand.OpenDrawer, "True 10 20 False" },
                Commands(reader).SelectMany(command => new[] { command.Key, command.Value }));
        }

        [Fact]
        public void FailedReaderCommandsAreReported()
        {
            var manager = ReaderManager.Instance;
            manager.SetNewPortAndReaderModel("COM7", "SimReader");
            // The cast to ReaderPlugin reaches SetTemperature, GetTemperature and GetDrawerStatus.
            var reader = (ReaderPlugin)manager.GetCurrentReaderObject();

            // 37 is within SimReader's maximum of 45; 60 is above it, so the model answers Failed
            // and the call is expected to return false.
            Assert.True(reader.SetTemperature(37));
            Assert.False(reader.SetTemperature(60));
            // "25.0" is the Temperature set in SimReader's constructor, returned in the command
            // response.
            Assert.Equal("25.0", reader.GetTemperature());
            // SimReader answers GetDrawerStatus with Failed; the framework is expected to throw
            // NotImplementedException for the named drawer.
            Assert.Throws<NotImplementedException>(() => reader.GetDrawerStatus("Upper"));
        }

        [Fact]
        public void CuvetteDataIsWrittenAfterTheAppendOffset()
        {
            var manager = ReaderManager.Instance;
            manager.SetNewPortAndReaderModel("COM7", "SimReader");
            var reader = manager.GetCurrentReaderObject();
            // Once the model holds settings, SimReader sends SimCuvetteData after the status text.
            reader.SetReaderSettings(reader.NewReaderCuvetteSettings());
            var cuvettes = new Recorder<ICuvetteDataAccess>();
            var data = new List<ReadEventArgs>();
            reader.DataReady += (sender, e) => data.Add(e);

            // Cuvette index 2 comes first in every recorded call. Wavelength 0 writes 0.5 and
            // wavelength 1 writes 1, each at time 12 and temperature 30. SetNumPointsRead gets 5,
            // one more than data set 4.
            Assert.True(reader.StartRead(cuvettes.Proxy, 2, new ReadArgs(3)));

            // reader data set 1 after 3 data sets already in the cuvette is data set 4
            Assert.Equal(new[]
            {
                "RecordTimeOffset(2)",
                "SetProperty(!NumWavelengthsRead,2)",
                "RecordTimeReference(2,4)", "SetMeasurement(2,4,0,0.5,12,30)", "SetNumPointsRead(2,5)", "ApplyTimeOffset(2,4,0)",
                "RecordTimeReference(2,4)", "SetMeasurement(2,4,1,1,12,30)", "SetNumPointsRead(2,5)", "ApplyTimeOffset(2,4,1)",
            }, cuvettes.Calls);
            // The one event that is not a ReadDataEventArgs is expected to carry the cuvette data.
            var pushed = data.Single(e => !(e is ReadDataEventArgs));
            // Data set 4: the reader's data set 1 plus the offset of 3.
            Assert.Equal(4, pushed.ReadData);
            Assert.Equal(ChecksumResult.Pass, pushed.ChecksumResults);
            // Two wavelengths and a Pass checksum, both from SimCuvetteData.
            Assert.Equal(2, pushed.NumberOfWavelengths);
            Assert.False(pushed.DataLost);
        }

        [Fact]
        public void PathCheckDataArrivingAfterTheUserStopsAPlateReadIsIgnored()
        {
            var manager = ReaderManager.Instance;
            manager.SetNewPortAndReaderModel("COM7", "SimReader");
            var reader = manager.GetCurrentReaderObject();
            // plate settings of an endpoint read with path check
            reader.SetReaderSettings(new Fake<ReaderSettingsBase>().Answer("get_SettingsType", SettingsType.Plate)
                .Answer("get_IsPathCheckUsed", true).Answer("GetWellsToRead", args => new List<RowColumnBase>()).Object);
            // Records every write the framework makes to the plate's data access.
            var plates = new Recorder<IPlateDataAccess>();
            // the user stops as soon as the read starts; the reader still sends its path-check data
            reader.StatusChanged += (sender, e) =>
            {
                // The stop is sent from the handler for the Reading status, which SimReader raises
                // inside its StartRead command before it sends any data.
                if (e.NewReaderStatus == ReaderStatus.Reading)
                    reader.StopRead();
            };

            Assert.True(reader.StartRead(plates.Proxy, 0, new ReadArgs(0)));

            // No path-check wavelength constants may be written once the read has been stopped.
            Assert.DoesNotContain(plates.Calls, call => call.StartsWith("SetPathCheckWavelengthConstants"));
        }

        /// <summary>
        /// Reads the compiled model's public Commands field by reflection; the model type exists
        /// only in the assembly built at run time, so the test cannot name it.
        /// </summary>
        private static List<KeyValuePair<DeviceCommand, object>> Commands(IReaderPlugin reader)
        {
            var model = reader.ReaderModel;
            // The cast matches the field type that SimReader declares.
            return (List<KeyValuePair<DeviceCommand, object>>)model.GetType().GetField("Commands").GetValue(model);
        }

        /// <summary>
        /// Keeps the last saved configuration in memory. Loading reports false until something has
        /// been saved, which is how a test begins with no remembered reader.
        /// </summary>
        internal sealed class MemorySettings : ISettingsPersistence
        {
            private SerializableSmpConfiguration _configuration;

            public bool SerializeConfiguration(SerializableSmpConfiguration serializableConfiguration)
            {
                // The saved object itself is kept, so a later load returns this same instance.
                _configuration = serializableConfiguration;
                return true;
            }

            public bool DeserializeConfiguration(out SerializableSmpConfiguration deserializedConfiguration)
            {
                deserializedConfiguration = _configuration;
                return _configuration != null;
            }
        }

        /// <summary>
        /// Carries only a data-set offset. ReadPlateDataArgs returns this same object, so the
        /// offset is found through either interface; the other members give null or false.
        /// </summary>
        private sealed class ReadArgs : IReadArgsBase, IReadPlateDataArgs
        {
            public ReadArgs(int dataSetOffset)
            {
                DataSetOffset = dataSetOffset;
            }

            public IPlateInfo PlateInfo { get { return null; } }

            public IExternalDataReadArgs ExternalDataReadArgs { get { return null; } }

            public IReadPlateDataArgs ReadPlateDataArgs { get { return this; } }

            public bool IsWorkflowRunning { get { return false; } }

            public int DataSetOffset { get; private set; }
        }

        /// <summary>
        /// Stands for a document's data access and writes each call down as "Name(arg,...)".
        /// </summary>
        private sealed class Recorder<T> : RealProxy, IRemotingTypeInfo
        {
            public Recorder() : base(typeof(T))
            {
                // The transparent proxy routes every call on T to Invoke below.
                Proxy = (T)GetTransparentProxy();
            }

            public T Proxy { get; private set; }

            /// <summary>
            /// One "Name(arg,...)" entry per call, in the order the framework made them.
            /// </summary>
            public List<string> Calls { get; } = new List<string>();

            public string TypeName { get; set; }

            /// <summary>
            /// Allows a cast to T or to any type T is assignable to, such as a base interface, and
            /// refuses all others.
            /// </summary>
            public bool CanCastTo(Type fromType, object o)
            {
                return fromType.IsAssignableFrom(typeof(T));
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Arguments are formatted with the invariant culture, so 0.5 is written with a dot
                // on any system culture and a double 1.0 as "1".
                Calls.Add(call.MethodName + "(" + string.Join(",", call.InArgs.Select(arg => Convert.ToString(arg, CultureInfo.InvariantCulture))) + ")");
                var returnType = ((MethodInfo)call.MethodBase).ReturnType;
                // Value-type results get their default, such as 0 or false, and reference types
                // get null, so no call fails for lack of a return value.
                object result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
