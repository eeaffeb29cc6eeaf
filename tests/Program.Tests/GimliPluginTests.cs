using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Apex.Device;
using Apex.Device.Methods;
using Apex.Extensibility.Interfaces;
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
    /// neither the loader nor the factory's Activator can run here; the offline reader comes from
    /// its skin, while reads need the instrument.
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
            var server = new Fake<ICommServer>().Answer("get_Devices", new ICommDevice[]
            {
                FakeDevice("SpectraMax jx", "COM3", DeviceStates.Online),
                FakeDevice("SpectraMax i3x", "COM4", DeviceStates.Online),
                FakeDevice("SpectraMax jx", "COM5", DeviceStates.Offline)
            });
            var detector = (LmbDetector)GimliDetector.GenerateInstrumentDetector(server.Object);

            Assert.True(detector.IsConnected(out List<string> ports, out List<LmbVersion> versions));
            Assert.Equal(new[] { "COM3" }, ports);
            Assert.Equal(new[] { LmbVersion.P3 }, versions.ToArray());
            Assert.Equal("SpectraMax jx", detector.GetModelName());
            Assert.Equal(1, server.Calls.Count(call => call.Key == "Exit"));
        }

        [Fact]
        public void OfflineJxReaderFromItsSkinSendsTheAbsorbanceWavelengthThroughTheBuiltInMono()
        {
            ApexAllUsersFolder.UseTemporaryWithSkins("GimliPluginTests");
            var detector = GimliDetector.GenerateInstrumentDetector(new Fake<ICommServer>().Object);

            var reader = (FluoroGimli)detector.GetReaderObject(string.Empty, 1);
            IDetectMethod method = reader.GetDetectMethod(MeasureTech.Absorbance);
            method.Parameters[0].Value = 450;

            Assert.Equal("SpectraMax jx", reader.Name);
            Assert.IsType<AbsMethodLmb>(method);
            Assert.Equal("1 450", FluoroNG.GetFilterParams(method, reader));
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

        /// <summary>
        /// An instrument as the comm server lists it: its alias is its type.
        /// </summary>
        internal static ICommDevice FakeDevice(string alias, string port, DeviceStates state)
        {
            return new Fake<ICommDevice>().Answer("get_Type", alias).Answer("get_Alias", alias)
                .Answer("get_Port", port).Answer("get_State", state).Object;
        }
    }
}
