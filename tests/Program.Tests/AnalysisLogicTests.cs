using System;
using System.Collections.Generic;
using System.IO;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using Pellalin.Analysis.Logic;
using Pellalin.Analysis.Logic.AnalysisSettings;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
using Xunit;

namespace Program.Tests
{
    // The imaging analysis logic that runs without an instrument: its device configuration file,
    // the acquisition device it loads from the program's layout,
    // the naming of the site images it saves per well and the settings summary of an analysis.
    // The summary statistics are not run: their code loads the classification step, which holds
    // WPF colours.
    public class AnalysisLogicTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "minimax-" + Guid.NewGuid().ToString("N"));

        public AnalysisLogicTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void DeviceConfig_IsWrittenWithItsDefaultsWhenMissingAndReadBack()
        {
            var file = Path.Combine(_folder, "SMPMiniMaxDevicesConfig.config");
            PellalinDeviceConfig config = null;
            DeviceConfigSerializer.Load(file, ref config);

            Assert.Equal("ImageAcquisitionDevice", config.AcquisitionDevice.DeviceName);
            Assert.Equal(@"Plugins\ImagingPlugIn\", config.ImagingDevice.Path);
            Assert.Contains("xmlns:PellalinDevices=\"SMPMiniMaxDevicesConfig\"", File.ReadAllText(file));

            // An existing file is read as it stands; saving nothing leaves it unchanged.
            config.ImagingDevice.DeviceName = "RemoteImaging";
            DeviceConfigSerializer.Save(file, config);
            DeviceConfigSerializer.Save(file, null);
            PellalinDeviceConfig reloaded = null;
            DeviceConfigSerializer.Load(file, ref reloaded);
            Assert.Equal("RemoteImaging", reloaded.ImagingDevice.DeviceName);
        }

        [Fact]
        public void AcquisitionDevice_IsTheSimulatorLoadedFromTheProgramsReadersPluginsFolder()
        {
            // The tray host's start with its plug-in folder given (-AcquisitionPlugin), in a domain
            // of its own, so the simulator is loaded from that folder and not from where another
            // test loaded it.
            var device = ProgramDomain.Run<string>(Path.Combine(PluginManagerTests.ProgramFolder, "Readers"), null, null, folder =>
            {
                Directory.CreateDirectory(Path.Combine(folder, "MiniMax"));
                SmmDirectoryFinder.InitializeWithApplicationDataFolder(folder);
                AcquisitionDeviceProvider.PluginToBeUsed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "ImageAcquisitionSimulatorPlugIn");
                var acquisitionDevice = new AcquisitionDeviceProvider().GetAcquisitionDevice();
                return acquisitionDevice.GetType().FullName + " " + Path.GetDirectoryName(acquisitionDevice.GetType().Assembly.Location);
            }, _folder);

            Assert.Equal("GALRARIX.ImageAcquisitionDevice.ImageAcquisitionDevice " + Path.Combine(PluginManagerTests.ProgramFolder, "Readers", "Plugins", "ImageAcquisitionSimulatorPlugIn"), device);
        }

        [Fact]
        public void SiteImages_AreNamedAndPlacedPerWellSiteAndChannel()
        {
            var channels = new List<Channel> { new Channel(0, "DAPI", 460), new Channel(1, "FITC", 520) };
            var well = WellDataset.Create(Path.Combine(_folder, "data"), Path.Combine(_folder, "thumbs"), "A01", channels, 1, 0, 3, 2);

            var inFolder = ImageFileNameFormatterFactory.GetFileNameFormatter(well, 1, 2, 1, "images");
            Assert.Equal("A01_x2_y1_w1.tif", inFolder.ImageFileName);
            Assert.Equal(Path.Combine("images", "A01_x2_y1_w1.tif"), inFolder.RelativeImagePath);
            Assert.Equal(Path.Combine(well.DataDirectory, "images", "A01_x2_y1_w1.tif"), inFolder.ImagePath);

            var direct = ImageFileNameFormatterFactory.GetFileNameFormatter(well, 0, 0, 0, null);
            Assert.Equal("A01_x0_y0_w0.tif", direct.RelativeImagePath);
            Assert.Equal(Path.Combine(well.DataDirectory, "A01_x0_y0_w0.tif"), direct.ImagePath);

            // Sites are numbered row by row as stage steps.
            var location = well.GetSitePlaneLocation(2, 1, 1);
            Assert.Equal(5, location.StageStep);
            Assert.Equal(1, location.ChannelStep);
        }

        private class Suite : ParameterSuite
        {
            public Suite(string id) : base(id)
            {
            }

            public void Add(IParameterBase parameter)
            {
                AddParameter(parameter);
            }
        }

        [Fact]
        public void AnalysisSettings_AreReadFromTheSummaryStoredInTheConfiguration()
        {
            var configuration = new Suite("configuration");
            var inputParameters = new Suite("inputParameters");
            configuration.Add(inputParameters);
            var summary = ValueParameter<string>.Create(inputParameters, "SummaryInfoXmlId", string.Empty, string.Empty, string.Empty);
            summary.SetIsPersistent(true);
            AnalysisSettingsParser.SetSummaryDescriptionParameter(new NoAnalysis(), summary);

            var settings = AnalysisSettingsParser.ParseAnalysisSettings(MiniMaxAnalysisBase.XmlToString(configuration));

            // The resource texts here are their own key names.
            Assert.Equal("NoAnalysisName", settings.ValueAttribute.Value);
            var details = new List<ISettingsAttribute>(settings.SubAttributes());
            Assert.Equal(2, details.Count);
            Assert.Equal("ClassificationNotApplicable", details[0].ValueAttribute.Value);
            Assert.Equal("SegmentationWavelengthNotApplicable", details[1].ValueAttribute.Value);
        }
    }
}
