/*
 * Exercises the Apex device layer without an instrument. It covers module firmware updates over a
 * scripted link, PMT gain and shake commands, instrument command replies, firmware version
 * parsing, cartridge definitions, and the merging, saving and loading of filter slides.
 * FakeDirectCommunication records each command in order and answers from a delegate, so the update
 * tests can assert the exact command sequence. WriteModuleUpdateFolder and Module build the update
 * file the updater reads, while CartridgeDefinition, StandardSlides and FluoroSkin build typed
 * data sets in memory. The last test points the static filters folder at a temporary one, and it
 * stays set for later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Apex.Device;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Device.Modules;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Apex.Remoting;
using Nordanix.ResourceReader;
using Xunit;

namespace Program.Tests
{
    public class ApexDeviceTests
    {
        /// <summary>
        /// Instrument link that records each command and answers from a script.
        /// </summary>
        private class FakeDirectCommunication : IDirectCommunication
        {
            /// <summary>
            /// The script that maps each sent command to the reply returned for it.
            /// </summary>
            private readonly Func<string, string> mReply;
            /// <summary>
            /// Every command in the order sent; the tests compare it whole or filtered.
            /// </summary>
            public readonly List<string> Sent = new List<string>();

            public FakeDirectCommunication(Func<string, string> reply)
            {
                mReply = reply;
            }

            public string SendSimpleCmd(string cmd, int estTime, int timeOut)
            {
                // The command is recorded before the script runs, so it is listed even if the
                // script throws.
                Sent.Add(cmd);
                return mReply(cmd);
            }

            /// <summary>
            /// Always reports a live link.
            /// </summary>
            public bool Connected => true;
        }

        [Theory]
        [InlineData("V1.1 b9", 1)]       // older version
        [InlineData("V1.2 b3", 0)]       // same version
        [InlineData("E12 busy", 0)]      // error reply
        [InlineData("E50", 1)]           // no firmware yet counts as version 0
        [InlineData("garbage", 1)]       // no version reply counts as version 0
        [InlineData("V1.1 b9 01.02.2020 B", 0)] // other hardware revision
        public void ModuleUpdaterReadsTheVersionReply(string reply, int expected)
        {
            string file = WriteModuleUpdateFolder(Module(0, "motor.bin"), "");
            var comm = new FakeDirectCommunication(cmd => reply);

            // The query names unit type 1 and module type 0 from the file, giving "UPDATE ? 1 0".
            // The module's firmware, V1.2 b3, is compared with the reply, and a result of 1 means
            // an update is needed.
            Assert.Equal(expected, DeviceModulesUpdater.Generate(comm, null).UpdateNeeded(7, file));
            Assert.Equal(new[] { "UPDATE ? 1 0" }, comm.Sent);
        }

        [Fact]
        public void ModuleUpdaterSkipsOtherDeviceTypes()
        {
            string file = WriteModuleUpdateFolder(Module(0, "motor.bin"), "");
            var comm = new FakeDirectCommunication(cmd => "V0.1 b1");

            // The file describes only device 7, so device 8 needs nothing and no query is sent.
            Assert.Equal(0, DeviceModulesUpdater.Generate(comm, null).UpdateNeeded(8, file));
            Assert.Empty(comm.Sent);
        }

        /// <summary>
        /// An update file for device 7, unit 1, holding the given module rows, with motor.bin beside it.
        /// </summary>
        private static string WriteModuleUpdateFolder(string modules, string motorBin)
        {
            // A new folder per call, so each test reads its own update.xml.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // The module rows name motor.bin, which the tests expect next to update.xml; its
            // content is what the download sends.
            File.WriteAllText(Path.Combine(folder, "motor.bin"), motorBin);
            var ds = new DSModuleUpdate();
            // Reading the XML into the typed data set and writing it back out gives a file in the
            // data set's own format.
            ds.ReadXml(new StringReader(
                "<DSModuleUpdate><Device><Type>7</Type><UpdateUnit><Type>1</Type><Name>Actuator</Name>" + modules +
                "</UpdateUnit></Device></DSModuleUpdate>"));
            string file = Path.Combine(folder, "update.xml");
            ds.WriteXml(file);
            return file;
        }

        private static string Module(int type, string fileName)
        {
            // A null file name leaves out both the FileName and CheckSum elements, which gives a
            // module with nothing to download.
            return "<UpdateModule><Type>" + type + "</Type><Name>Motor</Name><FwVersion>V1.2 b3</FwVersion><HwVersion>A</HwVersion>" +
                (fileName == null ? "" : "<FileName>" + fileName + "</FileName><CheckSum>00</CheckSum>") + "</UpdateModule>";
        }

        [Fact]
        public void ModuleUpdateEndsTheDownloadOfAFileThatEndsWithBlankLines()
        {
            string file = WriteModuleUpdateFolder(Module(0, "motor.bin"), "S1 0102\r\n\r\n");
            // Version queries get an older version, so the module needs updating; every other
            // command gets an empty reply.
            var comm = new FakeDirectCommunication(cmd => cmd.StartsWith("UPDATE ?") ? "V1.1 b9" : "");

            DeviceModulesUpdater.Generate(comm, null).UpdateAllModules(7, file);

            // Two version queries come first, then "UPDATE 1 0" opens the download and the one
            // data line follows. The two blank lines are not sent, and "\rend" still closes the
            // download.
            Assert.Equal(new[] { "UPDATE ? 1 0", "UPDATE ? 1 0", "UPDATE 1 0", "S1 0102", "\rend" }, comm.Sent);
        }

        [Fact]
        public void ModuleUpdateSkipsAModuleWithoutAFileAndUpdatesTheNextOne()
        {
            string file = WriteModuleUpdateFolder(Module(0, null) + Module(1, "motor.bin"), "S1 0102\r\n");
            var comm = new FakeDirectCommunication(cmd => cmd.StartsWith("UPDATE ?") ? "V1.1 b9" : "");

            DeviceModulesUpdater.Generate(comm, null).UpdateAllModules(7, file);

            // Version queries are filtered out. Module 0 has no file, so only "UPDATE 1 1" opens a
            // download, for module 1.
            Assert.Equal(new[] { "UPDATE 1 1", "S1 0102", "\rend" }, comm.Sent.FindAll(cmd => !cmd.StartsWith("UPDATE ?")));
        }

        [Fact]
        public void PmtGainBuildsTheGainCommandForEachGainType()
        {
            // The parameter's 120 is what the initial gain type sends.
            var gain = new PmtGain(new MethodParameter("Gain", "", 120, 0, 255, 1), "1", "2");

            Assert.Equal("SPMT 120", gain.GetCommand());
            gain.GainType = PmtGainType.UltraFlash;
            // Each gain type has its own command: UltraFlash sends a fixed "SPMT 3", Auto sends
            // "AUTOPMT", and Medium with attenuation selected sends "SPMT 1 1".
            Assert.Equal("SPMT 3", gain.GetCommand());
            gain.GainType = PmtGainType.Auto;
            Assert.Equal("AUTOPMT", gain.GetCommand());
            gain.GainType = PmtGainType.Medium;
            gain.Attenuation.IsSelected = true;
            Assert.Equal("SPMT 1 1", gain.GetCommand());
        }

        private static InstrumentSkin FluoroSkin()
        {
            var ds = new DSInstrumentSkin();
            // One skin row for the Fluoro family, naming Apex.Device and Apex.Device.Fluoro; the
            // reader test builds its reader from it.
            var row = ds.InstrumentSkin.AddInstrumentSkinRow("Fluoro X", "Lab", (int)InstrumentFamily.Fluoro, 1, 31u, "",
                "Apex.Device", "Apex.Device.Fluoro", 38400, true, 1, "FX", 0, 1);
            return new InstrumentSkin(row);
        }

        [Fact]
        public void ReaderCreatedFromItsSkinBuildsShakeCommandsAndDetectMethods()
        {
            Fluoro reader = Fluoro.CreateReaderObjectWithAllSliders(FluoroSkin());

            // Linear, medium intensity on the default 384-well table.
            Assert.Equal("SHAKE O 2 3 40 0", reader.Shaker.GetInstrumentCommand());
            reader.Shaker.Type = ShakeTypes.Orbital;
            reader.Shaker.Intensity = ShakeIntensity.High;
            reader.Shaker.Duration = 30;
            // Type and intensity change the leading fields, and the duration of 30 replaces the
            // trailing 0.
            Assert.Equal("SHAKE X 0 3 25 30", reader.Shaker.GetInstrumentCommand());
            Assert.IsType<Apex.Device.Methods.ABSMethodFluoro>(reader.GetDetectMethod(MeasureTech.Absorbance));
            // The reader has no detect method for AlphaScreen, so asking for one throws.
            Assert.Throws<ArgumentException>(() => reader.GetDetectMethod(MeasureTech.AlphaScreen));
        }

        [Fact]
        public void InstrCmdCollectsRepliesUntilTheExpectedCount()
        {
            // The second argument is the reply count IsDone waits for: one reply is not enough,
            // two are.
            var cmd = new InstrCmd("STAT", 2, 5);

            cmd.AddResponse("first");
            Assert.False(cmd.IsDone());
            cmd.AddResponse("second");

            Assert.True(cmd.IsDone());
            Assert.Null(cmd.Error);
        }

        [Fact]
        public void InstrCmdRecordsAReplyThatIsOnlyALineEnding()
        {
            var cmd = new InstrCmd("STAT", 1, 5);

            // A bare line ending still counts as the one expected reply and sets no error.
            cmd.AddResponse("\r\n");

            Assert.True(cmd.IsDone());
            Assert.Null(cmd.Error);
        }

        [Fact]
        public void ComparableFirmwareVersionIsReadAfterTheProductName()
        {
            var config = new FluoroConfig(new InstrumentIdentity(InstrumentFamily.Fluoro, InstrumentVersion.V1), 8, 6);

            // Lines are separated by \r, and the firmware line "GIMLI V1.2.9 ..." follows the
            // device type line.
            config.Init("Status\rDevice type: Fluoro\rGIMLI V1.2.9 12.7.2005 15:12\r7\r1234\rExcitation: 1\rEmission: 1\r" +
                "Barcode: not installed\rTemperature: not installed\rFeatures: 0\rPlate control: TRUE\rPIC + 1.0");

            // Only major and minor are kept, so "V1.2.9" gives 1.2.
            Assert.Equal(1.2, config.GetComparableFWVersion());
        }

        [Fact]
        public void FluoroCommandParametersFollowOrientationAndMode()
        {
            Assert.Equal("O e", Fluoro.GetCommandParameter(ResultTypes.StDev));
            Assert.Equal("T", Fluoro.GetCommandParameter(ResultTypes.Time));
            Assert.Equal("O", Fluoro.GetCommandParameter(ResultTypes.OD));
            // Only kinetic reads over left-turned plates swap X and Y.
            Assert.Equal("3 5", Fluoro.GetCommandParameter(3, 5, PlateOrientation.PortraitLeft, ProcModes.Row));
            Assert.Equal("5 3", Fluoro.GetCommandParameter(3, 5, PlateOrientation.PortraitLeft, ProcModes.Kinetic));
            Assert.Equal("3 5", Fluoro.GetCommandParameter(3, 5, PlateOrientation.Portrait, ProcModes.Kinetic));
        }

        private static DSCartridge CartridgeDefinition(bool withCompatibility)
        {
            // One cartridge with a single PMT and a KineticCycleMaximum parameter with Max 500. It
            // has two filters at position 1, of type 1 (485 nm) and type 2 (535 nm), and a Green
            // filter set. The CompatibleWith element is added only when asked for.
            var ds = new DSCartridge();
            ds.ReadXml(new StringReader(
                "<DSCartridge><Cartridge><Type>1</Type><Version>2</Version><Name>FI 485</Name><NrOfPMTs>1</NrOfPMTs>" +
                "<SlotAffinity>0</SlotAffinity><Levels>3</Levels><SlotsNeeded>1</SlotsNeeded>" +
                "<Parameter><Name>KineticCycleMaximum</Name><Description>Cycles</Description><Type>System.Int32</Type><Value>10</Value><Min>1</Min><Max>500</Max><Step>1</Step></Parameter>" +
                (withCompatibility ? "<CompatibleWith><InstrumentFamily>8</InstrumentFamily><InstrumentVersion>2</InstrumentVersion></CompatibleWith>" : "") +
                "<Filter><Position>1</Position><Type>1</Type><ApplyTo>2</ApplyTo><WL>485</WL><Bandwidth>20</Bandwidth></Filter>" +
                "<Filter><Position>1</Position><Type>2</Type><ApplyTo>2</ApplyTo><WL>535</WL><Bandwidth>25</Bandwidth></Filter>" +
                "<FilterSet><Name>Green</Name><Labels>FITC</Labels><PMT>0</PMT><FilterPos><FilterPos_Ref>1</FilterPos_Ref></FilterPos><FilterPos><FilterPos_Ref>2</FilterPos_Ref></FilterPos></FilterSet>" +
                "</Cartridge></DSCartridge>"));
            return ds;
        }

        [Fact]
        public void CartridgeReadsFiltersSetsAndParametersFromItsDefinition()
        {
            var cart = new Cartridge(CartridgeDefinition(false));

            Assert.Equal("FI 485", cart.Name);
            // The type 1 filter lands among the excitation filters, and the type 2 filter among
            // the emission ones.
            Assert.Equal(485, cart.ExFilters[0u].Wavelength);
            Assert.Equal(25, cart.EmFilters[0u].BandWidth);
            FilterSet set = cart.GetFilterSet("Green");
            // The Green set lists both filters in order: 485 nm, then 535 nm.
            Assert.Equal(new ushort[] { 485, 535 }, new[] { set.Filters[0].Wavelength, set.Filters[1].Wavelength });
            Assert.Equal(500, cart.GetCustomParameterMaximum("KineticCycleMaximum"));
            // An unknown parameter name gives -1 rather than throwing.
            Assert.Equal(-1, cart.GetCustomParameterMaximum("Unknown"));
        }

        [Fact]
        public void CartridgeCompatibilityListLimitsTheInstruments()
        {
            // Without a compatibility list, any instrument passes, here Fluoro V1.
            Assert.True(new Cartridge(CartridgeDefinition(false)).IsCompatibleWith(InstrumentFamily.Fluoro, InstrumentVersion.V1));

            var limited = new Cartridge(CartridgeDefinition(true));
            Assert.True(limited.IsCompatibleWith(InstrumentFamily.Paradigm, InstrumentVersion.V2));
            // With a list, only the listed family and version pass: Paradigm V2 does, and V3 does
            // not.
            Assert.False(limited.IsCompatibleWith(InstrumentFamily.Paradigm, InstrumentVersion.V3));
        }

        private static DSFilterSlider StandardSlides()
        {
            var ds = new DSFilterSlider();
            // Slide 3, "Std", is flagged standard and holds 485 nm (both flags true, MD-1) and 530
            // nm (both false, MD-2). Slide 4, "Own", is not standard and holds 600 nm.
            var standard = ds.MeasFilterSlider.AddMeasFilterSliderRow(3, "Std", (int)FilterType.Excitation, true);
            ds.Filter.AddFilterRow(1, (int)FilterMeasureTech.Fluorescence, 485, "485", 20, standard, true, true, "MD-1");
            ds.Filter.AddFilterRow(2, (int)FilterMeasureTech.Fluorescence, 530, "530", 25, standard, false, false, "MD-2");
            var custom = ds.MeasFilterSlider.AddMeasFilterSliderRow(4, "Own", (int)FilterType.Excitation, false);
            ds.Filter.AddFilterRow(1, (int)FilterMeasureTech.Fluorescence, 600, "600", 20, custom, true, false, "");
            return ds;
        }

        [Fact]
        public void MergeKeepsOnlyStandardSlidesAndTheirStandardFilters()
        {
            var target = new DSFilterSlider();

            // The target, passed by ref, receives only the standard slide 3 and, of that slide's
            // filters, only 485 nm.
            new FilterUtil().MergeDataSet(StandardSlides(), ref target);

            var slide = Assert.Single(target.MeasFilterSlider.Rows) as DSFilterSlider.MeasFilterSliderRow;
            Assert.Equal(3, slide.ID);
            var filter = Assert.Single(slide.GetFilterRows());
            Assert.Equal(485, filter.WL);
            Assert.Equal("MD-1", filter.MDNumber);
        }

        [Fact]
        public void MergeKeepsAStandardFilterThatHasNoFixedPositionValue()
        {
            DSFilterSlider source = StandardSlides();
            // The 485 nm row loses its FixPosition value; the merge still keeps the row, and the
            // target reads the missing value as false.
            source.Filter.Rows[0]["FixPosition"] = DBNull.Value;
            var target = new DSFilterSlider();

            new FilterUtil().MergeDataSet(source, ref target);

            var filter = Assert.Single(target.Filter.Rows) as DSFilterSlider.FilterRow;
            Assert.Equal(485, filter.WL);
            Assert.False(filter.FixPosition);
        }

        [Fact]
        public void AbsorbanceAndFluorescenceFilterListIsNotTheAbsorbanceList()
        {
            var slide = new FilterCarrier("1", 1, FilterType.Excitation, 2, "405", "485");
            slide.Filters[1].ApplyTo = FilterMeasureTech.Fluorescence;
            var pool = new FilterCarrierCollection(FilterType.Excitation, 8, 2);
            pool.Add(slide);

            // The two-flag request returns both filters, while Absorbance alone returns only one.
            Assert.Equal(2, pool.GetFilterArray(FilterMeasureTech.Absorbance | FilterMeasureTech.Fluorescence).Length);
            Assert.Single(pool.GetFilterArray(FilterMeasureTech.Absorbance));
        }

        [Fact]
        public void SlideCollectionSavesAndLoadsItsFiltersAndMarksStandardOnes()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ApexDeviceTests-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            StandardSlides().WriteXml(Path.Combine(dir, "standard.xml"));
            // Save and Load run with the filters folder pointing at the standard definitions just
            // written, and this static setting stays so after the test.
            DirectoryLookup.GetFiltersDir = dir;

            var slide = new FilterCarrier("Std", 3, FilterType.Excitation, 6, "485", "530", "600");
            slide.Filters[0].ApplyTo = FilterMeasureTech.Fluorescence;
            // Bandwidth 20, as in the standard 485 nm row of slide 3.
            slide.Filters[0].BandWidth = 20;
            // Position 2 applies to nothing, and the saved slide carries rows only for 485 nm and
            // 600 nm.
            slide.Filters[1].ApplyTo = FilterMeasureTech.None;
            slide.Filters[2].ApplyTo = FilterMeasureTech.Fluorescence;
            var pool = new FilterCarrierCollection(FilterType.Excitation, 8, 6);
            pool.Add(slide);

            DSFilterSlider saved = pool.Save(null);
            FilterCarrierCollection loaded = pool.Load(saved);

            Assert.True(saved.MeasFilterSlider[0].IsStandard);
            var filters = saved.MeasFilterSlider[0].GetFilterRows();
            // 485 nm at position 1 is a standard filter of slide 3; 600 nm is not.
            Assert.Equal(new[] { true, false }, new[] { filters[0].IsStandard, filters[1].IsStandard });
            Assert.Single(loaded);
            Assert.Equal(485, loaded[0].Filters[0].Wavelength);
            Assert.Equal(600, loaded[0].Filters[2].Wavelength);
            // After loading, the 600 nm filter is back at index 2, and position 2 reads as not
            // installed.
            Assert.False(loaded[0].Filters[1].Installed);
        }
    }
}
