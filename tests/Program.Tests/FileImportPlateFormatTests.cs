/*
 * Exercises the plate-format text importer end to end. Each test builds a tab-separated export
 * file from the string helpers and writes it into a folder unique to the test instance. It then
 * parses the file, either directly through the importer's parser or through a MEF-composed import
 * source, and checks metadata, per-well values and error messages. Header23, Row, Values and Block
 * produce the header and data lines. WriteFile wraps them in the block markers and a trailer, and
 * Parse and ImportError run the parser and return the single data set or the refusal message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Text;
using GALRARIX.FileImport.PlateFormat;
using GALRARIX.Import.Interfaces;
using GALRARIX.Import.Interfaces.Utility;
using Xunit;

namespace Program.Tests
{
    public class FileImportPlateFormatTests : IDisposable
    {
        /// <summary>
        /// Records the filter string the import source asks the dialog to show and returns a null
        /// selection, which the import operation treats as a cancelled dialog.
        /// </summary>
        private class NoUserInteractivity : IImportUserInteractivity
        {
            public string Filter { get; private set; }

            public FileSelection GetFileSelection(string initialDirectory, string filterString)
            {
                Filter = filterString;
                return null;
            }

            public void Notify(string text) { }
        }

        /// <summary>
        /// Hands back whatever default the caller passes and discards updates, so importers run
        /// with their built-in settings and persist nothing.
        /// </summary>
        private class NoConfig : IImportConfig
        {
            public string GetAppSetting(string key, string oldValue) { return oldValue; }
            public void AddOrUpdateAppSetting(string key, string value) { }
        }

        /// <summary>
        /// xUnit builds a fresh instance for each test, so every test gets its own folder; the
        /// constructor creates it and Dispose removes it with all the files written into it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "FileImportPlateFormatTests-" + Guid.NewGuid().ToString("N"));

        public FileImportPlateFormatTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        // Header of the 2.3 export layout: read area (wells, start column, columns, start row,
        // rows), wavelengths, spectrum start/end/step, then run time and interval (kinetic) or
        // pattern and density (well scan) at fields 24 and 25.
        private static string Header23(string readType, string dataType, string readArea, string numWavelengths, string wavelengths,
            string spectrum = "\t\t", string lastFields = "\t", string exportFormat = "PlateFormat")
        {
            // The read area holds four tabs and the spectrum three fields, so spectrum must keep
            // exactly two tabs and lastFields exactly one, or fields 24 and 25 shift; for example
            // "400\t440\t20" fills fields 14 to 16.
            return string.Join("\t", "Plate:", "Plate1", "2.3", exportFormat, readType, "Absorbance", dataType, readArea,
                numWavelengths, wavelengths, spectrum, "", "", "", "", "", "", "", lastFields, "", "");
        }

        // One plate row: a leading temperature field, then per wavelength 12 values and a gap.
        private static string Row(string temperature, params double[][] wavelengthValues)
        {
            // Row("25.0", Values(1)) gives "25.0\t1\t2…\t12\t\t"; with two wavelengths the two
            // value sets are separated by "\t\t", leaving one empty field between them.
            return temperature + "\t" + string.Join("\t\t", wavelengthValues.Select(values => string.Join("\t", values))) + "\t\t";
        }

        private static double[] Values(double first)
        {
            // Column c holds first + c, so every cell's expected value can be computed from its
            // position.
            return Enumerable.Range(0, 12).Select(col => first + col).ToArray();
        }

        // One time point (or wavelength, or well point) of an 8-row plate, closed by a blank line.
        private static IEnumerable<string> Block(double first, int wavelengths = 1)
        {
            // Each value is first + row*100 + col + wavelength*1000, and only row 0 carries a
            // temperature; for Block(1, 2), row 1, column 2 gives 103 on the first wavelength and
            // 1103 on the second.
            return Enumerable.Range(0, 8)
                .Select(row => Row(row == 0 ? "25.0" : "", Enumerable.Range(0, wavelengths).Select(w => Values(first + row * 100 + w * 1000)).ToArray()))
                .Concat(new[] { "" });
        }

        private string WriteFile(string header, IEnumerable<string> data, bool blockStart = true, bool blockEnd = true)
        {
            var text = new StringBuilder();
            // The marker flags let tests drop the opening "##BLOCKS= 1" or the closing "~End" to
            // provoke the missing-block refusal.
            if (blockStart)
                text.AppendLine("##BLOCKS= 1");
            text.AppendLine(header);
            // Field 2 is the format version, so only 2.3 headers are followed by a blank line; the
            // 1.3 header in the kinetic test goes straight into its data lines.
            if (header.Split('\t')[2] == "2.3")
                text.AppendLine();
            foreach (var line in data)
                text.AppendLine(line);
            if (blockEnd)
            {
                text.AppendLine("~End");
                text.AppendLine("Original Filename: test; Date Last Saved: today");
            }
            // A fresh GUID name per call lets one test write several files into the same folder
            // without collisions.
            var path = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, text.ToString());
            return path;
        }

        private static IImportData Parse(string path)
        {
            // Single() also asserts that the file yields exactly one data set.
            return new PlateFormatFileImport().GetParser().ParseFile(path).Single();
        }

        private static string ImportError(string path)
        {
            // ToList enumerates the parser's result, so errors raised while the sequence is
            // enumerated are still caught inside Assert.Throws.
            return Assert.Throws<ImportException>(() => new PlateFormatFileImport().GetParser().ParseFile(path).ToList()).Message;
        }

        [Fact]
        public void ImportSourceFoundByMefImportsAnEndpointFile()
        {
            // Read area "96\t2\t3\t1\t2" means 96 wells, start column 2, 3 columns, start row 1, 2
            // rows, so the zero-based read wells are rows 0–1 × columns 1–3, as asserted below.
            var path = WriteFile(Header23("Endpoint", "Raw", "96\t2\t3\t1\t2", "2", "405 620"), Block(1, 2));

            // Cataloguing only this one dll from the test output folder makes the plate-format
            // source the only export, which Single() then confirms.
            using (var container = new CompositionContainer(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "GALRARIX.FileImport.PlateFormat.dll")))
            {
                // The source's imports of user interaction and configuration are satisfied with
                // the stubs before any export is requested.
                container.ComposeExportedValue<IImportUserInteractivity>(new NoUserInteractivity());
                container.ComposeExportedValue<IImportConfig>(new NoConfig());
                var source = container.GetExportedValues<IImportDataSource>().Single();

                Assert.Equal(9, source.GetFeatureId());
                var data = source.CreateNewImportOperation().Import(new[] { path }).Single();

                var meta = data.GetMetaData();
                Assert.Equal(path, meta.GetSourceInformation());
                Assert.Equal("Plate1", meta.GetDataContainerName());
                Assert.True(meta.GetReadMetaData().IsEndPointData());
                Assert.Equal("OD", meta.GetReadMetaData().GetMeasurementUnit());
                Assert.Equal(new[] { 405.0, 620.0 }, meta.GetWavelengthMetaData().GetMeasureWavelengths());

                var plate = data.GetImportedPlateData();
                Assert.Equal(12, plate.GetNumCols());
                Assert.Equal(8, plate.GetNumRows());
                Assert.Equal(2, plate.GetNumWavelengths());
                Assert.Equal(1, plate.GetNumTimePoints());
                Assert.Equal(new[] { new XYPair(0, 1), new XYPair(0, 2), new XYPair(0, 3), new XYPair(1, 1), new XYPair(1, 2), new XYPair(1, 3) },
                    plate.GetReadWellPositions());
                // Row 1, column 2 of Block(1, 2) is 1 + 100 + 2 = 103; the second wavelength adds
                // 1000, giving 1103.
                Assert.Equal(103, plate.GetWellData(1, 2, 0, 0, 0).GetRawValue());
                Assert.Equal(1103, plate.GetWellData(1, 2, 0, 0, 1).GetRawValue());
                Assert.False(plate.GetDataContainsNaNAndErrors());
            }
        }

        [Fact]
        public void ImportersInTheProgramsImportFolderOfferTheirFilePatternsInTheDialog()
        {
            // the import plug-ins as the program lays them out and catalogs them
            var folder = Path.Combine(PluginManagerTests.ProgramFolder, "Plugins", "Import");
            // The wildcard catalogs every import plug-in in the program's folder; ordering by
            // feature id (9 before 11) fixes the order of the collected filters.
            using (var container = new CompositionContainer(new DirectoryCatalog(folder, "GALRARIX*Import*.dll")))
            {
                var user = new NoUserInteractivity();
                container.ComposeExportedValue<IImportUserInteractivity>(user);
                container.ComposeExportedValue<IImportConfig>(new NoConfig());
                var filters = new List<string>();
                foreach (var source in container.GetExportedValues<IImportDataSource>().OrderBy(source => source.GetFeatureId()))
                {
                    // the dialog is cancelled, so nothing is imported
                    Assert.Null(source.CreateNewImportOperation().Import(null));
                    filters.Add(user.Filter);
                }

                // the plate-format table gives its extension with the dot, the XML one without
                Assert.Equal(new[] { "Import PlateFormat text files (.txt).  (*.txt)| *.txt", "XML Format (*.xml)| *.xml" }, filters);
            }
        }

        [Fact]
        public void KineticFileWithTimeLabelsTakesEachTimePointsStamp()
        {
            // The 1.3 layout: FALSE, points, run time and interval come before the wavelengths, and
            // the read area (start column, columns, wells, start row, rows) ends the line.
            var header = string.Join("\t", "Plate:", "Plate1", "1.3", "PlateFormat", "Kinetic", "Absorbance", "Raw",
                "FALSE", "3", "60", "30", "", "", "", "1", "340", "1\t12\t96\t1\t8");
            // The 1.3 data lines start with a column-title line, and every plate line gains a
            // leading time field that is filled only on the first row of each block.
            var data = new List<string> { "Time\tTemperature(C)\tA1" };
            // The header declares three points while only two blocks are written, at 00:00 and
            // 00:30 with base values 1 and 2; the plate still reports three time points.
            foreach (var point in new[] { Tuple.Create("00:00", 1.0), Tuple.Create("00:30", 2.0) })
                data.AddRange(Block(point.Item2).Select((line, row) => (row == 0 ? point.Item1 : "") + "\t" + line));

            var imported = Parse(WriteFile(header, data));

            var meta = imported.GetMetaData();
            Assert.True(meta.GetReadMetaData().IsKineticData());
            Assert.Equal("Time (Secs)", meta.GetReadMetaData().GetVariantUnit());
            Assert.Equal(60, meta.GetTimePointMetaData().GetRunTimeInSeconds());
            Assert.Equal(30, meta.GetTimePointMetaData().GetTimeIntervalInSeconds());

            var plate = imported.GetImportedPlateData();
            Assert.Equal(3, plate.GetNumTimePoints());
            // Row 7, column 11 of the second block is 2 + 700 + 11 = 713, and its time is the
            // "00:30" label read as 30 seconds.
            var second = plate.GetWellData(7, 11, 0, 1, 0);
            Assert.Equal(713, second.GetRawValue());
            Assert.Equal(30, second.GetTime());
        }

        [Fact]
        public void SpectrumFileKeepsOneBlockPerWavelength()
        {
            // The wavelength field is empty and the sweep runs 400 to 440 in steps of 20, so the
            // three blocks are read as three wavelengths.
            var header = Header23("Spectrum", "Raw", "96\t1\t12\t1\t8", "1", "", "400\t440\t20");
            var imported = Parse(WriteFile(header, Block(1).Concat(Block(2)).Concat(Block(3))));

            var sweep = imported.GetMetaData().GetWavelengthMetaData();
            Assert.Equal(400, sweep.GetSpectrumSweepStartWavelength());
            Assert.Equal(440, sweep.GetSpectrumSweepEndWavelength());
            Assert.Equal(20, sweep.GetSpectrumSweepStepValue());

            var plate = imported.GetImportedPlateData();
            Assert.Equal(3, plate.GetNumWavelengths());
            // The first cell of the third block holds 3, so wavelength index 2 maps to the third
            // block.
            Assert.Equal(3, plate.GetWellData(0, 0, 0, 0, 2).GetRawValue());
        }

        [Fact]
        public void SpectrumFileWithARowShorterThanThePlateIsRejected()
        {
            var header = Header23("Spectrum", "Raw", "96\t1\t12\t1\t8", "1", "", "400\t440\t20");
            var shortRow = Block(1).ToList();
            // Row 2 is cut to six values, so the first block is short of a full 12-column row.
            shortRow[2] = "\t201\t202\t203\t204\t205\t206";

            Assert.Equal("The timepoint data in the TFT file contains errors. Unable to load the data.",
                ImportError(WriteFile(header, shortRow.Concat(Block(2)).Concat(Block(3)))));
        }

        [Fact]
        public void WellScanFileLaysPointsOutByPattern()
        {
            // "Cross\t3" fills fields 24 and 25 with the pattern and density; the five blocks
            // supply the five points asserted below.
            var header = Header23("WellScan", "Raw", "96\t1\t12\t1\t8", "1", "600", lastFields: "Cross\t3");
            var imported = Parse(WriteFile(header, Enumerable.Range(1, 5).SelectMany(point => Block(point))));

            Assert.Equal("Cross", imported.GetMetaData().GetWellScanMetaData().GetWellScanPattern());
            Assert.Equal(3, imported.GetMetaData().GetWellScanMetaData().GetWellPointsDensity());

            var plate = imported.GetImportedPlateData();
            Assert.Equal(5, plate.GetNumWellPoints());
            Assert.Equal(new[] { new XYPair(1, 0), new XYPair(0, 1), new XYPair(1, 1), new XYPair(2, 1), new XYPair(1, 2) },
                plate.GetWellPointPositions());
            // Point index 4 is the fifth block, whose first cell holds 5.
            Assert.Equal(5, plate.GetWellData(0, 0, 4, 0, 0).GetRawValue());
        }

        [Fact]
        public void BlankAndTextCellsReadAsNaNAndFlagOnlyInsideTheReadArea()
        {
            var blankInRow = Block(1).ToList();
            // Row 0 becomes "…\t2\t\tNaN\t5…": column 2 is blank and column 3 holds text, while
            // column 4 keeps its value 5.
            blankInRow[0] = blankInRow[0].Replace("\t3\t", "\t\t").Replace("\t4\t", "\tNaN\t");

            var inside = Parse(WriteFile(Header23("Endpoint", "Raw", "96\t1\t12\t1\t8", "1", "405"), blankInRow)).GetImportedPlateData();
            Assert.True(inside.GetDataContainsNaNAndErrors());
            Assert.True(double.IsNaN(inside.GetWellData(0, 2, 0, 0, 0).GetRawValue()));
            Assert.True(double.IsNaN(inside.GetWellData(0, 3, 0, 0, 0).GetRawValue()));
            Assert.Equal(5, inside.GetWellData(0, 4, 0, 0, 0).GetRawValue());

            // With only two columns read (columns 0 and 1), the blank and text cells at columns 2
            // and 3 fall outside the read area and do not set the flag.
            var outside = Parse(WriteFile(Header23("Endpoint", "Raw", "96\t1\t2\t1\t8", "1", "405"), blankInRow)).GetImportedPlateData();
            Assert.False(outside.GetDataContainsNaNAndErrors());
        }

        [Fact]
        public void MalformedFilesAreRefusedWithTheirReason()
        {
            var endpoint = Header23("Endpoint", "Raw", "96\t1\t12\t1\t8", "1", "405");
            var tooShort = Path.Combine(_folder, "short.txt");
            // A file that stops after "Plate:" has no export-format field, so it is refused with
            // the format message.
            File.WriteAllText(tooShort, "##BLOCKS= 1\r\nPlate:");

            Assert.Equal("The TFT file identified in the format header as the Export Format field contains a format value that is not supported.", ImportError(tooShort));
            Assert.Equal("Missing start or end of data block.", ImportError(WriteFile(endpoint, Block(1), blockStart: false)));
            Assert.Equal("Missing start or end of data block.", ImportError(WriteFile(endpoint, Block(1), blockEnd: false)));
            Assert.Equal("File doesnt contain native TFT plate data.", ImportError(WriteFile(Header23("Endpoint", "Raw", "96\t1\t12\t1\t8", "1", "405", exportFormat: "TimeFormat"), Block(1))));
            Assert.Equal("The text contains only reduced data.", ImportError(WriteFile(Header23("Endpoint", "Reduced", "96\t1\t12\t1\t8", "1", "405"), Block(1))));
            Assert.Equal("The TFT file identified in the format header as the Read Type field contains a read type value that is not supported.", ImportError(WriteFile(Header23("TimeCourse", "Raw", "96\t1\t12\t1\t8", "1", "405"), Block(1))));
            // Start row 2 with 8 rows would reach a ninth row on an 8-row plate.
            Assert.Equal("Read area cannot be defined exceeding plate row and columns.", ImportError(WriteFile(Header23("Endpoint", "Raw", "96\t1\t12\t2\t8", "1", "405"), Block(1))));
            // A well count of 97 is refused as a header error.
            Assert.Equal("The format header in the TFT file contains errors. Unable to load the data.", ImportError(WriteFile(Header23("Endpoint", "Raw", "97\t1\t12\t1\t8", "1", "405"), Block(1))));
            // An endpoint read expects one block, so a second block exceeds the expected values.
            Assert.Equal("The plate data block contains more measurement values than there are read points in the read cycles from the kinetic data block.", ImportError(WriteFile(endpoint, Block(1).Concat(Block(2)))));
            // Keeping only six fields per line leaves every row short of its 12 values.
            Assert.Equal("The timepoint data in the TFT file contains errors. Unable to load the data.", ImportError(WriteFile(endpoint, Block(1).Select(line => string.Join("\t", line.Split('\t').Take(6))))));
        }
    }
}
