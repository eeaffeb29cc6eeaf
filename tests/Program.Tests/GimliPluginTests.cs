using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Apex.Device;
using Apex.Remoting;
using GALRARIX.CommonComponents.PluginFramework;
using Gimli.JsonObjects;
using Gimli.JsonObjects.Outbound;
using SoftMaxPro.GimliPlugIn;
using SoftMaxPro.GimliPlugIn.DeviceDetection;
using SoftMaxPro.GimliPlugin;
using SoftMaxPro.LMBPlugIn.DeviceDetection;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The Gimli reader plug-in: the factory the reader loader calls, instrument detection through
    /// the comm server, and the JSON text of the messages it pushes to the instrument. Its reader
    /// models and settings derive from WPF-typed Paradigm classes that do not load under Mono, so
    /// neither the loader nor the factory's Activator can run here; reads need the instrument.
    /// </summary>
    public class GimliPluginTests
    {
        [Fact]
        public void FactoryIsMarkedAsTheReaderLoaderAsks()
        {
            var factory = typeof(LMBModelPluginFactory);
            var activator = factory.GetMethod("Activator", BindingFlags.Public | BindingFlags.Static);

            // the reader loader scans "*SoftMaxPro*" files for these category and metadata names
            Assert.Equal("SoftMaxPro.GimliPlugin", factory.Assembly.GetName().Name);
            Assert.Equal("SoftMaxPro.ReaderModelPlugin", factory.GetCustomAttribute<PluginAttribute>().Category);
            Assert.Equal("SoftMaxProPlugin", activator.GetCustomAttribute<PluginFactoryAttribute>().Metadata);
        }

        [Fact]
        public void DetectorTakesOnlyAvailableJxReadersAsVersionOne()
        {
            var server = new FakeCommServer(
                new FakeDevice("SpectraMax jx", "COM3", DeviceStates.Available),
                new FakeDevice("SpectraMax i3x", "COM4", DeviceStates.Available),
                new FakeDevice("SpectraMax jx", "COM5", DeviceStates.Offline));
            var detector = (LmbDetector)GimliDetector.GenerateInstrumentDetector(server);

            Assert.True(detector.IsConnected(out List<string> ports, out List<LmbVersion> versions));
            Assert.Equal(new[] { "COM3" }, ports);
            Assert.Equal(new[] { LmbVersion.Lmb1 }, versions.ToArray());
            Assert.Equal("SpectraMax jx", detector.GetModelName());
            Assert.Equal(1, server.Exits);
        }

        [Fact]
        public void InstrumentMessagesAreCamelCaseJson()
        {
            Assert.Equal("{\"lock\":true}", new GxPLockInstrumentInfo { Lock = true }.JsonSerializeToCamelCase());

            var measurement = new MeasurementDataInfo
            {
                DocumentName = "Doc",
                Status = MeasurementStatus.Measuring,
                User = new GxpUser { User = "ann", ReadEnabled = true }
            };
            var json = measurement.JsonSerializeToCamelCase();
            Assert.Contains("\"documentName\":\"Doc\"", json);
            Assert.Contains("\"user\":{\"user\":\"ann\",\"readEnabled\":true,\"stopEnabled\":false,\"connection\":null}", json);
        }

        internal class FakeDevice : ICommDevice
        {
            public FakeDevice(string alias, string port, DeviceStates state) { Alias = alias; Port = port; State = state; }
            public string Type => Alias;
            public string Port { get; }
            public string SerialNr => "1";
            public string Guid => "";
            public DeviceStates State { get; }
            public bool CanListen => true;
            public string Alias { get; set; }
            public bool IsBusy => false;
            public string ToPreviewString() => Alias;
            public bool RawAccess => false;
            public string ToShortDetailedString() => Alias;
        }

        internal class FakeCommServer : ICommServer
        {
            public FakeCommServer(params ICommDevice[] devices) { Devices = devices; }
            public int Exits;
            public int Refreshes;
            public ICommDevice[] Devices { get; }
            public void Join(string name, ICommAttendee att) { }
            public void Exit(string attID) { Exits++; }
            public void Refresh() { Refreshes++; }
            public int StartSession(string attID, int sessionID, string protGUID, string resultID) => throw new NotImplementedException();
            public void EndSession(int sessionID) => throw new NotImplementedException();
            public void SendCommand(string attID, string cmd, int nrResp, int timeOut) => throw new NotImplementedException();
            public void SendSequence(string sender, string[] cmd, int nrRespPerCommand, int timeOut) => throw new NotImplementedException();
            public MemoryStream GainControl(string attID, ICommDevice dev, DeviceStates state) => throw new NotImplementedException();
            public void ReleaseControl(string attID, bool ignoreActive) => throw new NotImplementedException();
            public void SaveInstrument(ICommDevice dev, MemoryStream mstream, string prevText) => throw new NotImplementedException();
            public void UninstallInstrument(ICommDevice dev) => throw new NotImplementedException();
            public ICommDevice InstallInstrument(string typeName) => throw new NotImplementedException();
            public ArrayList GetStoredSessions(string attID, string protocolID, string instrumentID) => throw new NotImplementedException();
            public ArrayList DatabaseProperties { get; set; }
            public ArrayList GetSQLServers => throw new NotImplementedException();
            public bool DeleteSession(DateTime date, int session, bool all) => throw new NotImplementedException();
            public string HostName => "local";
            public void Stop(string sender) => throw new NotImplementedException();
            public void UploadFW(string attID, ICommDevice dev, FWTypes fwType, MemoryStream file, byte[] hash, int fileSize) => throw new NotImplementedException();
            public void ReleaseInstrument(string attID, ICommDevice dev) => throw new NotImplementedException();
            public string CheckPortState(string attID, ICommDevice port) => throw new NotImplementedException();
            public bool ReaderDiagnosticMode { get; set; }
            public void RegisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn) => throw new NotImplementedException();
            public void UnregisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn) => throw new NotImplementedException();
            public void RegisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn, string port) => throw new NotImplementedException();
            public void Refresh(DeviceListTypes dl) => throw new NotImplementedException();
        }
    }
}
