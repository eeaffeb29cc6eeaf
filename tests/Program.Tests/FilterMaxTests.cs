using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Apex.Device;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.PluginFramework;
using SoftMaxPro.FilterMaxPlugIn;
using SoftMaxPro.FilterMaxPlugIn.DeviceDetection;
using SoftMaxPro.Readers;
using Xunit;
using FilterMaxResourceHelper = SoftMaxPro.FilterMaxPlugIn.Utilities.ResourceHelper;

namespace Program.Tests
{
    /// <summary>
    /// The FilterMax reader plug-in: the factory the reader loader calls, the model names by
    /// version, and the help keys of its read modes. The loader itself cannot scan this assembly
    /// under Mono (its WPF types do not load), and its settings, detection and reads need WPF,
    /// the instrument server or the instrument; the plug-in has no read simulator.
    /// </summary>
    public class FilterMaxTests
    {
        [Fact]
        public void FactoryIsMarkedAsTheReaderLoaderAsksAndListsTheFourModels()
        {
            var factory = typeof(FilterMaxReaderModelPluginsFactory);
            var activator = factory.GetMethod("Activator", BindingFlags.Public | BindingFlags.Static);

            // the reader loader scans "*SoftMaxPro*" files for these category and metadata names
            Assert.Contains("SoftMaxPro", factory.Assembly.GetName().Name);
            Assert.Equal("SoftMaxPro.ReaderModelPlugin", factory.GetCustomAttribute<PluginAttribute>().Category);
            Assert.Equal("SoftMaxProPlugin", activator.GetCustomAttribute<PluginFactoryAttribute>().Metadata);
            Assert.Equal(new[] { "DTX 800", "DTX 880", "FilterMax F3", "FilterMax F5" },
                FilterMaxReaderModelPluginsFactory.Activator().GetSupportedReaderModels().Select(model => model.GetName()).OrderBy(name => name));
        }

        [Fact]
        public void ModelNameFollowsTheVersionAndFallsBackToF5()
        {
            Assert.Equal("FilterMax F3", FiltermaxDetector.GetModelName(FilterMaxVersion.F3));
            Assert.Equal("DTX 880", FiltermaxDetector.GetModelName(FilterMaxVersion.DTX880));
            Assert.Equal("FilterMax F5", FiltermaxDetector.GetModelName(FilterMaxVersion.None));
        }

        [Fact]
        public void OfflineReaderFromItsSkinSendsTheAbsorbanceFilterAsOneWavelength()
        {
            ApexAllUsersFolder.UseTemporaryWithSkins("FilterMaxTests");

            Fluoro reader = FiltermaxDetector.GetReaderObject(string.Empty, FilterMaxVersion.F5);
            IDetectMethod method = reader.GetDetectMethod(MeasureTech.Absorbance);
            method.Parameters[0].Value = "450";

            Assert.Equal("FilterMax F5", reader.Name);
            Assert.Equal(MeasureTech.Absorbance, method.MeasTech);
            Assert.Equal("1 450", Fluoro.GetFilterParams(method, reader));
        }

        [Fact]
        public void ReadModesShareHelpKeysByTechnique()
        {
            var map = FilterMaxResourceHelper.ReadModeResourceKeyMapPlugIn;

            Assert.Equal(15, map.Count);
            Assert.Equal("FL", map[MeasureTech.FluorescenceIntensity]);
            Assert.Equal("LUM", map[MeasureTech.Chemiluminescence]);
            Assert.Equal("TRF", map[MeasureTech.TimeResolvedFluorescenceDual]);
            Assert.Equal("WLIGHT", map[MeasureTech.WhiteLightImaging]);
            // a technique the map leaves out has no help key
            Assert.Throws<KeyNotFoundException>(() => map[MeasureTech.ALPHALISA]);
        }
    }
}
