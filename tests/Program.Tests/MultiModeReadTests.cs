/*
 * Tests the multi-mode read layer with hand-written settings and a minimal absorbance method:
 * instrument detection over a faked communication server, building an offline reader from
 * installed skins, choosing a protocol per read type and technique, well-scan geometry and
 * parameter range checks. Settings exposes its answers as public fields so each test overrides
 * only what it needs. TestAbsMethod gives the protocol code parameters to write into.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Apex.Device;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;
using SoftMaxPro.MultiModeRead;
using SoftMaxPro.MultiModeRead.Protocols;
using SoftMaxPro.MultiModeSettings;
using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;
using SoftMaxPro.ReaderInterface;
using Xunit;

namespace Program.Tests
{
    public class MultiModeReadTests
    {
        /// <summary>
        /// Implements all three settings interfaces the factory and well-scan code read; defaults
        /// are an endpoint absorbance read at 450 with the Fill pattern.
        /// </summary>
        private class Settings : ICartridgeMeasureTechSettingsSource, IReadTypeBasedInternalSettings, IWellScanInternalSettings
        {
            public ReadType ReadType = ReadType.Endpoint;
            public MeasureTech Tech = MeasureTech.Absorbance;
            public double[] Wavelengths = { 450 };
            public string Pattern = "Fill";
            public ReadType GetReadType() => ReadType;
            public MeasureTech GetMeasureTech() => Tech;
            public bool IsPmtOpticsInError() => false;
            public IEnumerable<double> EmissionWavelengths() => Wavelengths;
            public bool IsSpeedReadEnabled() => false;
            public bool IsPathCheckSelected() => false;
            public bool IsReadOrderWell() => false;
            /// <summary>
            /// The spectral sample count follows the wavelength array, so setting Wavelengths keeps
            /// the two consistent.
            /// </summary>
            public int GetNumberOfSpectralSamples() => Wavelengths.Length;
            public int GetNumberOfTimeSamples() => 1;
            public double TimeIntervalInSeconds() => 0;
            public double PointSpacing => 1;
            public string GetWellScanPattern() => Pattern;
            public int WellScanDensity() => 3;
        }

        private class TestAbsMethod : DetectMethodBase
        {
            /// <summary>
            /// The detection area is 28 by 28; the wavelength parameter starts at 400 within 200 to
            /// 1000, so a later 450 shows Setup wrote it.
            /// </summary>
            public TestAbsMethod() : base(null, "ABS", MeasureTypes.Absorbance, new Kinetic(1, -1, 16d, 65535d), null, null)
            {
                _detectArea = new DetectionAreaFluoro(28, 28, this);
                _allmodes = ProcModes.All;
                _params = new[]
                {
                    new MethodParameter("MethodExcitationWL", "Wavelength", 400, 200, 1000, 1),
                    new MethodParameter("FlyMode", "Fly mode", true, new object[] { true, false }),
                };
            }
            // No plate layout is needed to set up the parameters.
            public override void OnLayoutChanged(ILayout lyt) { }
            /// <summary>
            /// Returns no commands and zero times, as these tests never run a measurement.
            /// </summary>
            public override string[] GetCommands(int x, int y, int ordTempl, int ordKin) => new string[0];
            public override MeasureTech MeasTech => MeasureTech.Absorbance;
            public override float InitTime => 0;
            public override float WellTime => 0;
            public override float RowTime => 0;
            public override float ColTime => 0;
            public override Apex.Device.Filters.FilterMeasureTech FilterTech => Apex.Device.Filters.FilterMeasureTech.Absorbance;
        }

        /// <summary>
        /// Lacks the read-type interface that the factory requires.
        /// </summary>
        private class NotReadTypeSettings : ICartridgeMeasureTechSettingsSource
        {
            public ReadType GetReadType() => ReadType.Endpoint;
            public MeasureTech GetMeasureTech() => MeasureTech.Absorbance;
            public bool IsPmtOpticsInError() => false;
        }

        [Fact]
        public void Detector_WithNoConnectedDevices_FindsNoPorts()
        {
            // The fake answers the Devices getter with an empty array.
            var server = new Fake<ICommServer>().Answer("get_Devices", new ICommDevice[0]);
            var detector = ParadigmDetector.GenerateInstrumentDetector(server.Object);

            Assert.Empty(detector.GetInstrumentPorts());
            // Creating the detector and listing ports refreshes the server exactly once.
            Assert.Equal(1, server.Calls.Count(call => call.Key == "Refresh"));
            Assert.Equal("SpectraMax Paradigm", detector.GetModelName());
            Assert.Throws<ArgumentNullException>(() => ParadigmDetector.GenerateInstrumentDetector(null));
        }

        [Fact]
        public void OfflineReader_IsMadeFromTheParadigmSkin_AndSendsItsAbsorbanceWavelength()
        {
            // Points the all-users folder at a temporary copy with skins, which the offline reader
            // is built from.
            ApexAllUsersFolder.UseTemporaryWithSkins("MultiModeReadTests");
            var server = new Fake<ICommServer>().Answer("get_Devices", new ICommDevice[0]);

            FluoroNG reader = ParadigmDetector.GenerateInstrumentDetector(server.Object).GetObjectOnPort(MultiModeResources.Offline, 0);
            IDetectMethod method = reader.GetDetectMethod(MeasureTech.Absorbance);
            // Sets the first parameter to 450 before asking for the filter parameters.
            method.Parameters[0].Value = 450;

            Assert.Equal("SpectraMax Paradigm", reader.Name);
            Assert.Equal(InstrumentFamily.Paradigm, reader.Config.InstrumentIdentity.Family);
            Assert.IsType<AbsMethodV2>(method);
            // The filter parameters end with the wavelength just set.
            Assert.Equal("1 450", FluoroNG.GetFilterParams(method, reader));
        }

        [Fact]
        public void AbsorbanceEndpoint_SetsExcitationWavelength()
        {
            var method = new TestAbsMethod();
            var protocolSettings = new ProtocolSettings();

            // Endpoint absorbance settings select the multi-wavelength fly-mode protocol.
            var protocol = MeasureTechProtocolFactory.GetProtocol(method, new Settings { Wavelengths = new double[] { 450 } }, protocolSettings, null, null);
            protocol.Setup();

            Assert.IsType<MultiWavelengthwithFlyModeProtocol>(protocol);
            // Setup wrote 450 from the settings over the method's starting 400.
            Assert.Equal(450.0, Convert.ToDouble(method.Parameters.First(p => p.Name == "MethodExcitationWL").Value));
        }

        [Fact]
        public void Factory_RejectsSettingsWithoutReadTypePart_AndSkipsUnhandledReads()
        {
            var method = new TestAbsMethod();
            // Settings without the read-type interface throw instead of falling back to a default.
            Assert.Throws<InvalidParameterException>(() => MeasureTechProtocolFactory.GetProtocol(method, new NotReadTypeSettings(), new ProtocolSettings(), null, null));
            // An unhandled technique returns null instead of throwing.
            Assert.Null(MeasureTechProtocolFactory.GetProtocol(method, new Settings { Tech = MeasureTech.Luminescence }, new ProtocolSettings(), null, null));
        }

        [Fact]
        public void WellScan_HorizontalPatternReadsOneRowOfPoints()
        {
            var method = new TestAbsMethod();

            method.ApplyWellScanParameters(new Settings { Pattern = "Horizontal Line" });

            // Horizontal Line at density 3 gives 3 points across and 1 row.
            Assert.Equal(3, Convert.ToInt32(method.DetectionArea.X.Value));
            Assert.Equal(1, Convert.ToInt32(method.DetectionArea.Y.Value));
        }

        [Fact]
        public void CheckMinMax_RejectsValuesOutsideTheParameterRange()
        {
            var para = new MethodParameter("WL", "Wavelength", 500, 200, 900, 1);

            para.VerifyAndAssign(600);
            Assert.Equal(600.0, Convert.ToDouble(para.Value));
            // 100 is under the minimum 200 and 1000 over the maximum 900; each throws a plain
            // Exception whose message names the side.
            Assert.Contains("lower than minimum", Assert.Throws<Exception>(() => ProtocolUtility.CheckMinMax(100, para)).Message);
            Assert.Contains("higher than maximum", Assert.Throws<Exception>(() => ProtocolUtility.CheckMinMax(1000, para)).Message);
        }
    }
}
