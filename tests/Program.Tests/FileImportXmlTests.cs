/*
 * Exercises the XML importer end to end. Tests build Experiment documents from small string
 * helpers, write them into a per-instance temp folder, and parse them through SmpXmlImporter's
 * parser or a MEF-composed import source. They check metadata, well values, temperatures, time
 * points, NaN padding and parsing under a comma-decimal culture. Other tests check the messages
 * produced when a file fails the schemas or carries unsupported settings. The constructor copies
 * the import schema next to the loaded importer dll whenever that dll does not sit in the test's
 * base directory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GALRARIX.FileImport.Xml;
using GALRARIX.Import.Interfaces;
using GALRARIX.Import.Interfaces.Utility;
using Xunit;

namespace Program.Tests
{
    public class FileImportXmlTests : IDisposable
    {
        /// <summary>
        /// Returns no file selection and ignores notifications, so nothing here ever prompts.
        /// </summary>
        private class NoUserInteractivity : IImportUserInteractivity
        {
            public FileSelection GetFileSelection(string initialDirectory, string filterString) { return null; }
            public void Notify(string text) { }
        }

        /// <summary>
        /// Returns the default each caller passes and stores nothing.
        /// </summary>
        private class NoConfig : IImportConfig
        {
            public string GetAppSetting(string key, string oldValue) { return oldValue; }
            public void AddOrUpdateAppSetting(string key, string value) { }
        }

        /// <summary>
        /// xUnit creates a new instance per test, so each test writes into its own folder, which
        /// Dispose deletes recursively.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "FileImportXmlTests-" + Guid.NewGuid().ToString("N"));

        public FileImportXmlTests()
        {
            Directory.CreateDirectory(_folder);

            // The build lays Schema\XmlImportSchema.xsd beside the dll; the test runner may
            // shadow-copy the dll elsewhere, so the schema goes along.
            var dllFolder = Path.GetDirectoryName(typeof(SmpXmlImporter).Assembly.Location);
            // BaseDirectory usually ends with a separator while GetDirectoryName does not, so the
            // trailing separator is trimmed before comparing; copying with overwrite lets later
            // test instances repeat the copy.
            if (dllFolder != AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar))
            {
                Directory.CreateDirectory(Path.Combine(dllFolder, "Schema"));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "XmlImportSchema.xsd"),
                    Path.Combine(dllFolder, "Schema", "XmlImportSchema.xsd"), true);
            }
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        // One plate section of the XML format; a section with a Protocol is the program's own
        // export, one without it is a hand-made import file.
        private static string Section(string protocol, string settings, string temperatures, string wells, string metadata = "")
        {
            // Every section declares a fixed 12×8 microplate; the callers supply protocol,
            // instrument settings, an optional metadata block, space-separated temperatures and
            // the wavelength contents.
            return "<PlateSection Name=\"Plate1\">" + protocol + settings +
                   "<Microplate><Dimension Columns=\"12\" Rows=\"8\" /></Microplate>" + metadata +
                   "<TemperatureData>" + temperatures + "</TemperatureData>" +
                   "<Wavelengths>" + wells + "</Wavelengths></PlateSection>";
        }

        private const string ExportProtocol = "<Protocol><ProtocolName>Test protocol</ProtocolName></Protocol>";

        /// <summary>
        /// Single 485 nm wavelength setting shared by tests that need only one wavelength.
        /// </summary>
        private const string OneWavelength = "<WavelengthSettings NumberOfWavelengths=\"1\"><Wavelength>485</Wavelength></WavelengthSettings>";

        private static string Wavelength(int index, string wells)
        {
            // WavelengthIndex starts at 1 here, so index 1 is read back as wavelength position 0
            // and index 2 as position 1.
            return "<Wavelength WavelengthIndex=\"" + index + "\"><Wells>" + wells + "</Wells></Wavelength>";
        }

        private static string Well(int row, int col, string data)
        {
            // Row and Col start at 1: Well(2, 3) is read back by GetWellData(1, 2, …).
            return "<Well Row=\"" + row + "\" Col=\"" + col + "\">" + data + "</Well>";
        }

        private string WriteFile(string plateSections, string root = "Experiment")
        {
            var path = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".xml");
            // The root name is a parameter so tests can write a "Report" root that fails both
            // schemas.
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><" + root + "><PlateSections>" + plateSections + "</PlateSections></" + root + ">");
            return path;
        }

        private static IImportData Parse(string path)
        {
            return new SmpXmlImporter().GetParser().ParseFile(path).Single();
        }

        private static string ImportError(string path)
        {
            // No enumeration here: these refusals are expected from the ParseFile call itself.
            return Assert.Throws<ImportException>(() => new SmpXmlImporter().GetParser().ParseFile(path)).Message;
        }

        [Fact]
        public void ImportSourceFoundByMefImportsAnEndpointFile()
        {
            // Hand-made section (no Protocol) with two wavelengths, two wells, one temperature and
            // one metadata entry.
            var path = WriteFile(Section("",
                "<InstrumentSettings ReadType=\"Endpoint\" ReadMode=\"Absorbance\"><WavelengthSettings NumberOfWavelengths=\"2\">" +
                "<Wavelength>405</Wavelength><Wavelength>620</Wavelength></WavelengthSettings></InstrumentSettings>",
                "25.5",
                Wavelength(1, Well(1, 1, "<RawData>0.125</RawData>") + Well(2, 3, "<RawData>0.5</RawData>")) +
                Wavelength(2, Well(1, 1, "<RawData>0.25</RawData>") + Well(2, 3, "<RawData>0.75</RawData>")),
                "<Metadata><Entry Key=\"Operator\" Value=\"Ann\" /></Metadata>"));

            // Cataloguing only the XML dll makes its source the single export.
            using (var container = new CompositionContainer(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "GALRARIX.FileImport.Xml.dll")))
            {
                container.ComposeExportedValue<IImportUserInteractivity>(new NoUserInteractivity());
                container.ComposeExportedValue<IImportConfig>(new NoConfig());
                var source = container.GetExportedValues<IImportDataSource>().Single();

                // Feature id 11 places this source after the plate-format one (9) when sources are
                // ordered by id.
                Assert.Equal(11, source.GetFeatureId());
                var data = source.CreateNewImportOperation().Import(new[] { path }).Single();

                var meta = data.GetMetaData();
                Assert.Equal(path, meta.GetSourceInformation());
                Assert.Equal("Plate1", meta.GetDataContainerName());
                Assert.Equal(new[] { new KeyValuePair<string, string>("Operator", "Ann") }, meta.GetNameValuePairs());
                Assert.True(meta.GetReadMetaData().IsEndPointData());
                Assert.Equal("OD", meta.GetReadMetaData().GetMeasurementUnit());
                Assert.Equal(new[] { 405.0, 620.0 }, meta.GetWavelengthMetaData().GetMeasureWavelengths());

                var plate = data.GetImportedPlateData();
                Assert.Equal(12, plate.GetNumCols());
                Assert.Equal(8, plate.GetNumRows());
                Assert.Equal(2, plate.GetNumWavelengths());
                // Wells (1,1) and (2,3) come back as zero-based (0,0) and (1,2).
                Assert.Equal(new[] { new XYPair(0, 0), new XYPair(1, 2) }, plate.GetReadWellPositions());
                Assert.Equal(0.5, plate.GetWellData(1, 2, 0, 0, 0).GetRawValue());
                Assert.Equal(0.25, plate.GetWellData(0, 0, 0, 0, 1).GetRawValue());
                // The single temperature value applies to the well's reading on the second
                // wavelength as well.
                Assert.Equal(25.5, plate.GetWellData(0, 0, 0, 0, 1).GetTemperature());
                Assert.False(plate.GetDataContainsNaNAndErrors());
            }
        }

        [Fact]
        public void ImportSourceLaidOutInThePluginsImportFolderRefusesAFileThatFailsItsSchemas()
        {
            // The copy in Plugins\Import beside the program, composed as the program's import
            // options are; its fallback schema is the one laid out beside it there.
            var file = Path.Combine(PluginManagerTests.ProgramFolder, "Plugins", "Import", "GALRARIX.FileImport.Xml.dll");
            // LoadFile reads the assembly from that exact path; the Location check confirms the
            // program's plug-in copy is the one under test.
            var assembly = Assembly.LoadFile(file);
            Assert.Equal(file, assembly.Location);
            // An AssemblyCatalog over that one loaded assembly composes only its exports.
            using (var container = new CompositionContainer(new AssemblyCatalog(assembly)))
            {
                container.ComposeExportedValue<IImportUserInteractivity>(new NoUserInteractivity());
                container.ComposeExportedValue<IImportConfig>(new NoConfig());
                var source = container.GetExportedValues<IImportDataSource>().Single();

                // The "Report" document has no Experiment root, so the source's import operation
                // surfaces the schema refusal.
                var refusal = Assert.Throws<ImportException>(() => source.CreateNewImportOperation().Import(new[] { WriteFile("", "Report") }));
                Assert.StartsWith("The XML format is not valid - ", refusal.Message);
            }
        }

        [Fact]
        public void KineticExportGivesTimePointsAndPadsShortWellsWithNaN()
        {
            // Run time "1:00" becomes 60 s. There is one temperature per time point, and well
            // (1,2) has only two of the three readings.
            var data = Parse(WriteFile(Section(ExportProtocol,
                "<InstrumentSettings ReadType=\"Kinetic\" ReadMode=\"Fluorescence\"><WavelengthSettings NumberOfWavelengths=\"1\">" +
                "<Wavelength><Excitation>485</Excitation><Emission>538</Emission><EmissionCutoff>530</EmissionCutoff></Wavelength></WavelengthSettings>" +
                "<KineticSettings><RunTime>1:00</RunTime><KineticInterval>30</KineticInterval></KineticSettings></InstrumentSettings>",
                "25 25.5 26",
                Wavelength(1, Well(1, 1, "<RawData>100 200 300</RawData><TimeData>0 30 60</TimeData>") +
                              Well(1, 2, "<RawData>110 210</RawData><TimeData>0 30</TimeData>")))));

            var meta = data.GetMetaData();
            Assert.Equal(60, meta.GetTimePointMetaData().GetRunTimeInSeconds());
            Assert.Equal(30, meta.GetTimePointMetaData().GetTimeIntervalInSeconds());
            // For fluorescence the unit is RFU, the measure wavelength is the emission (538), and
            // excitation and cutoff are reported separately.
            Assert.Equal("RFU", meta.GetReadMetaData().GetMeasurementUnit());
            Assert.Equal("Time (Secs)", meta.GetReadMetaData().GetVariantUnit());
            Assert.Equal(new[] { 538.0 }, meta.GetWavelengthMetaData().GetMeasureWavelengths());
            Assert.Equal(new[] { 485.0 }, meta.GetWavelengthMetaData().GetExcitationWavelengths());
            Assert.Equal(new[] { 530.0 }, meta.GetWavelengthMetaData().GetCutOffWavelengths());

            var plate = data.GetImportedPlateData();
            Assert.Equal(3, plate.GetNumTimePoints());
            // Time point 2 is the third reading: value 300, time 60, and the third temperature,
            // 26.
            var last = plate.GetWellData(0, 0, 0, 2, 0);
            Assert.Equal(300, last.GetRawValue());
            Assert.Equal(60, last.GetTime());
            Assert.Equal(26, last.GetTemperature());
            // The shorter well is padded to three points, with NaN for both value and time at the
            // missing one.
            Assert.True(double.IsNaN(plate.GetWellData(0, 1, 0, 2, 0).GetRawValue()));
            Assert.True(double.IsNaN(plate.GetWellData(0, 1, 0, 2, 0).GetTime()));
        }

        [Fact]
        public void KineticWellsWithMoreReadingsThanTemperaturesImportWithoutTemperature()
        {
            var plate = Parse(WriteFile(Section(ExportProtocol,
                "<InstrumentSettings ReadType=\"Kinetic\" ReadMode=\"Absorbance\">" + OneWavelength +
                "<KineticSettings><RunTime>1:00</RunTime><KineticInterval>30</KineticInterval></KineticSettings></InstrumentSettings>",
                "25",
                Wavelength(1, Well(1, 1, "<RawData>100 200 300</RawData><TimeData>0 30 60</TimeData>"))))).GetImportedPlateData();

            var last = plate.GetWellData(0, 0, 0, 2, 0);
            Assert.Equal(300, last.GetRawValue());
            Assert.Equal(60, last.GetTime());
            // The third reading has no temperature to match, so it gets NaN, while the first keeps
            // 25.
            Assert.True(double.IsNaN(last.GetTemperature()));
            Assert.Equal(25, plate.GetWellData(0, 0, 0, 0, 0).GetTemperature());
        }

        [Fact]
        public void SpectrumSweepCountsStepsAndIndexesValuesByPosition()
        {
            // An excitation sweep with a fixed emission of 520 and EmCutOff "None", which yields
            // an empty cutoff list.
            var data = Parse(WriteFile(Section(ExportProtocol,
                "<InstrumentSettings ReadType=\"Spectrum\" ReadMode=\"Fluorescence\"><SpectrumSettings><Start>400</Start><Stop>440</Stop><Step>20</Step>" +
                "<ExcitationSweep><Emission>520</Emission><EmCutOff>None</EmCutOff></ExcitationSweep></SpectrumSettings></InstrumentSettings>",
                "24 24.5 25",
                Wavelength(1, Well(2, 2, "<RawData>10 20 30</RawData>")))));

            var sweep = data.GetMetaData().GetWavelengthMetaData();
            Assert.Equal(400, sweep.GetSpectrumSweepStartWavelength());
            Assert.Equal(440, sweep.GetSpectrumSweepEndWavelength());
            Assert.Equal(20, sweep.GetSpectrumSweepStepValue());
            Assert.False(sweep.IsEmissionSweep());
            Assert.Equal(520, sweep.GetSpectrumSweepFixedWavelength());
            Assert.Empty(sweep.GetCutOffWavelengths());
            Assert.Equal("Wavelength (nm)", data.GetMetaData().GetReadMetaData().GetVariantUnit());

            var plate = data.GetImportedPlateData();
            // 400 to 440 in steps of 20 gives (440 − 400) / 20 + 1 = 3 wavelengths. RawData values
            // map by position, so the third value (30) and the third temperature (25) sit at
            // wavelength index 2.
            Assert.Equal(3, plate.GetNumWavelengths());
            Assert.Equal(30, plate.GetWellData(1, 1, 0, 0, 2).GetRawValue());
            Assert.Equal(25, plate.GetWellData(1, 1, 0, 0, 2).GetTemperature());
        }

        [Fact]
        public void WellScanLaysPointsOutByPattern()
        {
            // Density 3 in a Cross pattern gives five well points, one per RawData value.
            var data = Parse(WriteFile(Section("",
                "<InstrumentSettings ReadType=\"WellScan\" ReadMode=\"Absorbance\"><WavelengthSettings NumberOfWavelengths=\"1\"><Wavelength>600</Wavelength></WavelengthSettings>" +
                "<WellScanSettings><Density>3</Density><Pattern>Cross</Pattern></WellScanSettings></InstrumentSettings>",
                "22 22 22 22 22",
                Wavelength(1, Well(1, 1, "<RawData>1 2 3 4 5</RawData>")))));

            Assert.Equal("Cross", data.GetMetaData().GetWellScanMetaData().GetWellScanPattern());
            Assert.Equal(3, data.GetMetaData().GetWellScanMetaData().GetWellPointsDensity());

            var plate = data.GetImportedPlateData();
            Assert.Equal(5, plate.GetNumWellPoints());
            Assert.Equal(new[] { new XYPair(1, 0), new XYPair(0, 1), new XYPair(1, 1), new XYPair(2, 1), new XYPair(1, 2) },
                plate.GetWellPointPositions());
            // Point index 4 takes the fifth reading, 5.
            Assert.Equal(5, plate.GetWellData(0, 0, 4, 0, 0).GetRawValue());
        }

        [Fact]
        public void FluorescencePolarizationKeepsParallelDataAsSecondValue()
        {
            var plate = Parse(WriteFile(Section(ExportProtocol,
                "<InstrumentSettings ReadType=\"Endpoint\" ReadMode=\"FluorescencePolarization\">" + OneWavelength + "</InstrumentSettings>",
                "23",
                Wavelength(1, Well(1, 1, "<PerpData>150</PerpData><ParaData>250</ParaData>"))))).GetImportedPlateData();

            // The perpendicular reading is the raw value and the parallel reading is the second
            // value.
            Assert.Equal(150, plate.GetWellData(0, 0, 0, 0, 0).GetRawValue());
            Assert.Equal(250, plate.GetWellData(0, 0, 0, 0, 0).GetRawValueB());
        }

        [Fact]
        public void ErrorBlankAndNaNValuesReadAsNaNAndFlagThePlate()
        {
            // "#ERR", an empty element and "NaN" each read as NaN; only column 4 carries a number.
            var plate = Parse(WriteFile(Section("",
                "<InstrumentSettings ReadType=\"Endpoint\" ReadMode=\"Luminescence\"><WavelengthSettings NumberOfWavelengths=\"1\"><Wavelength>All</Wavelength></WavelengthSettings></InstrumentSettings>",
                "20",
                Wavelength(1, Well(1, 1, "<RawData>#ERR</RawData>") + Well(1, 2, "<RawData></RawData>") +
                              Well(1, 3, "<RawData>NaN</RawData>") + Well(1, 4, "<RawData>7</RawData>"))))).GetImportedPlateData();

            Assert.True(plate.GetDataContainsNaNAndErrors());
            Assert.True(new[] { 0, 1, 2 }.All(col => double.IsNaN(plate.GetWellData(0, col, 0, 0, 0).GetRawValue())));
            Assert.Equal(7, plate.GetWellData(0, 3, 0, 0, 0).GetRawValue());
        }

        [Fact]
        public void DecimalNumbersReadTheSameUnderACommaDecimalCulture()
        {
            // The thread culture is saved and restored in finally so later tests on the same
            // thread keep their culture; de-DE uses a comma as decimal separator.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var plate = Parse(WriteFile(Section("",
                    "<InstrumentSettings ReadType=\"Endpoint\" ReadMode=\"Absorbance\">" + OneWavelength + "</InstrumentSettings>",
                    "25.5",
                    Wavelength(1, Well(1, 1, "<RawData>0.125</RawData>"))))).GetImportedPlateData();

                // Both the raw value and the temperature must keep their dot-decimal meaning under
                // de-DE.
                Assert.Equal(0.125, plate.GetWellData(0, 0, 0, 0, 0).GetRawValue());
                Assert.Equal(25.5, plate.GetWellData(0, 0, 0, 0, 0).GetTemperature());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ExportSchemaLetsProtocolSectionsThroughThatTheImportSchemaRefuses()
        {
            // Without Wavelengths the import schema refuses the section; the Protocol-first export
            // schema lets it through and the parser then reports the part it misses.
            var settings = "<InstrumentSettings ReadType=\"Endpoint\">" + OneWavelength + "</InstrumentSettings>";
            // With a Protocol the section gets past the schemas and the parser reports the missing
            // element; without one the import schema refuses it.
            Assert.Equal("Xml Element PlateSection expected but not found",
                ImportError(WriteFile(Section(ExportProtocol, settings, "20", "").Replace("<Wavelengths></Wavelengths>", ""))));
            Assert.StartsWith("The XML format is not valid - ",
                ImportError(WriteFile(Section("", settings, "20", "").Replace("<Wavelengths></Wavelengths>", ""))));
        }

        [Fact]
        public void FilesThatFailBothSchemasOrCarryUnknownSettingsAreRefused()
        {
            var notExperiment = WriteFile("", "Report");
            var exception = Assert.Throws<ImportException>(() => new SmpXmlImporter().GetParser().ParseFile(notExperiment));
            Assert.StartsWith("The XML format is not valid - ", exception.Message);
            // The refusal carries the path of the file it came from.
            Assert.Equal(notExperiment, exception.ImportSourceInformation);

            // TimeCourse is not an accepted read type, and Spectrum is refused together with
            // FluorescencePolarization mode.
            Assert.Equal("Unsupported read type encountered.", ImportError(WriteFile(Section("",
                "<InstrumentSettings ReadType=\"TimeCourse\">" + OneWavelength + "</InstrumentSettings>", "20", Wavelength(1, "")))));
            Assert.Equal("Unsupported read type encountered.", ImportError(WriteFile(Section("",
                "<InstrumentSettings ReadType=\"Spectrum\" ReadMode=\"FluorescencePolarization\">" + OneWavelength + "</InstrumentSettings>", "20", Wavelength(1, "")))));
            // A "Spiral" pattern is refused with this message.
            Assert.Equal("Only snake and raster paths are supported", ImportError(WriteFile(Section("",
                "<InstrumentSettings ReadType=\"WellScan\"><WellScanSettings><Density>3</Density><Pattern>Spiral</Pattern></WellScanSettings>" + OneWavelength + "</InstrumentSettings>",
                "20", Wavelength(1, "")))));
            // "1:xx" cannot be read as a time, while "1:2:3:4" has one part too many.
            Assert.Equal("Value in KineticTimeSetting cannot be cast to ts", ImportError(WriteFile(Section("",
                "<InstrumentSettings ReadType=\"Kinetic\"><KineticSettings><RunTime>1:xx</RunTime><KineticInterval>30</KineticInterval></KineticSettings></InstrumentSettings>",
                "20", Wavelength(1, "")))));
            Assert.Equal("Kinetic Time Settings data format should match aa:bb:cc, ha:mm:ss", ImportError(WriteFile(Section("",
                "<InstrumentSettings ReadType=\"Kinetic\"><KineticSettings><RunTime>1:2:3:4</RunTime><KineticInterval>30</KineticInterval></KineticSettings></InstrumentSettings>",
                "20", Wavelength(1, "")))));
            // Instrument settings with no wavelength settings are refused with this message.
            Assert.Equal("Wavelength didn't have the attribute 'WavelengthIndex' specifying the number of times 'Wavelength' needs to be repeated.", ImportError(WriteFile(Section("",
                "<InstrumentSettings ReadType=\"Endpoint\" />", "20", Wavelength(1, "")))));
            // Non-numeric RawData is refused, and the message quotes the offending text.
            Assert.Equal("Value in element Well and child element RawData cannot be parsed as high", ImportError(WriteFile(Section("",
                "<InstrumentSettings ReadType=\"Endpoint\">" + OneWavelength + "</InstrumentSettings>", "20", Wavelength(1, Well(1, 1, "<RawData>high</RawData>"))))));
        }
    }
}
