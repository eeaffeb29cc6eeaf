using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AcquisitionPlanLib;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Apex.Extensibility.Interfaces;
using GALRARIX.PluginsFrameworkManager;
using LmbAcquisitionPlanManager;
using LmbAcquisitionPlanManager.Settings;
using LmbAcquisitionPlanManager.SettingsViewModel;
using SoftMaxPro.LMBPlugIn.AcquisitionPlan;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReaderInterface;
using Xunit;

namespace Program.Tests
{
    // The LMB acquisition-plan manager (part 110): the read-order and read-mode lookups of its step
    // utility, the plans it validates against and the step settings behind the step summaries. The steps themselves carry
    // BitmapImage icons, WPF settings panes and cartridges (ReadObject holds WPF images), and the
    // manager builds steps as it is made, so they do not load under Mono.
    public class AcquisitionPlanManagerTests
    {
        [Theory]
        [InlineData(ProcModes.Plate, ProcModes.Plate)]
        [InlineData(ProcModes.Well, ProcModes.Well)]
        [InlineData(ProcModes.Postspin, ProcModes.Postspin)]
        [InlineData(ProcModes.Row, ProcModes.Prespin)]
        public void ReadOrder_IsReportedAsOneOfTheFourWellModes(ProcModes readOrder, ProcModes expected)
        {
            var moreSettings = new ParadigmMoreSettings { ReadOrder = readOrder };
            var settings = new Fake<IParadigmSettings>().Answer("get_MoreSettings", moreSettings).Object;

            // The text is parsed back into the settings by the plan manager.
            Assert.Equal(expected, (ProcModes)Enum.Parse(typeof(ProcModes), StepUtility.GetReadOrder(settings)));
        }

        [Fact]
        public void ReadOrder_WithoutParadigmMoreSettingsIsPerPlate()
        {
            var settings = new Fake<IParadigmSettings>().Object;

            Assert.Equal(ProcModes.Plate, (ProcModes)Enum.Parse(typeof(ProcModes), StepUtility.GetReadOrder(settings)));
        }

        [Fact]
        public void ReadModeAbbreviations_MapToReadModesAndMeasureTechs()
        {
            Assert.Equal(ReadMode.Fluorescence, StepUtility.GetReadModeFromAbbreviation("FL"));
            Assert.Equal(ReadMode.TimeResolved, StepUtility.GetReadModeFromAbbreviation("TRF"));
            // An unknown abbreviation falls back to absorbance.
            Assert.Equal(ReadMode.Absorbance, StepUtility.GetReadModeFromAbbreviation("XYZ"));

            Assert.Equal(new List<MeasureTech> { MeasureTech.Luminescence, MeasureTech.LumEL, MeasureTech.LumPL }, StepUtility.GetMeasureTechsFromAbbreviation("LUM"));
        }

        // The plans the editors validate against, found as each manager finds them beside its
        // assembly in the program's Readers folder.
        [Theory]
        [InlineData("SoftMaxPro.LmbAcquisitionPlanManager", "LmbAcquisitionPlanManager.LmbAcquisitionPlanManager", "LmbAcquisitionPlanDataSet.xml", true)]
        [InlineData("SoftMaxPro.GimliAcquisitionPlanManager", "GimliAcquisitionPlanManager.GimliAcquisitionPlanManager", "GimliAcquisitionPlanDataSet.xml", false)]
        public void ShippedPlans_AcceptTheStepsFactoryOrder(string assemblyName, string managerType, string fileName, bool twoInjectors)
        {
            var readers = Path.Combine(PluginManagerTests.ProgramFolder, "Readers");
            var manager = Assembly.LoadFile(Path.Combine(readers, assemblyName + ".dll")).GetType(managerType);
            var locator = typeof(LmbAcquisitionPlanManager.LmbAcquisitionPlanManager).GetNestedType("DataSetLocator", BindingFlags.NonPublic);
            var parser = (IPlanParser)locator.GetMethod("GetDataSetParser", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { manager, fileName });

            Assert.True(parser.IsPlanValid(new List<string> { "Optimization", "Shake", "StartWell", "Baseline", "Inject", "Shake", "Delay", "FL", "EndWell" }));
            Assert.True(parser.IsPlanValid(new List<string> { "StartWell", "SmartInject", "ABS", "EndWell" }));
            Assert.Equal(twoInjectors, parser.IsPlanValid(new List<string> { "Inject", "LUM", "Inject", "LUM" }));
            // A well loop is started and ended together.
            Assert.False(parser.IsPlanValid(new List<string> { "StartWell", "FL" }));

            // An injection dropped before a read is offered, in the category the manager's injector
            // check reads; after the read only where a second injector follows.
            var inject = Assert.Single(parser.GetMatchingElementsAt(new[] { "Inject", "FL" }, 0, null));
            Assert.Equal("Preparation", inject.Category);
            Assert.Equal(twoInjectors, parser.GetMatchingElementsAt(new[] { "FL", "Inject" }, 1, null).Any());
        }

        [Fact]
        public void StepSettings_SummariseTheInjectorValuesTheyWrap()
        {
            var fluidic = new Fake<IFluidicSettings>();
            var delay = new DelaySettings(fluidic.Object) { Duration = 2.5 };
            var baseline = new BaselineSettings(fluidic.Object) { NumberOfReads = 3 };
            var integration = new IntegrationTimeSettings(fluidic.Object) { IntegrationTime = 12.6 };

            // The settings write through to the injector's fluidic settings.
            Assert.Equal(2.5, fluidic.Object.DelayTime);
            Assert.Equal("2.5 secs", delay.GetShortSummary());
            Assert.Equal("3", baseline.GetShortSummary());
            Assert.Equal("13", integration.GetShortSummary());

            var temperature = new TemperaturSettings();
            Assert.Equal("37 \u00b0C" + Environment.NewLine + "Wait: No", temperature.ShortSummary());
        }

        [Fact]
        public void DelayText_ThatDoesNotParseKeepsTheDelay()
        {
            var viewModel = new DelaySettingsViewModel(new DelaySettings(new Fake<IFluidicSettings>().Object), null);
            viewModel.DelayTimeString = (1.5).ToString(System.Globalization.CultureInfo.CurrentCulture);
            viewModel.DelayTimeString = "abc";

            Assert.Equal(1.5, viewModel.DelayTime);
        }
    }

    // The LMB reader plug-in (075) finds its plan editor by name pattern and category, as
    // AcquisitionPlanSettingsWrapperFactory does. The LMB editor (110) holds XAML controls, so its
    // types cannot be listed under Mono; the Gimli editor (083) is found here. Its provider returns
    // WPF windows and controls, so it is not made here.
    [Collection("PluginManagerFactory")]
    public class AcquisitionPlanEditorPluginTests
    {
        [Fact]
        public void GimliEditorProviderIsFoundUnderItsCategory()
        {
            PluginManagerFactory.ClearCache();
            var manager = PluginManagerFactory.OfType<IReaderSettingsEditorProvider>();
            manager.LoadPlugins(AppDomain.CurrentDomain.BaseDirectory, "SoftMaxPro.GimliAcquisitionPlanManager", false);

            var factory = Assert.Single(manager.GetPlugins("AcquisitionPlanEditor", "AcquisitionPlanEditor.GimliReaderSettings"));
            Assert.Equal("AcquisitionPlanEditor", factory.Metadata);
            PluginManagerFactory.ClearCache();
        }
    }
}
