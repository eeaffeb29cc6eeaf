/*
 * Tests for the LMB reader plug-in that run without an instrument: settings conversion, the
 * offline reader built from its skin, the auto-exposure calculator, centred well sites, the
 * imaging controller, the read-area rule, and the time-out and wavelength calculators. Interfaces
 * are stood in for by Fake objects, which answer named members and record the calls made to them.
 * Private plug-in members are reached through reflection. CaptureRequest supplies a single-well
 * capture request for the well-site and controller code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Apex.Device;
using Apex.Device.Methods;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.LMBPlugIn.Converter;
using SoftMaxPro.LMBPlugIn.DeviceDetection;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The LMB reader plug-in: auto-exposure math, well sites, the read-area rule for extended
    /// selections and the time-out and wavelength calculators. Its reader models (and so the
    /// factory the reader loader calls) derive from the Paradigm model, whose WPF fields do not
    /// load under Mono; settings conversion runs over interface fakes and the offline reader comes
    /// from its skin, while detecting connected readers, reads and image acquisition need the
    /// instrument server, the imaging host or WPF.
    /// </summary>
    public class LmbPlugInTests
    {
        /// <summary>
        /// Runs one auto-exposure step over the given attempts. The 1 and 5000 passed here act as
        /// the exposure bounds in the limit test below.
        /// </summary>
        private static ExposureCalculationReturn NextExposure(int targetIntensity, params ExposureInfo[] attempts)
        {
            return new ExposureCalculator().CalculateNextExposure(new Collection<ExposureInfo>(attempts), targetIntensity, 1, 5000);
        }

        [Fact]
        public void ConvertingAProtocolOfAnotherReaderRunsOnMonoWithItsReadTypeAndReportsTheSteps()
        {
            var lmb = new Fake<ILMBSettings>();
            // Only ReadType is given an answer, so the conversion is checked for carrying that
            // value across.
            var maxline = new Fake<IMaxlineSettings>().Answer("get_ReadType", ReadType.Kinetic);

            var messages = lmb.Object.Convert(maxline.Object).ToList();

            // The converted settings select the MONO cartridge and are marked as loaded from disk,
            // whatever the source reader's other members return.
            Assert.Equal("MONO", lmb.Object.SelectedCartridge);
            Assert.Equal(ReadType.Kinetic, lmb.Object.ReadType);
            Assert.True(lmb.Object.IsLoadedFromDisk);
            Assert.NotEmpty(messages);
        }

        [Fact]
        public void OfflineReaderFromItsSkinSendsTheAbsorbanceWavelengthThroughItsBuiltInMono()
        {
            ApexAllUsersFolder.UseTemporaryWithSkins("LmbPlugInTests");
            var detector = LmbDetector.GenerateInstrumentDetector(new Fake<ICommServer>().Object);

            // An empty string with the P3 version gives the offline SpectraMax iX reader, cast to
            // FluoroLmb.
            var reader = (FluoroLmb)detector.GetReaderObject(string.Empty, (int)LmbVersion.P3);
            IDetectMethod method = reader.GetDetectMethod(MeasureTech.Absorbance);
            method.Parameters[0].Value = 450;

            Assert.Equal("SpectraMax iX", reader.Name);
            Assert.Equal("MONO", reader.LmbConfig.TopMono.Name);
            Assert.IsType<AbsMethodLmb>(method);
            // The filter parameters carry the 450 set on the absorbance method's first parameter.
            Assert.Equal("1 450", FluoroNG.GetFilterParams(method, reader));
        }

        [Fact]
        public void AutoExposureScalesTheFirstImageToTheTargetIntensity()
        {
            var result = NextExposure(1000, new ExposureInfo { Exposure = 100, RankIntensity = 400 });

            Assert.Equal(ExposureErrors.Valid, result.SuccessCode);
            // One attempt gives a proportional step: 100 · 1000 / 400 = 250.
            Assert.Equal(250, result.Exposure);
        }

        [Fact]
        public void AutoExposureInterpolatesBetweenTheLastTwoImages()
        {
            var result = NextExposure(1000,
                new ExposureInfo { Exposure = 100, RankIntensity = 400 },
                new ExposureInfo { Exposure = 200, RankIntensity = 800 });

            Assert.Equal(ExposureErrors.Valid, result.SuccessCode);
            // On the line through (100, 400) and (200, 800), an intensity of 1000 lies at exposure
            // 250.
            Assert.Equal(250, result.Exposure);
        }

        [Fact]
        public void AutoExposureStopsAtTheLimitsAndBacksOffFromSaturation()
        {
            // Reaching 1000 from 400 at exposure 5000 would need 12500, which is beyond the upper
            // bound.
            Assert.Equal(ExposureErrors.ExceedsExposureMax,
                NextExposure(1000, new ExposureInfo { Exposure = 5000, RankIntensity = 400 }).SuccessCode);
            // Reaching 1000 from 4000 at exposure 1 would need 0.25, which is below the lower
            // bound.
            Assert.Equal(ExposureErrors.ExceedsExposureMin,
                NextExposure(1000, new ExposureInfo { Exposure = 1, RankIntensity = 4000 }).SuccessCode);
            // A saturated image at exposure 500 is not scaled by its intensity. The next exposure
            // drops to 50.
            Assert.Equal(50, NextExposure(1000, new ExposureInfo { Exposure = 500, RankIntensity = 4000, Saturated = true }).Exposure);
        }

        [Fact]
        public void CentredWellSiteIsTheMiddleSiteOfTheFirstRequestedWell()
        {
            var request = new CaptureRequest(new RowColumn(2, 3));

            // The request covers nine sites, yet the centred generator yields a single site.
            var sites = CenteredWellSitesGenerator.Create(new[] { request }, Sites.NineSites).GetWellSites().ToList();

            var site = Assert.Single(sites);
            Assert.Equal(1, site.SiteX);
            Assert.Equal(1, site.SiteY);
            Assert.Equal(3, site.WellX);
            // RowColumn(2, 3) gives WellY 2 and WellX 3, so row maps to Y and column to X. Site
            // (1, 1) is the middle of a 3 x 3 grid.
            Assert.Equal(2, site.WellY);
            // No requests give no sites, not an exception.
            Assert.Empty(CenteredWellSitesGenerator.Create(new CaptureRequest[0], Sites.NineSites).GetWellSites());
        }

        [Fact]
        public void AcquiredImagesRequestReportsFailureWhenTheDeviceRejectsIt()
        {
            var device = new Fake<IImagingDevice>().Answer("GetAcquiredImages", false);
            var controller = SingleWellAcquiredImageController.GetSingleWellCenteredSiteImagingController(device.Object, new Fake<IExperimentInfo>().Object, Sites.NineSites);

            // The device answers false for GetAcquiredImages. The controller passes that failure
            // on, even though the request list is empty.
            Assert.False(controller.RequestImages(new IImageCaptureRequestParams[0], null));
            Assert.Contains(device.Calls, call => call.Key == "GetAcquiredImages");
        }

        [Fact]
        public void InitializingImagingStateKeepsTheCallersReadStatus()
        {
            // Initializing has no status of its own, so the status passed in comes back unchanged.
            Assert.Equal(SoftMaxPro.ParadigmPlugIn.ReadStatus.Started, ImagingState.Initializing.ToReadStatus(SoftMaxPro.ParadigmPlugIn.ReadStatus.Started));
        }

        [Fact]
        public void ReadAreaKeepsAnExtendedSelectionOnlyWhenItsWellsAreConnected()
        {
            // Each well touches the next one through a shared side: (0, 0)-(0, 1) and (0, 1)-(1,
            // 1).
            Assert.True(ReadAreaSettingsHelper.HasOnlyConnectedWells(ReadArea(new RowColumn(0, 0), new RowColumn(0, 1), new RowColumn(1, 1))));
            // Wells that touch only at a corner do not count as connected.
            Assert.False(ReadAreaSettingsHelper.HasOnlyConnectedWells(ReadArea(new RowColumn(0, 0), new RowColumn(1, 1))));
        }

        [Fact]
        public void AcquisitionTimeoutAddsEveryWellAndSiteToTheFixedTimes()
        {
            // 40 s start + 2 wells x 1 site x (1.4 s move + 100 ms exposure) + 193 s measured read.
            Assert.Equal(236000, TimeoutCalculator.GetWorstCaseTotalAcquisitionTimeMs(2, 1, 100));
        }

        [Fact]
        public void ExistingExperimentIsNamedAfterTheFolderAboveItsPlate()
        {
            var resultSet = Path.Combine("Documents", "Assay", "Exp1", "Plate1", "RESULTS");

            var experiment = new ExistingExperiment(new ProcessDatasetParams { ExperimentInfo = new ExperimentInfo { BaseDirectory = resultSet } });

            // The name comes from two folders above the result set: RESULTS sits in Plate1, which
            // sits in Exp1.
            Assert.Equal("Exp1", experiment.ExperimentName);
        }

        [Fact]
        public void NvramFileWithoutWhitespaceKeepsEveryItemOfTheProduct()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<NvramUpdate><Version>2</Version><Nvram><Product>SMM</Product>"
                + "<Item name=\"a\">1</Item><Item name=\"b\">2</Item><Item name=\"c\">3</Item></Nvram></NvramUpdate>");
            // The updater's constructor is not public, so it is built through reflection. Only the
            // file path is given, and the other two arguments are null.
            var updater = Activator.CreateInstance(typeof(PellalinNVRAMUpdater), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { null, file, null }, null);

            // GetNvramUpdateParams is private and is invoked with one null argument. It returns
            // the items grouped by product name, each item as a name and value pair.
            var items = (Dictionary<string, List<Tuple<string, string>>>)typeof(PellalinNVRAMUpdater)
                .GetMethod("GetNvramUpdateParams", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(updater, new object[1]);
            // The temporary file is deleted before the asserts, so a failed assert leaves no file
            // behind.
            File.Delete(file);

            // All three items stay, in file order, even though the file has no whitespace between
            // the elements.
            Assert.Equal(new[] { "a", "b", "c" }, items["SMM"].Select(item => item.Item1));
        }

        [Fact]
        public void WavelengthPairsMatchByEmissionWithinOneNanometre()
        {
            var pairs = new[] { new ExcitationEmissionWavelengthPair(485, 520, string.Empty) };

            // The excitations differ by 15 nm and the emissions by 1 nm, and the pairs still count
            // as equivalent.
            Assert.True(WavelengthCalculator.AreWavelengthPairSequencesEquivalent(pairs, new[] { new ExcitationEmissionWavelengthPair(470, 521, string.Empty) }));
            // An emission 10 nm away breaks the match.
            Assert.False(WavelengthCalculator.AreWavelengthPairSequencesEquivalent(pairs, new[] { new ExcitationEmissionWavelengthPair(485, 530, string.Empty) }));
            // Sequences of different lengths are never equivalent, even when every pair matches.
            Assert.False(WavelengthCalculator.AreWavelengthPairSequencesEquivalent(pairs, pairs.Concat(pairs)));
        }

        [Fact]
        public void ChannelSettingsWithoutAWavelengthPairCompareEqual()
        {
            // Two settings created with no wavelength pair compare as equal, so a missing pair
            // does not break Equals.
            Assert.True(MiniMaxImagingChannelAcquisitionSettings.Create().Equals(MiniMaxImagingChannelAcquisitionSettings.Create()));
        }

        /// <summary>
        /// Builds read-area settings whose selection is exactly the given wells, in order.
        /// </summary>
        private static ReadAreaSettings ReadArea(params RowColumnBase[] wells)
        {
            return new ReadAreaSettings { SelectedRowColumns = wells.ToList() };
        }

        /// <summary>
        /// A capture request for one well. Apart from the well and the nine-site pattern, every
        /// member returns an empty, zero or null value.
        /// </summary>
        private class CaptureRequest : IImageCaptureRequestParams, IGetWell
        {
            private readonly RowColumnBase _well;

            internal CaptureRequest(RowColumnBase well)
            {
                _well = well;
            }

            public RowColumnBase GetWell() => _well;
            /// <summary>
            /// The request is its own IGetWell, so Well.GetWell() returns the well passed to the
            /// constructor.
            /// </summary>
            public IGetWell Well => this;
            public Sites WellSites => Sites.NineSites;
            public string ChannelName => string.Empty;
            public int FineFocusUM => 0;
            public int ExposureMS => 0;
            public ExcitationEmissionSmmWavelengthPair ExcitationEmissionWavelengthPair => null;
        }
    }
}
