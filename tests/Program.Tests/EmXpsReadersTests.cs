using System;
using System.Linq;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The Em/Xps/M2/M2e reader family: its simulated ports with their kinetic data generators,
    /// driven command by command as the models drive them, and the settings with their kinetic
    /// interval models. The models and the plug-in factory that lists them need WPF at run time,
    /// so they are not loaded here.
    /// </summary>
    [Collection("PlateLibraryTests")]
    public class EmXpsReadersTests : BuiltInPlatesTestBase
    {
        [Fact]
        public void M2KineticReadRisesTowardFourInAbsorbanceAndFourHundredOtherwise()
        {
            // A * (1 - e^(-b t)) with b = 0.104 in the first well and 0.052 in the next column
            var absorbance = SerialReplies.KineticRead(new SimulatedM2ComPort(), "ABSPLA");
            Assert.Equal(new[] { 0, Math.Round(4 * (1 - Math.Exp(-0.104)), 5), Math.Round(4 * (1 - Math.Exp(-0.208)), 5) }, absorbance.Select(point => point.ParsedData[0][0][0].Value));
            Assert.Equal(Math.Round(4 * (1 - Math.Exp(-0.104)), 5), absorbance[2].ParsedData[0][0][1].Value);

            // fluorescence on the Gemini ports, which take the M2's generators
            var fluorescence = SerialReplies.KineticRead(new SimulatedGeminiEmComPort(), "FLU");
            Assert.Equal(Math.Round(400 * (1 - Math.Exp(-0.208)), 5), fluorescence[2].ParsedData[0][0][0].Value);
        }

        [Fact]
        public void EachModelsSimulatorNamesItsModel()
        {
            var ports = new SimulatedMaxlineComPort[] { new SimulatedM2ComPort(), new SimulatedM2eComPort(), new SimulatedGeminiEmComPort(), new SimulatedGeminiXpsComPort() };

            Assert.Equal(new[] { "SPECTRAmax M2", "SPECTRAmax M2e", "GEMINI EM", "GEMINI XPS" }, ports.Select(port => port.ReaderModel));
            Assert.Equal(GeminiEmModel.GetModelName(), ports[2].ReaderModel);
            Assert.Equal(GeminiXpsModel.GetModelName(), ports[3].ReaderModel);
        }

        [Fact]
        public void GeminiSettingsOfferFluorescenceLuminescenceAndTimeResolved()
        {
            var em = new GeminiEmSettings();
            var xps = new GeminiXpsSettings();

            var modes = new[] { ReadMode.Fluorescence, ReadMode.Luminescence, ReadMode.TimeResolved };
            Assert.Equal(modes, em.GetSupportedReadModes().ToArray());
            Assert.Equal(ReadMode.Fluorescence, em.ReadMode);
            Assert.Equal(12, em.GetSupportedReadModeAndTypeCombinations().Count);
            Assert.Equal(SettingsType.Plate, em.SettingsType);

            // the XPS has no EM cut-off clip: its filter table is the default one, without 325
            Assert.Equal(EmissionCutoff.CutoffFilterType.GeminiEMFilter, em.WavelengthSettings.CutoffFilterType);
            Assert.Equal(EmissionCutoff.CutoffFilterType.GeminiFilter, xps.WavelengthSettings.CutoffFilterType);
            Assert.Equal(EmissionCutoff.CutoffFilterType.GeminiFilter, new GeminiXpsSettings(xps).WavelengthSettings.CutoffFilterType);
        }

        [Fact]
        public void XpsReadsFromTheTopOnlyWhereEmAlsoReadsFromTheBottom()
        {
            var em = new GeminiEmSettings { ReadMode = ReadMode.Luminescence };
            var xps = new GeminiXpsSettings { ReadMode = ReadMode.Luminescence };

            Assert.True(em.SensitivitySettings.IsReadFromBottomSupported);
            Assert.False(xps.SensitivitySettings.IsReadFromBottomSupported);
            Assert.False(xps.SensitivitySettings.IsClearBottomPlate);
        }

        [Fact]
        public void M2SettingsUseTheM2KineticIntervalModels()
        {
            var plate = new SpectraMaxM2Settings { ReadType = ReadType.Kinetic };
            plate.UpdateKineticIntervalSettings();
            var cuvette = new SpectraMaxM2CuvetteSettings { ReadType = ReadType.Kinetic };
            cuvette.UpdateKineticIntervalSettings();

            var plateKinetic = (MaxlineKineticSettings)plate.TimeBasedSettings;
            Assert.IsType<SpectraMaxM2KineticPlateIntervalSettings>(plateKinetic.PlateMinimumInterval);
            Assert.IsType<SpectraMaxM2KineticCuvetteIntervalSettings>(((MaxlineKineticSettings)cuvette.TimeBasedSettings).CuvetteMinimumInterval);
            Assert.Equal(new[] { ReadMode.Absorbance, ReadMode.Fluorescence }, cuvette.GetSupportedReadModes().ToArray());
            Assert.Equal(SettingsType.Cuvette, cuvette.SettingsType);
            // a 96-well read with the M2's ten flashes a point, grating and filter move times
            Assert.Equal(28, plateKinetic.GetMinimumInterval());
        }
    }
}
