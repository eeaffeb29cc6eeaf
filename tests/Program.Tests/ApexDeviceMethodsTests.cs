/*
 * Builds Apex.Device detection and preparation methods in memory and checks three things: their
 * parameter ranges, the instrument command strings they produce, and the state of a method
 * controller once it finishes. The static constructor points the all-users folder at a temporary
 * one before any test here creates a layout. Each detection test that sends filters goes through
 * WithFilters, which applies an 8 by 12 end-point layout and then sets the first two parameters.
 * The command tests pin whole strings, so a change to parameter order or defaults shows as a
 * changed string rather than as a crash.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Device.Methods;
using Apex.Extensibility.Data;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Detection and preparation methods of Apex.Device (the Methods namespace): parameter rules
    /// and the command strings they build, with no instrument attached.
    /// </summary>
    public class ApexDeviceMethodsTests
    {
        /// <summary>
        /// Runs once, before the first test of this class touches a layout, and sets the static
        /// DirectoryLookup.VersionSubFolder through the helper.
        /// </summary>
        static ApexDeviceMethodsTests()
        {
            // Layouts read their well identifier types from Templates\Analysis.XML below the
            // all-users folder.
            ApexAllUsersFolder.UseTemporary("ApexDeviceMethodsTests");
        }

        /// <summary>
        /// An 8 by 12 layout measured at end point, the mode under which the FICONST strings below
        /// are expected.
        /// </summary>
        private static Layout EndPointLayout()
        {
            var layout = new Layout(8, 12);
            layout.MeasurementDirection = ProcModes.EndPoint;
            return layout;
        }

        /// <summary>
        /// Applies the layout, then writes filters[0] and filters[1] into the first two parameters,
        /// so fewer than two strings throws on the indexing. The FICONST strings show index 0 as
        /// the excitation value and index 1 as the emission value (485, then 535). Returning T
        /// keeps the concrete type, so a caller can set further parameters, as the FRET test does
        /// with Parameters[3].
        /// </summary>
        private static T WithFilters<T>(T method, params string[] filters) where T : DetectMethodBase
        {
            method.OnLayoutChanged(EndPointLayout());
            method.Parameters[0].Value = filters[0];
            method.Parameters[1].Value = filters[1];
            return method;
        }

        [Fact]
        public void SqlQueriesHoldOneCreateProcedurePerMethodTableQuery()
        {
            // QueryTable holds 12 rows, with APEX_Method_GetList and its CREATE PROCEDURE text
            // first and APEX_Method_RestoreFromTrash last, so adding or reordering a query moves
            // these indexes.
            DataTable table = new MethodSQLQuerys().GetQuerys().Tables["QueryTable"];

            Assert.Equal(12, table.Rows.Count);
            Assert.Equal("APEX_Method_GetList", table.Rows[0]["QueryName"]);
            Assert.StartsWith("CREATE PROCEDURE APEX_Method_GetList", (string)table.Rows[0]["QueryText"]);
            Assert.Equal("APEX_Method_RestoreFromTrash", table.Rows[11]["QueryName"]);
            // Row 9 only merges the method schema and names no procedure.
            Assert.Equal(DBNull.Value, table.Rows[9]["QueryName"]);
        }

        [Fact]
        public void PreparationMethodsOfferTheirParametersWithinTheirRanges()
        {
            // WaitTime allows up to 3600, while the SetTemp setter itself throws
            // ArgumentOutOfRangeException for 46 instead of storing it.
            var wait = new PreparationMethodBase(PreparationTypes.Wait, null);
            var temperature = new PreparationMethodBase(PreparationTypes.Temper, null);

            Assert.Equal("WaitTime", wait.Parameters[0].Name);
            Assert.Equal(3600, wait.Parameters[0].Max);
            Assert.Equal(new[] { "SetTemp", "Wait2Reach" }, temperature.Parameters.Select(p => p.Name));
            Assert.Throws<ArgumentOutOfRangeException>(() => temperature.Parameters[0].Value = 46);
        }

        [Fact]
        public void ShakeMethodAcceptsOnlyItsListedIntensities()
        {
            // Parameter 1 is the intensity; IsValueLegal probes a value outside the listed members
            // (Medium + 5) without going through the setter.
            var shake = new ShakeMethod(10, null);

            shake.Parameters[1].Value = ShakeIntensity.Low;
            Assert.Equal(ShakeIntensity.Low, shake.Parameters[1].Value);
            Assert.False(shake.Parameters[1].IsValueLegal(ShakeIntensity.Medium + 5));
        }

        [Fact]
        public void FluorescenceMethodRejectsModesFormatsAndTypesItDoesNotSupport()
        {
            // Each unsupported value makes its setter throw ArgumentException; Scan is accepted,
            // and in that mode CanShake reports false.
            var fi = new FITopMethodFluoro("FI", null);

            Assert.Throws<ArgumentException>(() => fi.ProcessMode = ProcModes.RunToRun);
            Assert.Throws<ArgumentException>(() => fi.PlateFormat = PlateFormats.P6);
            Assert.Throws<ArgumentException>(() => fi.MeasType = MeasureTypes.Lumi);
            fi.ProcessMode = ProcModes.Scan;
            Assert.False(fi.CanShake);
        }

        [Fact]
        public void FluorescenceTopMethodBuildsTheFiConstCommand()
        {
            // "485 SL 1" reaches the command as just 485. "2 485 535" is the count of wavelengths
            // followed by excitation and emission, and the GetCommands arguments 3, 2, 1, 1 follow
            // it in that order; the rest of the string is fixed for these defaults.
            var fi = WithFilters(new FITopMethodFluoro("FI", null), "485 SL 1", "535");

            Assert.Equal("FICONST T 0 2 485 535 3 2 1 1 0 0 0 400000 0 4 1 1 0 O INFO", fi.GetCommands(3, 2, 1, 1)[0]);
        }

        [Fact]
        public void PolarizationAndFretMethodsReadFromTheTop()
        {
            var fp = WithFilters(new FPMethodFluoro("FP", null), "485", "535");
            var fret = WithFilters(new FRETMethodFluoro("FRET", null), "485", "535");
            // The second FRET emission lives in Parameters[3], which turns the wavelength part
            // into "3 485 535 590" and adds a name per emission to NamesForValues, built as "Em"
            // plus the wavelength plus "nm".
            fret.Parameters[3].Value = "590";

            Assert.StartsWith("FICONST T 0 2 485 535 ", fp.GetCommands(1, 1, 1, 1)[0]);
            Assert.Equal(MeasureTech.FluorescencePolarization, fp.MeasTech);
            Assert.StartsWith("FICONST T 0 3 485 535 590 1 1 ", fret.GetCommands(1, 1, 1, 1)[0]);
            Assert.Equal(new[] { "Em535nm", "Em590nm" }, fret.NamesForValues);
        }

        [Fact]
        public void LmbBandwidthParametersAreAppendedAndTheirSumRoundedUpTo5Nm()
        {
            var list = new LmbParameterList();
            var fi = new FITopMethodFluoro("FI", null);

            // The two bandwidth parameters come after the first three entries, at indexes 3 and 4.
            // BandwithSumRoundedTo5Nm follows their current values when read, so setting the
            // emission bandwidth to 25 moves it from 25 to 35.
            MethodParameter[] pars = list.CreateParametersList(fi);

            Assert.Equal(new[] { "ExBandWidth", "EmBandWidth" }, pars.Skip(3).Select(p => p.Name));
            Assert.Equal(25, list.BandwithSumRoundedTo5Nm);
            pars[4].Value = 25;
            Assert.Equal(35, list.BandwithSumRoundedTo5Nm);
        }

        [Fact]
        public void WavelengthSelectorSendsOneValuePerWavelengthOfEachPair()
        {
            // Excitation and emission lists pair up by index: 485/535 and 530/590. Em1 is a string
            // parameter "535 SL 1" with no legal values, and only its leading wavelength is sent.
            var ex = new List<MethodParameter> { new MethodParameter("Ex1", "", 485, 200, 900, 1), new MethodParameter("Ex2", "", 530, 200, 900, 1) };
            var em = new List<MethodParameter> { new MethodParameter("Em1", "", "535 SL 1", new object[0]), new MethodParameter("Em2", "", 590, 200, 900, 1) };
            var fi = AdvancedWavelengthSelector.Generate(ex, em, null, FilterMeasureTech.Fluorescence, false);
            var fret = AdvancedWavelengthSelector.Generate(ex.Take(1).ToList(), em, null, FilterMeasureTech.TimeResolved, false);

            // The part starts with the number of values, two per pair, so one pair gives "2 485
            // 535" and two give "4 485 535 530 590". With a single excitation and true as the
            // second argument, 485 is reused for the second emission.
            Assert.Equal("2 485 535", fi.GetCommandPartForFilterValues(1));
            Assert.Equal("4 485 535 530 590", fi.GetCommandPartForFilterValues(2));
            Assert.Equal("4 485 535 485 590", fret.GetCommandPartForFilterValues(2, true));
        }

        [Fact]
        public void WavelengthSelectorUsesTheMonochromatorUnlessFiltersArePreferredAndInstalled()
        {
            var ex = new List<MethodParameter> { new MethodParameter("Ex", "", 485, 200, 900, 1) };
            var em = new List<MethodParameter> { new MethodParameter("Em", "", 535, 200, 900, 1) };
            // A two-position emission carrier with 535 and 620; marking its filters TimeResolved
            // lets the TRF selectors use them.
            var emFilters = new FilterCarrier("Em", 1, FilterType.Emission, 2, "535", "620");
            foreach (MeasFilter filter in emFilters.Filters)
                filter.ApplyTo = FilterMeasureTech.TimeResolved;
            // The selectors differ only in the extra true. With it, the selector switches its
            // emission to the installed filter; without it, it stays on the monochromator while
            // still listing Filter as supported.
            var mono = AdvancedWavelengthSelector.Generate(ex, em, null, FilterMeasureTech.TimeResolved, true);
            var filters = AdvancedWavelengthSelector.Generate(ex, em, null, FilterMeasureTech.TimeResolved, true, true);
            var changes = new List<WavelengthSource>();
            // Subscribed before SetFilterSource so that the one switch to Filter is recorded.
            filters.EmissionSourceChanged += (sender, source) => changes.Add(source);

            mono.SetFilterSource(null, emFilters);
            filters.SetFilterSource(null, emFilters);

            Assert.Equal(WavelengthSource.Mono, mono.SelectedEmissionSource);
            Assert.Equal(new List<WavelengthSource> { WavelengthSource.Mono, WavelengthSource.Filter }, mono.SupportedEmissionSources);
            Assert.Equal(new List<WavelengthSource> { WavelengthSource.Filter }, changes);
            // With filters selected, the position part reads "0 1" and the cartridge part "4 0".
            // The mono selector gives "1 0" or "7 0" depending on the flag. The TRF bandwidth part
            // of the filter selector is " 1 0", leading space included.
            Assert.Equal("0 1", filters.GetCommandPartForFilterPosition());
            Assert.Equal("4 0", filters.GetCommandPartForCartridgeSelection(true));
            Assert.Equal("1 0", mono.GetCommandPartForCartridgeSelection(true));
            Assert.Equal("7 0", mono.GetCommandPartForCartridgeSelection(false));
            Assert.Equal(" 1 0", CommandParameterBandwidthGimli.GetCommandPartForBandwidth(filters, MeasureTech.TimeResolvedFluorescence));
        }

        [Fact]
        public void LuminescenceSelectorHasNoExcitationAndSendsOnlyTheEmissionBandwidth()
        {
            var em = new List<MethodParameter> { new MethodParameter("Em", "", 0, 0, 900, 1) };
            // An empty excitation list leaves the source None, so the value part carries only the
            // emission: "1 0" for one pair with emission 0.
            var lumi = AdvancedWavelengthSelector.Generate(new List<MethodParameter>(), em, null, FilterMeasureTech.Luminescence, false);

            Assert.Empty(lumi.SupportedExcitationSources);
            Assert.Equal(WavelengthSource.None, lumi.SelectedExcitationSource);
            Assert.Equal("1 0", lumi.GetCommandPartForFilterValues(1));
            // The bandwidth part keeps its leading space, and true as the third argument turns "
            // 1" into " 0".
            Assert.Equal(" 1", CommandParameterBandwidthGimli.GetCommandPartForBandwidth(lumi, MeasureTech.Luminescence));
            Assert.Equal(" 0", CommandParameterBandwidthGimli.GetCommandPartForBandwidth(lumi, MeasureTech.Luminescence, true));
        }

        [Fact]
        public void SingleEmissionNanoTrfMethodOffersTheTimeResolvedFiltersOfItsCartridge()
        {
            var ex = new FilterCarrier("Ex", 1, FilterType.Excitation, 1, "340");
            var em = new FilterCarrier("Em", 1, FilterType.Emission, 1, "615");
            // Both filters must be marked TimeResolved; the NanoTRF method then takes 340 and 615
            // as its first two parameter values.
            ex.Filters[0].ApplyTo = em.Filters[0].ApplyTo = FilterMeasureTech.TimeResolved;
            var cartridge = new Cartridge(CartridgeType.NanoTRF, 1, CartridgeLevel.Top, 1, 0, ex, em);

            var single = new NanoTRFSinlgeMethodV2("TRF", null, new[] { cartridge }, string.Empty);

            Assert.Equal(MeasureTech.TimeResolvedFluorescence, single.MeasTech);
            Assert.Equal(new object[] { "340", "615" }, new[] { single.Parameters[0].Value, single.Parameters[1].Value });
        }

        [Fact]
        public void TrfFretMethodStartsAsASingleReadWithItsPulseDelayWorkedOutFromTheMaximumPulseTime()
        {
            var cartridge = new Cartridge(CartridgeType.NanoTRF, 1, CartridgeLevel.Top, 1, 0,
                new FilterCarrier("Ex", 1, FilterType.Excitation, 1, "340"), new FilterCarrier("Em", 1, FilterType.Emission, 1, "615"));

            // Same cartridge shape as above, but here the filters keep their default ApplyTo.
            var method = new TrfFretTunableMethodLmb("TRF FRET", null, new[] { cartridge }, string.Empty);

            Assert.True(method.IsSingle);
            // 7.94 ms maximum pulse time less 2 ms integration and 0.4 ms delay to measurement.
            Assert.Equal(5.54E-3, (double)method.PulseDelay, 7);
        }

        /// <summary>
        /// Exposes the protected OnFinished so a test can finish a controller with no instrument.
        /// The overrides return fixed values, with one event, only to make the abstract class
        /// constructible.
        /// </summary>
        private class FinishingController : MethodControllerBase
        {
            public void Finish()
            {
                OnFinished();
            }

            public override RawDataContainer Data => null;
            public override float SequenceAfterMethodTime => 0;
            public override float EstimTime => 0;
            public override float RealEstimTime => 0;
            public override int EventCount => 1;
            public override IMethod Method => null;
        }

        [Fact]
        public void FinishedControllerStaysCompletedForEveryPollAndWait()
        {
            var controller = new FinishingController();
            Assert.False(controller.IsCompleted);

            // After OnFinished, IsCompleted must stay true on repeated reads, and the wait handle
            // must already be signalled so that WaitOne(0) returns at once.
            controller.Finish();

            Assert.True(controller.IsCompleted);
            Assert.True(controller.IsCompleted);
            Assert.True(controller.AsyncWaitHandle.WaitOne(0));
        }

        [Fact]
        public void FinishedControllerReportsFinishedNotError()
        {
            var controller = new FinishingController();

            controller.Finish();

            // Finishing without an error must leave State at Finished and not at an error state.
            Assert.Equal(ControllerState.Finished, controller.State);
        }
    }
}
