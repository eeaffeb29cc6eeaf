using System.Collections.Generic;
using System.Reflection;
using Apex.Device;
using Apex.Remoting;
using GALRARIX.CommonComponents.PluginFramework;
using SoftMaxPro.LMBPlugIn.DeviceDetection;
using SoftMaxPro.ReadersiD5;
using SoftMaxPro.ReadersiD5.DeviceDetection;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The iD5 reader plug-in: the factory the reader loader calls and instrument detection through
    /// the comm server. Its reader model, settings and wavelength settings derive from WPF-typed
    /// Paradigm classes that do not load under Mono, so neither the loader nor the factory's
    /// Activator can run here; reads and filter checks need the instrument.
    /// </summary>
    public class ReadersiD5Tests
    {
        [Fact]
        public void FactoryIsMarkedAsTheReaderLoaderAsks()
        {
            var factory = typeof(LMBModelPluginFactory);
            var activator = factory.GetMethod("Activator", BindingFlags.Public | BindingFlags.Static);

            Assert.Equal("SoftMaxPro.ReadersiD5", factory.Assembly.GetName().Name);
            Assert.Equal("SoftMaxPro.ReaderModelPlugin", factory.GetCustomAttribute<PluginAttribute>().Category);
            Assert.Equal("SoftMaxProPlugin", activator.GetCustomAttribute<PluginFactoryAttribute>().Metadata);
        }

        [Fact]
        public void DetectorTakesOnlyAvailableiD5ReadersAsVersionTwo()
        {
            var server = new Fake<ICommServer>().Answer("get_Devices", new ICommDevice[]
            {
                GimliPluginTests.FakeDevice("SpectraMax iD5", "COM6", DeviceStates.Online),
                GimliPluginTests.FakeDevice("SpectraMax jx", "COM3", DeviceStates.Online)
            });
            var detector = (LmbDetector)ReadersiD5Detector.GenerateInstrumentDetector(server.Object);

            Assert.True(detector.IsConnected(out List<string> ports, out List<LmbVersion> versions));
            Assert.Equal(new[] { "COM6" }, ports);
            Assert.Equal(new[] { LmbVersion.P4 }, versions.ToArray());
            Assert.Equal("SpectraMax iD5", detector.GetModelName());
        }
    }
}
